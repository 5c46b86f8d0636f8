/*
 * A trigger-chain node with no settings that writes the Unit_move_front() call into the script
 * block and then continues with the next node.
 */
using UnityEditor;
using DrateFen.Tools.Editor.NodeBase;
using UnityEngine;

namespace DrateFen.Tools.Editor.CharacterEditor
{
    public class MoveFrontNode : Node
    {
        public MoveFrontNode()
        {
            Title = "前方へ移動";

            Color = NodeColor.Green;
        }

        public override void OnInitialize()
        {
            base.OnInitialize();

            ConnectInputPin inputPin = new ConnectInputTriggerPin();
            AddInputPin( inputPin );

            ConnectOutputPin outputPin = new ConnectOutputTriggerPin();
            AddOutputPin( outputPin );
        }

        public override void OnGUI()
        {
            base.OnGUI();
            
        }

        public override bool BuildScript( ScriptBuilder builder, ScriptBlock block )
        {
            // The line is fixed text because the node has no fields; BuildScriptNextNode's result
            // becomes this node's result.
            block.AddLine( "Unit_move_front()" );

			return BuildScriptNextNode( builder, block );
        }

    }

}
