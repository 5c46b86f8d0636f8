/*
 * Value-producing logical operation node: it inherits the Arg1 and Arg2 inputs and the operation
 * popup from LogicalOperationNodeBase and adds one value output, with no trigger pins.
 */
using DrateFen;
using System;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 論理演算ノード
    /// </summary>
    public class LogicalOperationNode : LogicalOperationNodeBase
    {
        /// <summary>
        /// 論理演算ノード
        /// </summary>
        public LogicalOperationNode()
            : base()
        {
            this.Title = "論理演算";
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            // A plain ConnectOutputPin, not a trigger pin, so the node supplies a value rather
            // than joining the execution chain.
            ConnectOutputPin pin = new ConnectOutputPin();
            AddOutputPin(pin);
        }

        /// <summary>
        /// スクリプトの構築
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            throw new NotImplementedException();
        }

    }


}
