/*
 * A green node that emits cmn_set_unit_buffstatus for a unit and a buff, each given by a variable
 * node wired to a required input pin, plus the Enable flag as 1 or 0. Both inputs are built before
 * their variables are looked up. A missing or failing input stops the build before any line is
 * added.
 */
using UnityEngine;
using System.Collections.Generic;
using DrateFen.Tools.Editor.NodeBase;
using UnityEditor;

namespace DrateFen.Tools.Editor.CharacterEditorBase
{
	public class SetUnitBuffStatusNode : Node
	{
		public bool Enable{ get; set; }
		public SetUnitBuffStatusNode() : base()
		{
			Title = "ユニットバフ効果設定";
			Color = NodeColor.Green;
			Rect = new Rect(Rect.x, Rect.y, Rect.width + 50, Rect.height + 60);
		}

		public override void OnInitialize ()
		{
			base.OnInitialize ();

			ConnectInputPin input_pin = new ConnectInputTriggerPin();
			AddInputPin(input_pin);

			ConnectOutputPin output_pin = new ConnectOutputPin();
			AddOutputPin(output_pin);
			// BuildScript expects UnitID at InputPins[1] and BuffID at InputPins[2], after the
			// trigger at index 0.
			input_pin = new ConnectInputPin();
			input_pin.Name = "UnitID";
			AddInputPin(input_pin);
			input_pin = new ConnectInputPin();
			input_pin.Name = "BuffID";
			AddInputPin(input_pin);
		}

		public override void OnGUI ()
		{
			base.OnGUI ();
			Enable = EditorGUILayout.Toggle("有効", Enable);
		}

		public override bool BuildScript (ScriptBuilder builder, ScriptBlock block)
		{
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

			lstNodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[2]);
			ScriptVariable buff_variable = null;
			if (lstNodes.Count == 0)
			{
				Debug.LogErrorFormat("{0}が設定されていません。: {1}", InputPins[2].Name, this.Path);
				return false;
			}
			if (lstNodes[0].BuildScript(builder, block) == false)
			{
				return false;
			}
			buff_variable = builder.FindVariable(lstNodes[0]);

			// For example, Enable true with unit u and buff b gives cmn_set_unit_buffstatus(u, b,
			// 1).
			int enable = Enable ? 1 : 0;
			block.AddLine(string.Format("cmn_set_unit_buffstatus({0}, {1}, {2})", unit_variable, buff_variable, enable));


			return BuildScriptNextNode(builder, block);
		}
	}
}
