/*
 * A variable node in the SystemMemory scope whose Name follows the SystemVariableType picked in an
 * enum popup. BuildScript asks the builder for the script variable that belongs to this node. It
 * then emits one ldi line that loads a value into that variable. InterruptType loads from r(0),
 * and every other type loads from sys(ai_sys_<enum name>).
 */
using UnityEditor;
using DrateFen.Tools.Editor.NodeBase;

namespace DrateFen.Tools.Editor.AIEditor
{
    /// <summary>
    /// システム変数
    /// </summary>
    public class SystemVariableNode : VariableNodeBase
    {
        /// <summary>
        /// システム変数タイプ
        /// </summary>
        public SystemVariableType SystemVariableType { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SystemVariableNode() : base()
        {
            this.Title = "システム変数";
            this.VariableScope = VariableScope.SystemMemory;

            this.Rect = new UnityEngine.Rect(Rect.x, Rect.y, Rect.width, Rect.height + 30);
        }

        /// <summary>
        /// OnGUI
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();

            this.SystemVariableType = (SystemVariableType)EditorGUILayout.EnumPopup(SystemVariableType);
            // Name is rewritten from the enum name on every GUI pass, so after drawing it matches
            // the selected type.
            Name = SystemVariableType.ToString();
        }

        /// <summary>
        /// スクリプト生成
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            // FindVariable resolves this node to the variable text that is placed first in the ldi
            // line.
            var variable = builder.FindVariable(this);
            switch (SystemVariableType)
            {
                case SystemVariableType.InterruptType:
                    // InterruptType reads r(0) rather than a sys entry, so only the variable is
                    // placed in the text.
                    block.AddLine(string.Format("ldi({0}, r(0))", variable, SystemVariableType));
                    break;
                default:
                    // For a member named X, this writes "ldi(<variable>, sys(ai_sys_X))".
                    block.AddLine(string.Format("ldi({0}, sys(ai_sys_{1}))", variable, SystemVariableType));
                    break;
            }

            return true;
        }
    }
}
