/*
 * A graph node with one trigger input and one output pin. It emits a cmn_get_rand call whose
 * bounds are typed into the node. BuildScript adds that single line and then passes generation to
 * the next connected node, returning that node's result. The node makes no check on the order of
 * the two bounds.
 */
using DrateFen.Tools.Editor.NodeBase;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.CharacterEditorBase
{
    /// <summary>
    /// 乱数取得
    /// </summary>
    public class GetRandNode : Node
    {
        /// <summary>
        /// 最大
        /// </summary>
        public int Max { get; set; }

        /// <summary>
        /// 最少
        /// </summary>
        public int Min { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetRandNode()
        {
            Title = "乱数取得";
            Color = NodeColor.Green;

            // The node is made 100 wider and 50 taller to fit the two integer fields.
            Rect= new Rect(Rect.x, Rect.y, Rect.width+100, Rect.height+50);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();

            // The pins are created after base initialisation: first the trigger input, then the
            // output.
            var input1 = new ConnectInputTriggerPin();
            AddInputPin(input1);

            var output1 = new ConnectOutputPin();
            AddOutputPin(output1);                                 
        }

        /// <summary>
        /// OnGUI
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();

            // The fields are drawn Min first, matching their order in the emitted call.
            Min = EditorGUILayout.IntField("最少",Min);
            Max = EditorGUILayout.IntField("最大",Max);            
        }

        /// <summary>
        /// スクリプト生成
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            // Min is written first; for example, Min 1 and Max 6 give cmn_get_rand(1, 6).
            block.AddLine(string.Format("cmn_get_rand({0}, {1})", Min , Max));
            // Generation continues with the connected node, and its result is this node's result.
            return BuildScriptNextNode(builder, block);
        }
    }
}
