/*
 * A graph node with one trigger input and one output pin. It emits a cmn_get_enemy_master call for
 * an enemy ID and a column name typed into the node. BuildScript adds that single line and then
 * passes generation to the next connected node, returning that node's result.
 */
using DrateFen.Tools.Editor.NodeBase;
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.CharacterEditorBase
{
    /// <summary>
    /// エネミーマスタ取得
    /// </summary>
    public class GetEnemyMasterNode : Node
    {
        /// <summary>
        /// エネミーID
        /// </summary>
        public int EnemyId { get; set; }

        /// <summary>
        /// 取得カラム名
        /// </summary>
        public string Column { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetEnemyMasterNode()
        {
            Title = "エネミーマスタ取得";
            Color = NodeColor.Green;

            // The node is made 100 wider and 50 taller to fit the ID and column fields.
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

            EnemyId = EditorGUILayout.IntField("エネミーID",EnemyId);
            Column = EditorGUILayout.TextField("カラム名",Column);            
        }

        /// <summary>
        /// スクリプト生成
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            // For example, ID 12 and column "hp" give cmn_get_enemy_master(12, "hp"). A Column
            // that was never set prints as an empty string.
            block.AddLine(string.Format("cmn_get_enemy_master({0}, \"{1}\")", EnemyId , Column));
            // Generation continues with the connected node, and its result is this node's result.
            return BuildScriptNextNode(builder, block);
        }
    }
}
