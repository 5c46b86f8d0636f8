using System;
using UnityEngine;
using UnityEditor;

namespace DrateFen.Tools.Editor.NodeBase
{
	public class BranchNode : Node
	{
		public BranchNode()
		{
			Title = "ブランチ実行";
			Color = NodeColor.Blue;
			// The extra 30 pixels of height leave room for the name text field drawn in OnGUI.
			Rect = new Rect(Rect.x, Rect.y, Rect.width, Rect.height + 30);
		}

		public override void OnInitialize()
		{
			base.OnInitialize();

			var inTriggerPin = new ConnectInputTriggerPin();
			AddInputPin(inTriggerPin);
		}

		public override void OnGUI()
		{
			base.OnGUI();

			Name = EditorGUILayout.TextField(Name);
		}

		/// <summary>
		/// Emits bra(Name) with Name inserted exactly as typed. This always returns true.
		/// </summary>
		public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
		{
			// 格納している文字列に向かうブロックに遷移するスクリプトを作成
			block.AddLine(String.Format("bra({0})", Name));

			return true;
		}
	}
}
