/*
 * Supplies shared defaults for nodes that stand for variables or constants: register scope and int
 * type. It exposes one output pin that consuming nodes reach through FindConnectedNodes.
 */
namespace DrateFen.Tools.Editor.NodeBase
{
    using UnityEditor;
    using UnityEngine;

    public abstract class VariableNodeBase : Node
    {
        public VariableScope VariableScope { get; set; }

        public VariableType VariableType { get; set; }

        public VariableNodeBase()
        {
            this.Color = NodeColor.Aqua;
            this.VariableScope = VariableScope.Register;
            this.VariableType = VariableType.Int;
        }

        public override void OnInitialize()
        {
            var connector = new ConnectOutputPin();
            // Exactly one output pin is created here, and base.OnInitialize is not called.
            this.AddOutputPin(connector);
        }
    }
}
