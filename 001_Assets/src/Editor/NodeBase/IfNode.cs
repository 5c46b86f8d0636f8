/*
 * Two-way branch node laid out with a trigger input, a Cond value input, and True and False
 * trigger outputs in that order, the same output order that IfCompareNode reads by index.
 */
using DrateFen;
using System;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// if分岐ノード
    /// </summary>
    public class IfNode : Node
    {
        /// <summary>
        /// if分岐ノード
        /// </summary>
        public IfNode()
            : base()
        {
            this.Title = "分岐";
            this.Color = NodeColor.Green;
            // Fixed 150 by 60 size, independent of the inherited rectangle.
            this.Rect = new Rect(Rect.x, Rect.y, 150, 60);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            ConnectInputPin inPin = new ConnectInputTriggerPin();
            AddInputPin(inPin);
            inPin = new ConnectInputPin();
            inPin.Name = "Cond";
            AddInputPin(inPin);

            // OutputPins[0] is True and OutputPins[1] is False.
            var pin = new ConnectOutputTriggerPin();
            pin.Name = "True";
            AddOutputPin(pin);
            pin = new ConnectOutputTriggerPin();
            pin.Name = "False";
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
