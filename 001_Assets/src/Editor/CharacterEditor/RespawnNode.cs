/*
 * A trigger-chain node with no settings that writes Unit_Respawn() into the script block and
 * continues with the next connected node.
 */
using UnityEditor;
using DrateFen.Tools.Editor.NodeBase;
using UnityEngine;

using System.Xml.Serialization;

namespace DrateFen.Tools.Editor.CharacterEditor
{
	public class RespawnNode : Node 
    {
		public RespawnNode() 
        {
			Title = "リスポーン";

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

		public override bool BuildScript( ScriptBuilder builder, ScriptBlock block ) 
        {
            // There is no OnGUI override, so the node shows only what the base Node draws.
            block.AddLine( "Unit_Respawn()" );

			return BuildScriptNextNode( builder, block );
		}
	}
}
