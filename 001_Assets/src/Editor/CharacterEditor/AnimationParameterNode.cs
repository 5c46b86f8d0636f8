/*
 * Defines a green graph node that, when triggered, emits one script line setting a named animation
 * parameter and then continues through its output trigger pin. The GUI lets the user pick the
 * parameter type and name. It resizes the node to 90 or 110 pixels tall depending on whether a
 * value row is shown, and stores the value in the field matching the type. BuildScript reads only
 * the field for the chosen type.
 */
using UnityEngine;

namespace DrateFen.Tools.Editor.CharacterEditor
{
	public class AnimationParameterNode : DrateFen.Tools.Editor.NodeBase.Node
	{
		public AnimationParameterType AnimationParameterType{ get; set;}
		public bool BoolValue{ get; set;}
		public int IntValue{ get; set;}
		public float FloatValue{ get; set;}
		public AnimationParameterNode() : base()
		{
			Title = "アニメーションパラメータ";
			Color = NodeColor.Green;
			AnimationParameterType = AnimationParameterType.Trigger;
			// Height 90 fits the Trigger layout, which has no value row; OnGUI grows it to 110 for
			// the other types.
			Rect = new Rect(Rect.x, Rect.y, 220, 90);
		}


		public override void OnInitialize ()
		{
			base.OnInitialize ();

			DrateFen.Tools.Editor.NodeBase.ConnectInputTriggerPin input_pin = new DrateFen.Tools.Editor.NodeBase.ConnectInputTriggerPin();
			AddInputPin(input_pin);

			DrateFen.Tools.Editor.NodeBase.ConnectOutputTriggerPin output_pin = new DrateFen.Tools.Editor.NodeBase.ConnectOutputTriggerPin();
			AddOutputPin(output_pin);
		}

		public override void OnGUI ()
		{
			base.OnGUI ();
			AnimationParameterType = (AnimationParameterType)UnityEditor.EditorGUILayout.EnumPopup(AnimationParameterType);
			Name = UnityEditor.EditorGUILayout.TextField("パラメータ名", Name);
			if (AnimationParameterType == AnimationParameterType.Trigger)
			{
				Rect = new Rect(Rect.x, Rect.y, 220, 90);
			}
			else
			{
				Rect = new Rect(Rect.x, Rect.y, 220, 110);
			}
			switch (AnimationParameterType)
			{
			case AnimationParameterType.Bool:
				BoolValue = UnityEditor.EditorGUILayout.Toggle("パラメータ", BoolValue);
				break;
			case AnimationParameterType.Int:
				IntValue = UnityEditor.EditorGUILayout.IntField("パラメータ", IntValue);
				break;
			case AnimationParameterType.Float:
				FloatValue = UnityEditor.EditorGUILayout.FloatField("パラメータ", FloatValue);
				break;
			case AnimationParameterType.Trigger:
				break;
			}
		}

		public override bool BuildScript (NodeBase.ScriptBuilder builder, NodeBase.ScriptBlock block)
		{
			switch (AnimationParameterType)
			{
			case AnimationParameterType.Bool:
				// Bools are written as integers through _i, so true becomes _i(1) and false
				// becomes _i(0).
				block.AddLine(string.Format("Unit_ParameterNameBool(\"{0}\", _i({1}))", Name, BoolValue ? 1 : 0));
				break;
			case AnimationParameterType.Int:
				block.AddLine(string.Format("Unit_ParameterNameInt(\"{0}\", _i({1}))", Name, IntValue));
				break;
			case AnimationParameterType.Float:
				// InvariantCulture keeps '.' as the decimal separator whatever the editor locale
				// is, and the format keeps at least one decimal, so 2 becomes _f(2.0f) and 0.125
				// becomes _f(0.125f).
				block.AddLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Unit_ParameterNameFloat(\"{0}\", _f({1:0.0######}f))", Name, FloatValue));
				break;
			case AnimationParameterType.Trigger:
				block.AddLine(string.Format("Unit_ParameterNameTrigger(\"{0}\")", Name));
				break;
			}

			// After its own line, control passes to whatever is connected to the output pin.
			return BuildScriptNextNode(builder, block);
		}
	}
}
