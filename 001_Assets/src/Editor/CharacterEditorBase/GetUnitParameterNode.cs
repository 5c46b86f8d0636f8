/*
 * A green node that emits a call reading one unit parameter, as an int or a float, and then
 * continues to the next node. The unit comes from the variable node wired to input pin 1, and that
 * node is built first so its variable can be looked up. The parameter symbol is either COMMON_
 * plus the name or the unit name, an underscore and the name. In the second case the unit name is
 * also recorded as a script reference.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;
using DrateFen.Tools.Editor.NodeBase;

namespace DrateFen.Tools.Editor.CharacterEditorBase
{
	public class GetUnitParameterNode : Node
	{
		public GetUnitParameterTyee ParameterType{ get; set;}
		public string UnitName{ get; set;}
		public string ParameterName{ get; set;}
		public bool IsCommonData { get; set; }

		/// <summary>
		/// Height when the unit-name field is hidden, the base height plus 80; showing the field
		/// adds 20.
		/// </summary>
		private float m_height = 0.0f;

		public GetUnitParameterNode() : base()
		{
			Title = "ユニットパラメータ取得";
			Color = NodeColor.Green;
			m_height = Rect.height + 80;
			Rect = new Rect(Rect.x, Rect.y, Rect.width + 100, m_height);

			ParameterType = GetUnitParameterTyee.Int;
		}

		public override void OnInitialize ()
		{
			base.OnInitialize ();



			// Pin 0 is the trigger and pin 1 is UnitId; BuildScript reads InputPins[1] by index,
			// so this order matters.
			ConnectInputPin input_pin = new ConnectInputTriggerPin();
			AddInputPin(input_pin);
			input_pin = new ConnectInputPin();
			input_pin.Name = "UnitId";
			AddInputPin(input_pin);

			ConnectOutputPin output_pin = new ConnectOutputPin();
			AddOutputPin(output_pin);
		}

		public override void OnGUI ()
		{
			base.OnGUI ();

			ParameterType = (GetUnitParameterTyee)EditorGUILayout.EnumPopup(ParameterType);
			IsCommonData = EditorGUILayout.Toggle("共通データ", IsCommonData);
			if (IsCommonData)
			{
				Rect = new Rect(Rect.x, Rect.y, Rect.width, m_height);
			}
			else
			{

				Rect = new Rect(Rect.x, Rect.y, Rect.width, m_height + 20);
				UnitName = EditorGUILayout.TextField("ユニット名", UnitName);
			}
			ParameterName = EditorGUILayout.TextField("パラメータ名", ParameterName);
		}

		public override bool BuildScript (ScriptBuilder builder, ScriptBlock block)
		{
			List<VariableNodeBase> lstNodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[1]);
			ScriptVariable unit_variable = null;
			// With no unit variable wired, the node logs an error with the pin name and its path
			// and stops the build.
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


			string func = "";
			// Every type other than Int uses the float getter.
			if (ParameterType == GetUnitParameterTyee.Int)
			{
				func = "cmn_get_unit_parami";
			}
			else
			{
				func = "cmn_get_unit_paramf";
			}
			if (IsCommonData)
			{
				block.AddLine(string.Format("{0}({1}, COMMON_{2})", func, unit_variable, ParameterName));
			}
			else
			{
				// For example, Int with UnitName Knight and ParameterName Hp gives
				// cmn_get_unit_parami(<unit variable>, Knight_Hp).
				block.AddLine(string.Format("{0}({1}, {2}_{3})", func, unit_variable, UnitName, ParameterName));
				builder.AddScriptReference(UnitName);
			}

			return BuildScriptNextNode(builder, block);
		}
	}
}
