/*
 * A green node that emits cmn_send_unit_message with the integer EventType and up to two optional
 * parameters, taken from variable nodes wired to Param1 and Param2. Each wired parameter node is
 * built before its variable is looked up. An unwired parameter is written as _i(0). A failed
 * parameter build stops the whole build.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;
using DrateFen.Tools.Editor.NodeBase;

namespace DrateFen.Tools.Editor.CharacterEditorBase
{
	public class SendUnitMessageNode : Node
	{
		public int EventType{ get; set; }
		public SendUnitMessageNode() : base()
		{
			Title = "イベントメッセージ送信";
			Color = NodeColor.Green;
			Rect = new Rect(Rect.x, Rect.y, Rect.width + 100, Rect.height + 60);
		}

		public override void OnInitialize ()
		{
			base.OnInitialize ();

			ConnectInputPin input_pin = new ConnectInputTriggerPin();
			AddInputPin(input_pin);
			// BuildScript reads Param1 and Param2 as InputPins[1] and InputPins[2], so the order
			// of these additions matters.
			input_pin = new ConnectInputPin();
			input_pin.Name = "Param1";
			AddInputPin(input_pin);
			input_pin = new ConnectInputPin();
			input_pin.Name = "Param2";
			AddInputPin(input_pin);

			ConnectOutputPin output_pin = new ConnectOutputPin();
			AddOutputPin(output_pin);
		}

		public override void OnGUI ()
		{
			base.OnGUI ();
			EventType = EditorGUILayout.IntField("イベントタイプ", EventType);
		}

		public override bool BuildScript (ScriptBuilder builder, ScriptBlock block)
		{
			ScriptVariable param1_var = null;
			ScriptVariable param2_var = null;

			List<VariableNodeBase> lstNodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[1]);
			if (lstNodes.Count > 0)
			{
				if (lstNodes[0].BuildScript(builder, block) == false)
				{
					return false;
				}
				param1_var = builder.FindVariable(lstNodes[0]);
			}
			lstNodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[2]);
			if (lstNodes.Count > 0)
			{
				if (lstNodes[0].BuildScript(builder, block) == false)
				{
					return false;
				}
				param2_var = builder.FindVariable(lstNodes[0]);
			}

			// Four cases cover which parameters are present; for example, EventType 3 with only
			// Param2 wired gives cmn_send_unit_message(3, _i(0), <param2>).
			if (param2_var == null)
			{
				if (param1_var == null)
				{
					block.AddLine(string.Format("cmn_send_unit_message({0}, _i(0), _i(0))", EventType));
				}
				else
				{
					block.AddLine(string.Format("cmn_send_unit_message({0}, {1}, _i(0))", EventType, param1_var));
				}
			}
			else
			{
				if (param1_var == null)
				{
					block.AddLine(string.Format("cmn_send_unit_message({0}, _i(0), {1})", EventType, param2_var));
				}
				else
				{
					block.AddLine(string.Format("cmn_send_unit_message({0}, {1}, {2})", EventType, param1_var, param2_var));
				}
			}



			return BuildScriptNextNode(builder, block);
		}
	}
}
