/*
 * Entry marker of a graph. It owns one output trigger pin, and ScriptBuilder builds whatever is
 * wired to that pin into the initialize block.
 */
using System;
using UnityEngine;
using UnityEditor;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 開始ードクラス
    /// </summary>
    public class StartNode : Node
    {
        // コンストラクタ //

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StartNode()
        {
            Title = "開始";
            Color = NodeColor.Blue;
        }

        // メソッド //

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
        /// スクリプト生成
        /// </summary>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            // ScriptBuilder walks this node's pin itself and does not call this method.
            throw new NotImplementedException();

        }
    }
}
