/*
 * Plain variable node whose type and name are edited in place, and which emits no script of its
 * own.
 */
using UnityEditor;
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 変数ードクラス
    /// </summary>
    public class VariableNode : VariableNodeBase
    {
        // コンストラクタ //

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VariableNode()
        {
            Title = "変数";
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
            // A single input pin, which BuildScript does not read.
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
            // There is nothing to emit here, because ScriptBuilder.SetupVariables gives the
            // variable its entry and nodes that use it refer to it through FindVariable.
            return true;
        }
    }
}
