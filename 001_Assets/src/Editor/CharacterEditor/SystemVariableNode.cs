/*
 * A variable node scoped to system memory whose name follows the chosen SystemVariableType. When
 * the script is built, it loads either r(0) or a matching sys(unit_sys_...) value into the
 * variable the builder assigns to it.
 */
using UnityEditor;

using DrateFen.Tools.Editor.NodeBase;
using UnityEngine;

namespace DrateFen.Tools.Editor.CharacterEditor
{
    public class SystemVariableNode : VariableNodeBase
    {
        public SystemVariableType SystemVariableType { get; set; }

        public SystemVariableNode()
        {
            Title = "システム変数";
            VariableScope = VariableScope.SystemMemory;

            Rect = new Rect(Rect.x, Rect.y, Rect.width, Rect.height + 30.0f );
        }

        public override void OnGUI()
        {
            base.OnGUI();

            SystemVariableType = (SystemVariableType)EditorGUILayout.EnumPopup( SystemVariableType );
            // Sets Name again on every GUI pass, so the node's name always matches the selected
            // enum member's text.
            Name = SystemVariableType.ToString();
        }

        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            // The builder resolves this node to a ScriptVariable, and its string form is what
            // appears as the first argument.
            ScriptVariable scriptVariable = builder.FindVariable(this);
            
            switch ( SystemVariableType )
            {
                case SystemVariableType.InterruptType:
                    // InterruptType is loaded from r(0), not from a sys(...) entry.
                    block.AddLine(string.Format("ldi({0}, r(0))", scriptVariable, SystemVariableType));
                    break;
                default:
                    // For any other member M this writes "ldi(<variable>, sys(unit_sys_M))", so
                    // the enum names must match the unit_sys_ names the script side expects.
                    block.AddLine(string.Format("ldi({0}, sys(unit_sys_{1}))", scriptVariable, SystemVariableType));
                    break;
            }
            return true;
        }
    }

}
