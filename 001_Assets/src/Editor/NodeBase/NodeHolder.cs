/*
 * Acts as a node that contains a sub-graph of child nodes and the connections between their pins.
 * It handles saving and loading them, per-frame cleanup, drawing and lookups. On load, saved pin
 * GUIDs are resolved back to pin objects and children are renumbered. Each Update removes closed
 * children along with every connection touching them. The Find methods let nodes walk the graph
 * while building scripts: from a pin to its connections, and from there to the node that owns the
 * far end.
 */
namespace DrateFen.Tools.Editor.NodeBase
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using System;
    using System.Xml.Serialization;
    using UnityEditor;

    public abstract class NodeHolder : Node
    {
        /// <summary>
        /// Context menu drawn inside this holder; null until SetMenu is called, and while null no
        /// menu appears.
        /// </summary>
        private NodeBaseMenu m_menu;

        /// <summary>
        /// Editor window showing this holder's graph, created lazily by OpenNodeEditor and dropped
        /// by OnDisable.
        /// </summary>
        private NodeEditor m_nodeEditor;

        /// <summary>
        /// This base list of serializable child types is replaced wholesale where a subclass
        /// overrides Children with its own attributes, as AIStateWindow does.
        /// </summary>
        [XmlArrayItem(typeof(VariableNode))]
        [XmlArrayItem(typeof(ConstantNode))]
        [XmlArrayItem(typeof(IfNode))]
        [XmlArrayItem(typeof(SetVariableNode))]
        [XmlArrayItem(typeof(StartNode))]
        [XmlArrayItem(typeof(FinishNode))]
        [XmlArrayItem(typeof(StateWindow))]
        [XmlArrayItem(typeof(InterruptNode))]
        [XmlArrayItem(typeof(IfCompareNode))]
        [XmlArrayItem(typeof(LogicalOperationNode))]
        [XmlArrayItem(typeof(LocalMemoryNode))]
        [XmlArrayItem(typeof(ArithmeticOperationNode))]
        public virtual List<Node> Children { get; private set; }

        public List<Connection> Connections { get; private set; }

        /// <summary>
        /// Connection being dragged but not yet completed. It is drawn over the finished
        /// connections and discarded on the next mouse-down that reaches DrawChildWindows.
        /// </summary>
        internal Connection EdittingConnection { get; set; }

        public NodeHolder() : base()
        {
            this.Connections = new List<Connection>();
            this.Children = new List<Node>();
        }

        public void SetMenu(NodeBaseMenu menu)
        {
            this.m_menu = menu;
            // Back-links the menu so nodes created from it are added to this holder.
            this.m_menu.Parent = this;
        }

        public override void OnSerialize()
        {
            base.OnSerialize();

            foreach (var it in this.Connections)
            {
                it.OnSerialize();
            }

            foreach (var it in this.Children)
            {
                it.OnSerialize();
            }
        }

        /// <summary>
        /// Connections are restored before the children are deserialized. They look up pins by GUID
        /// in every child, which relies on the children's pin lists already being present from the
        /// XML.
        /// </summary>
        public override void OnDeserialize()
        {
            base.OnDeserialize();

            foreach (var it in this.Connections)
            {
                foreach (var child in this.Children)
                {
                    // Every child is searched, and a later match would replace an earlier one. A
                    // GUID that no child owns leaves that end of the connection unset.
                    var inputPin = child.FindInputPin(it.InputPin_Guid);
                    if (inputPin != null)
                    {
                        it.InputPin = inputPin;
                    }
                    var outputPin = child.FindOutputPin(it.OutputPin_Guid);
                    if (outputPin != null)
                    {
                        it.OutputPin = outputPin;
                    }
                }
                it.OnDeserialize();
            }

            // IDs are reassigned by list position, starting at 0, so saved IDs are not kept. Three
            // children load as 0, 1 and 2.
            for (int i = 0; i < this.Children.Count; i++)
            {
                this.Children[i].ID = i;
                this.Children[i].Parent = this;
                this.Children[i].OnDeserialize();
            }
        }

        public override void Update()
        {
            base.Update();

            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i].Closed)
                {
                    // Every connection with either end on the closed child is removed.
                    // Decrementing j revisits the slot that RemoveAt shifted the next connection
                    // into.
                    for (int j = 0; j < this.Connections.Count; j++)
                    {
                        if (this.Children[i].ContainsPin(this.Connections[j].InputPin) || this.Children[i].ContainsPin(this.Connections[j].OutputPin))
                        {
                            this.Connections.RemoveAt(j);
                            --j;
                        }
                    }
                    this.Children.RemoveAt(i);
                    // Stepping back one makes the loop look at the child that moved into index i,
                    // so consecutive closed children are all removed in one pass.
                    --i;
                }
                else
                {
                    this.Children[i].Update();
                }
            }
        }

        public override void OnGUI()
        {
            base.OnGUI();

            if (GUILayout.Button("エディタを開く"))
            {
                this.OpenNodeEditor();
            }
        }

        public void DrawChildWindows()
        {
            if (this.m_menu != null)
            {
                this.m_menu.DrawMenu();
            }

            // コネクター以外を描画
            foreach (var node in this.Children)
            {
                node.DrawWindow();
            }

            // Any mouse-down cancels a half-made connection.
            if (Event.current.type == EventType.MouseDown)
            {
                this.EdittingConnection = null;
            }

            // コネクタを描画
            foreach (var connector in this.Connections)
            {
                this.DrawConnection(connector);
            }

            if (this.EdittingConnection != null)
            {
                this.DrawConnection(this.EdittingConnection);
            }
        }

        private void DrawConnection(Connection it)
        {
            var from = it.StartPosition;
            var to = it.EndPosition;

            // The tangent length follows the horizontal gap, clamped to 10–50. With from.x 100 and
            // to.x 300, |300−100−10| is 190, capped to 40, plus 10 gives 50. With from.x 300 and
            // to.x 310 the gap term is 0, giving 10.
            var diff = Mathf.Abs(to.x - from.x - 10.0f);
            diff = Mathf.Min(diff, 40.0f);
            diff = Mathf.Max(diff, 0.0f) + 10.0f;

            var start = from + Vector3.right * diff;
            var end = to + Vector3.left * diff;
            if (it.InputPin != null && it.OutputPin != null)
            {
                // When both ends belong to the same node, fixed tangents pointing 70 down, to the
                // right and to the left, make the curve bow below the node instead of cutting
                // across it.
                if (it.InputPin.Parent == it.OutputPin.Parent)
                {
                    start = from + new Vector3(70.0f, 70.0f, 0.0f);
                    end = to + new Vector3(-70.0f, 70.0f, 0.0f);
                }
            }

            var color = it.Color;
            {
                color.a = 0.05f;
                // Four translucent passes at widths 3, 6, 9 and 12 build a soft glow. The
                // one-pixel line drawn afterwards in the full colour sits on top of it.
                for (int i = 0; i < 4; ++i)
                {
                    Handles.DrawBezier(from, to, start, end, color, null, (i + 1) * 3);
                }
            }
            Handles.DrawBezier(from, to, start, end, it.Color, null, 1.0f);
        }

        internal void AddNode(Node node)
        {
            // The new ID is one above the current largest, so it stays unique even after deletions
            // leave gaps. An empty holder gives the first node ID 1, and a holder loaded as 0, 1,
            // 2 gives the next node 3.
            var maxID = 0;
            foreach (var it in this.Children)
            {
                if (maxID < it.ID)
                {
                    maxID = it.ID;
                }
            }
            node.Parent = this;
            node.ID = maxID + 1;
            this.Children.Add(node);
        }

        public void OpenNodeEditor()
        {
            if (this.m_nodeEditor == null)
            {
                // The window is created once and reused. After OnDisable clears it, the next call
                // creates a fresh instance.
                this.m_nodeEditor = ScriptableObject.CreateInstance<NodeEditor>();
            }
            this.m_nodeEditor.Open(this);
        }

        public void CloseNodeEditor()
        {
            if (this.m_nodeEditor != null)
            {
                this.m_nodeEditor.Close();
            }
        }

        internal void OnDisable()
        {
            this.m_nodeEditor = null;
        }

        public List<T> FindNode<T>() where T : Node
        {
            var ret = new List<T>();
            foreach (var it in this.Children)
            {
                if (it is T)
                {
                    ret.Add(it as T);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the child owning the pin, cast with as. This yields null both when no child owns
        /// it and when the owner is not a T.
        /// </summary>
        public T FindNode<T>(ConnectInputPin connectInputPin) where T : Node
        {
            foreach (var it in this.Children)
            {
                if (it.InputPins.Contains(connectInputPin))
                {
                    return it as T;
                }
            }
            return null;
        }

        public T FindNode<T>(ConnectOutputPin connectOutputPin) where T : Node
        {
            foreach (var it in this.Children)
            {
                if (it.OutputPins.Contains(connectOutputPin))
                {
                    return it as T;
                }
            }
            return null;
        }


        /// <summary>
        /// Follows each connection leaving this output pin to the node owning its input end. Owners
        /// that are not T are skipped. A node reached by two connections appears twice, and the
        /// result is in Connections order.
        /// </summary>
        public List<T> FindConnectedNodes<T>(ConnectOutputPin connectOutputPin) where T : Node
        {
            var ret = new List<T>();

            var connections = this.FindConnection(connectOutputPin);
            foreach (var it in connections)
            {
                var node = this.FindNode<T>(it.InputPin);
                if (node != null)
                {
                    ret.Add(node);
                }
            }

            return ret;
        }


        /// <summary>
        /// Mirror of the output-pin version: it walks from an input pin back to the nodes owning
        /// the connected output pins. AIInterruptUnitNode uses it to find the variables wired to
        /// its parameters.
        /// </summary>
        public List<T> FindConnectedNodes<T>(ConnectInputPin connectInputPin) where T : Node
        {
            var ret = new List<T>();

            var connections = this.FindConnection(connectInputPin);
            foreach (var it in connections)
            {
                var node = this.FindNode<T>(it.OutputPin);
                if (node != null)
                {
                    ret.Add(node);
                }
            }

            return ret;
        }

        /// <summary>
        /// Matches by pin reference, so only connections whose pins were resolved on load are
        /// found.
        /// </summary>
        public List<Connection> FindConnection(ConnectOutputPin connectOutputPin)
        {
            var ret = new List<Connection>();
            foreach (var it in this.Connections)
            {
                if (it.OutputPin == connectOutputPin)
                {
                    ret.Add(it);
                }
            }
            return ret;
        }

        public List<Connection> FindConnection(ConnectInputPin connectInputPin)
        {
            var ret = new List<Connection>();
            foreach (var it in this.Connections)
            {
                if (it.InputPin == connectInputPin)
                {
                    ret.Add(it);
                }
            }
            return ret;
        }
    }
}
