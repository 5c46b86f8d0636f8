namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 定数ノード
    /// </summary>
    public abstract class ConstantNodeBase : VariableNodeBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected ConstantNodeBase() : base()
        {
            
        }
    }
}
