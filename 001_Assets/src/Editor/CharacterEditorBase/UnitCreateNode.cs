/*
 * A green node that emits cmn_unit_create from a required UnitMasterId and two optional inputs,
 * each supplied by a variable node wired to its pin. Missing optional inputs fall back to _i(0)
 * and _v3(0.0f, 0.0f, 0.0f). The node then continues to the next node.
 */
using UnityEngine;
using System.Collections.Generic;
using DrateFen.Tools.Editor.NodeBase;
using UnityEditor;

namespace DrateFen.Tools.Editor.CharacterEditorBase
{
	public class UnitCreateNode : Node
	{

		public UnitCreateNode() : base()
		{
			Title = "ユニット生成";
			Color = NodeColor.Green;
			Rect = new Rect(Rect.x, Rect.y, Rect.width + 50, Rect.height + 60);
		}

		public override void OnInitialize ()
		{
			base.OnInitialize ();

			ConnectInputPin input_pin = new ConnectInputTriggerPin();
			AddInputPin(input_pin);
			input_pin = new ConnectInputPin();
			input_pin.Name = "UnitMasterId";
			AddInputPin(input_pin);
			input_pin = new ConnectInputPin();
			input_pin.Name = "勢力ID  ";
			AddInputPin(input_pin);
			input_pin = new ConnectInputPin();
			input_pin.Name = "位置  ";
			AddInputPin(input_pin);

			ConnectOutputPin output_pin = new ConnectOutputPin();
			AddOutputPin(output_pin);
		}

		public override bool BuildScript (ScriptBuilder builder, ScriptBlock block)
		{
			ScriptVariable id_var = null;
			ScriptVariable type_var = null;
			ScriptVariable pos_var = null;
			List<VariableNodeBase> lstNodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[1]);
			// UnitMasterId is required: without it, an error naming the pin and the node path is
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
			id_var = builder.FindVariable(lstNodes[0]);

			lstNodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[2]);
			if (lstNodes.Count > 0)
			{
				type_var = builder.FindVariable(lstNodes[0]);
				if (lstNodes[0].BuildScript(builder, block) == false)
				{
					return false;
				}
			}
			lstNodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[3]);
			if (lstNodes.Count > 0)
			{
				pos_var = builder.FindVariable(lstNodes[0]);
				if (lstNodes[0].BuildScript(builder, block) == false)
				{
					return false;
				}
			}

			// The (object) casts let ?? choose between a ScriptVariable and a string; with nothing
			// on pins 2 and 3 the line is cmn_unit_create(<id>, _i(0), _v3(0.0f, 0.0f, 0.0f)).
			block.AddLine(string.Format("cmn_unit_create({0}, {1}, {2})", id_var, (object)type_var ?? "_i(0)", (object)pos_var ?? "_v3(0.0f, 0.0f, 0.0f)"));

			return BuildScriptNextNode(builder, block);
		}
	}
}
