/*
 * Variable node for the return value, whose name is fixed to __ReturnValue; building it loads its
 * variable into the builder's return register.
 */
using DrateFen;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 戻り値変数ノード
    /// </summary>
    public class ReturnVariableNode : VariableNodeBase
    {
        /// <summary>
        /// 戻り値変数ノード
        /// </summary>
        public ReturnVariableNode()
            : base()
        {
            this.Title = "戻り値";
            Name = "__ReturnValue";
            this.Color = NodeColor.Aqua;
        }

        /// <summary>
        /// デシリアライズ時の処理
        /// </summary>
        public override void OnDeserialize()
        {
            base.OnDeserialize();
            // Reapplied after loading, so saved data cannot leave a different name on this node.
            Name = "__ReturnValue";
        }

        /// <summary>
        /// スクリプトの構築
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="block"></param>
        /// <returns></returns>
        public override bool BuildScript(ScriptBuilder builder, ScriptBlock block)
        {
            ScriptVariable variable = builder.FindVariable(this);

            // The variable prints through ScriptVariable.ToString, such as r(x), so with
            // ReturnRegister 0 this writes ldv(r(x), r(0)).
            block.AddLine(string.Format("ldv({0}, r({1}))", variable, builder.ReturnRegister));

            return true;
        }
    }
}
