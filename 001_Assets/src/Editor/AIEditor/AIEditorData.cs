/*
 * Holds the editable AI definition that the editor serializes with XmlSerializer: a start state, a
 * list of actions and the local memory. OnSerialize and OnDeserialize forward to each state, and
 * after loading every state tree gets fresh NodeMenu instances through a recursive walk.
 */
using DrateFen.Tools.Editor.NodeBase;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DrateFen.Tools.Editor.AIEditor
{
    public class AIEditorData
    {
        /// <summary>
        /// 起動時のノード
        /// </summary>
        public AIStateWindow Initialize { get; set; }

        /// <summary>
        /// アクションのリスト
        /// </summary>
        public List<Action> Actions { get; private set; }

        /// <summary>
        /// ローカルメモリのリスト
        /// </summary>
        public LocalMemoryData LocalMemory { get; set; }

        /// <summary>
        /// A new document starts with a start state named and titled Initialize, no actions and
        /// empty local memory.
        /// </summary>
        public AIEditorData()
        {
            Initialize = new AIStateWindow();
            Initialize.Name = "Initialize";
            Initialize.Title = "Initialize";
            Initialize.SetMenu(new NodeMenu());
            Actions = new List<Action>();
            LocalMemory = new LocalMemoryData();
        }

        internal void OnSerialize()
        {
            foreach (Action action in Actions)
            {
                action.OnSerialize();
            }
            Initialize.OnSerialize();
        }

        internal void OnDeserialize()
        {
            foreach (Action action in Actions)
            {
                action.OnDeserialize();
            }
            Initialize.OnDeserialize();

            // The start state's title is set again after loading, and the menu walk starts from
            // that state.
            Initialize.Title = "Initialize";
            SetupMenu(Initialize);
        }

        /// <summary>
        /// Gives the state a new NodeMenu and repeats for every StateWindow that FindNode returns
        /// under it, so nested states are covered at any depth.
        /// </summary>
        private void SetupMenu( StateWindow state )
        {
            state.SetMenu(new NodeMenu());
            List<StateWindow> states = state.FindNode<StateWindow>();
            foreach (StateWindow s in states)
            {
                SetupMenu(s);
            }
        }

        /// <summary>
        /// アクションの定義
        /// </summary>
        public class Action
        {
            public int Rate { get; set; }
            public float Distance { get; set; }
            public AIStateWindow State { get; set; }

            /// <summary>
            /// Parameterless so XmlSerializer can construct actions while loading; a new action
            /// defaults to a 100 percent rate.
            /// </summary>
            public Action()
            {
                Rate = 100;
            }

            /// <summary>
            /// Used when adding an action from the editor: creates and initializes a state named
            /// after the action.
            /// </summary>
            internal Action(string name) : this()
            {
                State = new AIStateWindow();
                State.Name = name;
                State.OnInitialize();
                State.SetMenu(new NodeMenu());
            }

            internal void OnSerialize()
            {
                State.OnSerialize();
            }

            internal void OnDeserialize()
            {
                State.OnDeserialize();
                SetupMenu(State);
            }

            private void SetupMenu(StateWindow state)
            {
                state.SetMenu(new NodeMenu());
                List<StateWindow> states = state.FindNode<StateWindow>();
                foreach (StateWindow s in states)
                {
                    SetupMenu(s);
                }
            }
        }
    }
}
