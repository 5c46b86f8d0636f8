using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 計算タイプ.
    /// </summary>
    public enum ArithmeticOperationType
    {
        /// <summary>加算.</summary>
        Add,
        /// <summary>減算.</summary>
        Sub,
        /// <summary>乗算.</summary>
        Mul,
        /// <summary>除算.</summary>
        div,

        /// <summary>最大値.</summary>
        TypeMax,
    }
}
