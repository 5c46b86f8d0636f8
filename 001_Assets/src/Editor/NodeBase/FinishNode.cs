/*
 * Ends an interrupt's chain: it takes one trigger input, lets the user type a state name and
 * writes a single return instruction, reti() when no name is given or retj(name) when one is.
 */
using DrateFen;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 割り込み終了ノード
    /// </summary>
    public class FinishNode : Node
    {
        /// <summary>
        /// ステート名
        /// </summary>
        public string StateName { get; set; }

        /// <summary>
        /// 割り込み終了ノード
        /// </summary>
        public FinishNode() : base()
        {
            this.Title = "割り込み終了";
            this.Color = NodeColor.Yellow;
            // Height is fixed at 70 rather than grown from the inherited height.
            this.Rect = new Rect(Rect.x, Rect.y, Rect.width, 70);
        }

        /// <summary>
        /// ノードの初期化。
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            var inPin = new ConnectInputTriggerPin();
            AddInputPin(inPin);
        }

        /// <summary>
        /// GUI更新時の処理。
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();
            this.StateName = EditorGUILayout.TextField(this.StateName);
        }

        /// <summary>
        /// スクリプトの構築
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            if (string.IsNullOrEmpty(this.StateName))
            {
                // Null and empty names both pick this form.
                block.AddLine("reti()");
            }
            else
            {
                // The state name is inserted exactly as typed, with no quoting or check.
                block.AddLine(string.Format("retj({0})", this.StateName));
            }
            // There is no output pin, so no further node is built after this line.
            return true;
        }
    }
}
