/*
 * A green node that emits cmn_unit_delete for a required TargetId and an optional UnitId, each
 * taken from a variable node wired to its pin, then continues to the next node. An unwired UnitId
 * is written as _i(0).
 */
using UnityEngine;
using System.Collections.Generic;
using DrateFen.Tools.Editor.NodeBase;

namespace DrateFen.Tools.Editor.CharacterEditorBase
{
	public class UnitDeleteNode : Node
	{
		public UnitDeleteNode() : base()
		{
			Title = "ユニット削除";
			Color = NodeColor.Green;
			Rect = new Rect(Rect.x, Rect.y, Rect.width + 50, Rect.height + 40);
		}

		public override void OnInitialize ()
		{
			base.OnInitialize ();

			ConnectInputPin input_pin = new ConnectInputTriggerPin();
			AddInputPin(input_pin);
			input_pin = new ConnectInputPin();
			input_pin.Name = "TargetId";
			AddInputPin(input_pin);
			input_pin = new ConnectInputPin();
			input_pin.Name = "UnitId";
			AddInputPin(input_pin);

			ConnectOutputPin output_pin = new ConnectOutputPin();
			AddOutputPin(output_pin);
		}

		public override bool BuildScript (ScriptBuilder builder, ScriptBlock block)
		{
			ScriptVariable target_var = null;
			ScriptVariable unit_var = null;
			List<VariableNodeBase> lstNodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[1]);
			// TargetId is required: without it, an error naming the pin and the node path is
			// logged and the build fails.
			if (lstNodes.Count == 0)
			{
				Debug.LogErrorFormat("{0}が設定されていません。: {1}", InputPins[1].Name, this.Path);
				return false;
			}
			if (lstNodes[0].BuildScript(builder, block) == false)
			{
				return false;
			}
			target_var = builder.FindVariable(lstNodes[0]);

			lstNodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[2]);
			if (lstNodes.Count > 0)
			{
				unit_var = builder.FindVariable(lstNodes[0]);
				if (lstNodes[0].BuildScript(builder, block) == false)
				{
					return false;
				}
			}
			// For example, target t with no UnitId gives cmn_unit_delete(t, _i(0)).
			if (unit_var == null)
			{
				block.AddLine(string.Format("cmn_unit_delete({0}, _i(0))", target_var));
			}
			else
			{
				block.AddLine(string.Format("cmn_unit_delete({0}, {1})", target_var, unit_var));
			}

			return BuildScriptNextNode(builder, block);
		}
	}
}
