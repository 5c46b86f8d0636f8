/*
 * Emits a debug print call carrying the node's text into the script chain, then continues with the
 * next connected node. The call is live only when the builder is in debug mode, and is written as
 * a commented-out line otherwise.
 */
using DrateFen;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// デバッグ出力ノード
    /// </summary>
    public class DebugPrintNode : Node
    {
        /// <summary>
        /// 出力テキスト
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// デバッグ出力ノード
        /// </summary>
        public DebugPrintNode()
            : base()
        {
            this.Title = "デバッグ出力";
            this.Color = NodeColor.Green;
            this.Rect = new Rect(Rect.x, Rect.y, Rect.width, Rect.height + 30);
            this.Text = "";
        }

        /// <summary>
        /// ノードの初期化
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            // One trigger pin in and one out place this node inside the execution chain.
            ConnectInputPin inPin = new ConnectInputTriggerPin();
            AddInputPin(inPin);
            ConnectOutputPin outPin = new ConnectOutputTriggerPin();
            AddOutputPin(outPin);
        }

        /// <summary>
        /// GUI更新時の処理。
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();
            this.Text = EditorGUILayout.TextField(this.Text);
        }

        /// <summary>
        /// スクリプトの構築
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            // Backslashes are doubled before quotes are escaped; the other order would also double
            // the backslash added for each quote. With this order the text a"b becomes
            // dbg_print("a\"b").
            string def = string.Format("dbg_print(\"{0}\")", this.Text.Replace("\\", "\\\\").Replace("\"", "\\\""));
            if (builder.DebugMode)
            {
                block.AddLine(def);
            }
            else
            {
                // Keeps the line in the output, but as a comment.
                block.AddLine("//" + def);
            }
            // The result is whatever the rest of the chain returns.
            return BuildScriptNextNode(builder, block);
        }
    }
}
