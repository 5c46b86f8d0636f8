/*
 * Holds one SystemConstantType value, which the user picks from an enum popup on the node.
 * ToString turns it into the text "_i(n)", where n is the enum's integer value. BuildScript emits
 * nothing for this node. The constructor sets the title, sets AI_SEARCH_HIT as the default, and
 * makes the node taller so the popup fits.
 */
using UnityEditor;
using DrateFen.Tools.Editor.NodeBase;

namespace DrateFen.Tools.Editor.AIEditor
{
    /// <summary>
    /// システム定数
    /// </summary>
    public class SystemConstantNode : ConstantNodeBase
    {
        /// <summary>
        /// システム定数タイプ
        /// </summary>
        public SystemConstantType SystemConstantType { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SystemConstantNode() : base()
        {
            this.Title = "システム定数";
            this.SystemConstantType = SystemConstantType.AI_SEARCH_HIT;

            // The extra 30 in height makes room for the enum popup drawn in OnGUI.
            this.Rect = new UnityEngine.Rect(Rect.x, Rect.y, Rect.width, Rect.height + 30);
        }

        /// <summary>
        /// OnGUI
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();

            this.SystemConstantType = (SystemConstantType)EditorGUILayout.EnumPopup(SystemConstantType);
        }

        /// <summary>
        /// 文字列に変換
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // For example, a member whose integer value is 3 gives "_i(3)".
            return string.Format("_i({0})", (int)SystemConstantType);
        }

        /// <summary>
        /// スクリプト生成
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            // Adds no line to the block and reports success.
            return true;
        }
    }
}
