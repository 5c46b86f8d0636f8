/*
 * Defines an editor graph node that, when built, emits one ai_Approach call taking a position
 * variable plus speed, rotation speed and stop range, then hands control to the nodes wired to its
 * output. The constructor sets the default values and the window size, OnInitialize creates the
 * pins that BuildScript later reads by index, and OnGUI edits the values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DrateFen.Tools.Editor.NodeBase;
using UnityEditor;

namespace DrateFen.Tools.Editor.AIEditor
{
    public class AIApproachNode : Node
    {
        /// <summary>
        /// 移動速度
        /// </summary>
        public float Speed { get; set; }

        /// <summary>
        /// 回転速度
        /// </summary>
        public float RotationSpeed { get; set; }

        /// <summary>
        /// 停止位置
        /// </summary>
        public float Range { get; set; }

        public AIApproachNode() : base()
        {
            Title = "接近移動";
            Color = NodeColor.Green;
            // Widens the base node's default rectangle, so 120 by 40 becomes 220 by 100.
            Rect = new Rect(Rect.x, Rect.y, Rect.width+100.0f, Rect.height+60.0f);
            Speed = 1.0f;
            RotationSpeed = 180;
        }

        public override void OnInitialize()
        {
            base.OnInitialize();

            {
                ConnectInputPin pin = new ConnectInputTriggerPin();
                AddInputPin(pin);

                // The trigger pin was added first, so this position pin sits at InputPins index 1,
                // which BuildScript relies on.
                pin = new ConnectInputPin();
                pin.Name = "position";
                AddInputPin(pin);
            }
            {
                ConnectOutputPin pin = new ConnectOutputPin();
                AddOutputPin(pin);
            }
        }

        public override void OnGUI()
        {
            base.OnGUI();

            // 移動速度
            Speed = EditorGUILayout.FloatField("移動速度", Speed);
            Range = EditorGUILayout.FloatField("範囲", Range);
        }

        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            List<VariableNodeBase> variableNodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[1]);
            ScriptVariable pos = null;
            if (variableNodes.Count == 0)
            {
                Debug.LogErrorFormat("{0}が設定されていません。: {1}", InputPins[1].Name, Path);
                return false;
            }
            else
            {
                // The connected variable node is built first so that the builder can then resolve
                // its ScriptVariable for the call argument.
                if (!variableNodes[0].BuildScript(builder, block))
                {
                    return false;
                }
                pos = builder.FindVariable(variableNodes[0]);
            }

            // Invariant formatting with the f specifier keeps a dot decimal separator and two
            // decimals, so a Speed of 1 emits _f(1.00f).
            block.AddLine(FormattableString.Invariant($"ai_Approach({pos}, _f({Speed:f}f), _f({RotationSpeed:f}f), _f({Range:f}f))"));
            return BuildScriptNextNode(builder, block);
        }
    }
}
