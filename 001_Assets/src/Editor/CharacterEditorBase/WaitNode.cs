/*
 * A green node that emits a wait call with the value typed into its float field and then continues
 * through its trigger output.
 */
using UnityEngine;

namespace DrateFen.Tools.Editor.CharacterEditorBase
{
	public class WaitNode : DrateFen.Tools.Editor.NodeBase.Node
	{
		public float Time{ get; set;}
		public WaitNode() : base()
		{
			Title = "待機";
			Color = NodeColor.Green;
			Rect = new Rect(Rect.x, Rect.y, Rect.width, 70);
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
			Time = UnityEditor.EditorGUILayout.FloatField(Time);
		}

		public override bool BuildScript (NodeBase.ScriptBuilder builder, NodeBase.ScriptBlock block)
		{
			// The "f" format gives two decimals in invariant culture, so 1.5 becomes wait(1.50f)
			// and 0.333 becomes wait(0.33f).
			block.AddLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "wait({0:f}f)", Time));

			return BuildScriptNextNode(builder, block);
		}
	}
}
