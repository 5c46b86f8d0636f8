/*
 * Starts a script entry point for a chosen interrupt type. The node has only a trigger output;
 * building it opens a new script block named after the interrupt and builds the connected chain
 * into that block instead of the caller's.
 */
using DrateFen;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 割り込みノード
    /// </summary>
    public class InterruptNode : Node
    {
        /// <summary>
        /// 割り込みタイプ
        /// </summary>
        public InterruptType InterruptType { get; set; }

        /// <summary>
        /// 割り込みノード
        /// </summary>
        public InterruptNode()
            : base()
        {
            this.Title = "割り込み処理";
            this.Color = NodeColor.Yellow;
            this.InterruptType = InterruptType.Run;
            this.Rect = new Rect(Rect.x, Rect.y, Rect.width, 70);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            ConnectOutputTriggerPin pin = new ConnectOutputTriggerPin();
            AddOutputPin(pin);
        }

        /// <summary>
        /// GUI更新時の処理。
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();
            this.InterruptType = (InterruptType)EditorGUILayout.EnumPopup(this.InterruptType);
            // Name is refreshed on every draw, so the block name follows the popup as last drawn;
            // Run gives Interrupt_Run.
            this.Name = "Interrupt_" + this.InterruptType.ToString();
        }

        /// <summary>
        /// スクリプトの構築
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            // 新しいブロックを作る。
            ScriptBlock newBlock = new ScriptBlock(this.Name);
            // The new block is appended to the builder's list before the chain fills it, so it
            // keeps its place even if a later node fails.
            builder.ScriptBlocks.Add(newBlock);
            return BuildScriptNextNode(builder, newBlock);
        }
    }
}
