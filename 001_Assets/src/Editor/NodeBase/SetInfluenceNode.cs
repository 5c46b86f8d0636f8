/*
 * Graph node that emits a cmn_set_influence call and then continues the chain to the next node.
 * The first argument is the variable wired into the UnitId input, or _i(0) when nothing is wired,
 * and the second is the InfluenceId typed in the editor.
 */
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 勢力設定ードクラス
    /// </summary>
    public class SetInflluenceNode : Node
    {
        // プロパティ //

        /// <summary>勢力ID</summary>
        public int InfluenceId { get; set; }

        // コンストラクタ //

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetInflluenceNode()
        {
            Title = "勢力設定";
            Color = NodeColor.Green;
            Rect = new Rect(Rect.x, Rect.y,
                Rect.width + 50.0f, Rect.height + 50.0f);
        }

        // メソッド //

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            // Pin order matters: input 0 is the trigger and input 1 is UnitId, which BuildScript
            // reads as InputPins[1].
            ConnectInputPin pin = new ConnectInputTriggerPin();
            AddInputPin(pin);

            pin = new ConnectInputPin();
            pin.Name = "UnitId";
            AddInputPin(pin);

            ConnectOutputPin outputpin = new ConnectOutputPin();
            AddOutputPin(outputpin);
        }

        /// <summary>
        /// GUI
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();
            float labelWidth = EditorGUIUtility.labelWidth;
            // The label width is narrowed for this one field and restored right after, so other
            // editor GUI keeps its width.
            EditorGUIUtility.labelWidth = 50.0f;
            InfluenceId = EditorGUILayout.IntField("勢力ID", InfluenceId);
            EditorGUIUtility.labelWidth = labelWidth;
        }

        /// <summary>
        /// スクリプト生成
        /// </summary>
        public override bool BuildScript(ScriptBuilder builder,ScriptBlock block)
        {
            ScriptVariable var = null;

            // Only the first connected variable node is used, and it emits its own lines, such as
            // a local-memory load, before the call.
            var nodes = Parent.FindConnectedNodes<VariableNodeBase>(InputPins[1]);
            if(nodes.Count != 0)
            {
                if (nodes[0].BuildScript(builder, block) == false)
                {
                    return false;
                }
                var = builder.FindVariable(nodes[0]);

                block.AddLine(string.Format(
                    "cmn_set_influence({0}, {1})",
                    var, InfluenceId));
            }
            else
            {
                // With InfluenceId 2 and no UnitId wired, this emits cmn_set_influence(_i(0), 2).
                block.AddLine(string.Format(
                    "cmn_set_influence(_i(0), {0})",
                    InfluenceId));
            }

            return BuildScriptNextNode(builder, block);
        }
    }
}
