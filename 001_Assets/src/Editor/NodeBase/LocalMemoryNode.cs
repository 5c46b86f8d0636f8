/*
 * Graph node for a variable kept in local memory. The constructor fixes its scope to LocalMemory,
 * OnGUI edits its type and name, and BuildScript emits one typed load from its local-memory slot.
 */
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// ローカルメモリノードクラス
    /// </summary>
    public class LocalMemoryNode : VariableNodeBase
    {
        // コンストラクタ //

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LocalMemoryNode()
        {
            Title = "ローカルメモリ";
            VariableScope = VariableScope.LocalMemory;
            Rect = new Rect(Rect.x, Rect.y, Rect.width, 90.0f);
        }

        // メソッド //

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialize()
        {
            base.OnInitialize();
            ConnectInputPin pin = new ConnectInputPin();
            AddInputPin(pin);
        }

        /// <summary>
        /// GUI
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();
            VariableType = (VariableType)EditorGUILayout.EnumPopup(VariableType);
            Name = EditorGUILayout.TextField(Name);
        }

        /// <summary>
        /// スクリプト生成
        /// </summary>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {

            // The node is not a constant, so the lookup goes by Name and VariableScope and finds
            // the entry that ScriptBuilder.SetupVariables created for this name.
            ScriptVariable var = builder.FindVariable(this);
            string mcode = "";
            // This is the same type-to-opcode table as the get_ macros in
            // ScriptBuilder.OutputScript, and any other type throws.
            switch (VariableType)
            {
                case VariableType.Byte: mcode = "ldb"; break;
                case VariableType.Short: mcode = "lds"; break;
                case VariableType.Int: mcode = "ldi"; break;
                case VariableType.Float: mcode = "ldf"; break;
                case VariableType.Vector3: mcode = "ldv"; break;
                default: throw new System.NotImplementedException();
            }
            // For a Float with LocalName ENEMY_HP this emits ldf(<variable>, l(ENEMY_HP)).
            block.AddLine(string.Format("{0}({1}, l({2}))", mcode, var, var.LocalName));

            return true;
        }
    }
}
