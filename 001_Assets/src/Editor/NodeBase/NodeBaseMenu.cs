/*
 * Builds the right-click menu of a node graph and creates nodes from it. DrawMenu builds a
 * GenericMenu only on a context-click event, letting subclasses append entries through
 * DrawMenuItem. Each entry calls CreateNode, which initializes a node, places it at the click
 * position and adds it to Parent.
 */
namespace DrateFen.Tools.Editor.NodeBase
{
    using UnityEditor;
    using UnityEngine;

    public class NodeBaseMenu
    {
        /// <summary>
        /// Assigned by NodeHolder.SetMenu. It must be set before a menu entry is chosen, because
        /// CreateNode adds the new node through it.
        /// </summary>
        public NodeHolder Parent { get; set; }

        public void DrawMenu()
        {
            // Other event types do nothing, so DrawMenu can be called on every GUI pass.
            if (Event.current.type == EventType.ContextClick)
            {
                var menu = new GenericMenu();
                this.DrawMenuItem(menu);
                menu.ShowAsContext();
            }
        }

        protected virtual void DrawMenuItem(GenericMenu menu)
        {
            {
                menu.AddItem(new GUIContent("システム処理/開始"), false, this.OnCreateNode<StartNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("システム処理/ステートラベル"), false, this.OnCreateStateWindow, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("システム処理/デバッグ出力"), false, this.OnCreateNode<DebugPrintNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("変数・定数/比較分岐"), false, this.OnCreateNode<IfCompareNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("変数・定数/算術演算"), false, this.OnCreateNode<ArithmeticOperationNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("変数・定数/ベクトル演算"), false, this.OnCreateNode<VectorOperationNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("変数・定数/変数の設定"), false, this.OnCreateNode<SetVariableNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("変数・定数/定数"), false, this.OnCreateNode<ConstantNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("変数・定数/変数"), false, this.OnCreateNode<VariableNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("変数・定数/ローカルメモリ"), false, this.OnCreateNode<LocalMemoryNode>, Event.current.mousePosition);
            }
            {
                menu.AddItem(new GUIContent("変数・定数/戻り値"), false, this.OnCreateNode<ReturnVariableNode>, Event.current.mousePosition);
            }
        }

        protected virtual void OnCreateStateWindow(object userData)
        {
            // The base version creates a plain StateWindow and attaches no menu to it.
            // DrawChildWindows inside that state therefore shows no context menu unless a subclass
            // calls SetMenu, as the AI NodeMenu does.
            this.OnCreateNode<StateWindow>(userData);
        }

        protected T CreateNode<T>(object userData) where T : Node, new()
        {
            // userData must be a boxed Vector2, the mouse position each menu entry supplies; any
            // other object makes this cast throw.
            var pos = (Vector2)userData;
            var exec = new T();
            // Pins are created before the node joins the graph. The width and height set by the
            // constructor are kept, and only the position is taken from the click.
            exec.OnInitialize();
            exec.Rect = new Rect(pos.x, pos.y, exec.Rect.width, exec.Rect.height);
            this.Parent.AddNode(exec);
            return exec;
        }

        /// <summary>
        /// Wraps CreateNode in the void(object) shape that GenericMenu.AddItem callbacks require,
        /// discarding the returned node.
        /// </summary>
        protected void OnCreateNode<T>(object userData) where T : Node, new()
        {
            this.CreateNode<T>(userData);
        }
    }
}
