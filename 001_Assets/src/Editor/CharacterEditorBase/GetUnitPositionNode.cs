/*
 * A green node that emits cmn_get_unit_pos for the unit variable wired to its UnitID pin and then
 * continues through its output trigger pin. If UnitID is not wired, the node logs an error and
 * fails the build.
 */
using UnityEngine;
using System.Collections.Generic;
using DrateFen.Tools.Editor.NodeBase;
using UnityEditor;

namespace DrateFen.Tools.Editor.CharacterEditorBase
{
	public class GetUnitPositionNode : Node
	{

		public GetUnitPositionNode() : base()
		{
			Title = "ユニット座標取得";
			Color = NodeColor.Green;
			Rect = new Rect(Rect.x, Rect.y, Rect.width + 30, Rect.height + 20);
		}

		public override void OnInitialize ()
		{
			base.OnInitialize ();

			ConnectInputPin input_pin = new ConnectInputTriggerPin();
			AddInputPin(input_pin);
			input_pin = new ConnectInputPin();
			input_pin.Name = "UnitID";
			AddInputPin(input_pin);

			ConnectOutputPin output_pin = new ConnectOutputTriggerPin();
			AddOutputPin(output_pin);
		}

		public override bool BuildScript (ScriptBuilder builder, ScriptBlock block)
		{
			// Only the first connected variable node is used. It is built before its
			// ScriptVariable is looked up so that the lookup can find it.
			List<VariableNodeBase> lstNodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[1]);
			ScriptVariable unit_variable = null;
			if (lstNodes.Count == 0)
			{
				Debug.LogErrorFormat("{0}が設定されていません。: {1}", InputPins[1].Name, this.Path);
				return false;
			}
			if (lstNodes[0].BuildScript(builder, block) == false)
			{
				return false;
			}
			unit_variable = builder.FindVariable(lstNodes[0]);

			block.AddLine(string.Format("cmn_get_unit_pos({0})", unit_variable));


			return BuildScriptNextNode(builder, block);
		}
	}
}
