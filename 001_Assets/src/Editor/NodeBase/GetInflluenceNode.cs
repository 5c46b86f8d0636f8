/*
 * Turns a connected unit id variable into a cmn_get_influence call inside the current chain. The
 * node has a trigger input, a UnitId value input and one value output pin.
 */
using DrateFen;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 勢力取得ノード
    /// </summary>
    public class GetInflluenceNode : Node
    {
        public GetInflluenceNode()
            : base()
        {
            this.Title = "勢力取得";
            this.Color = NodeColor.Green;
            this.Rect = new Rect(Rect.x, Rect.y, Rect.width + 50, Rect.height + 30);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            ConnectInputPin inPin = new ConnectInputTriggerPin();
            // BuildScript reads InputPins[1], so the order in which these two input pins are added
            // decides which one feeds the call.
            AddInputPin(inPin);
            inPin = new ConnectInputPin();
            inPin.Name = "UnitId";
            AddInputPin(inPin);

            ConnectOutputPin pin = new ConnectOutputPin();
            AddOutputPin(pin);
        }

        /// <summary>
        /// GUI更新時の処理。
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();
        }

        /// <summary>
        /// スクリプトの構築
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            ScriptVariable unitId = null;
            List<VariableNodeBase> nodes = Parent.FindConnectedNodes<VariableNodeBase>(this.InputPins[1]);
            if (nodes.Count != 0)
            {
                // The variable node writes its own lines first so its value exists before the call
                // that uses it; a failure there stops the whole build.
                if (!nodes[0].BuildScript(builder, block))
                {
                    return false;
                }
                // Only the first connected variable node is used.
                unitId = builder.FindVariable(nodes[0]);
                block.AddLine(string.Format("cmn_get_influence({0})", unitId));
            }
            // With nothing connected to UnitId no call is written and the chain simply continues.
            return BuildScriptNextNode(builder, block);
        }
    }
}
