/*
 * Declares the enums for variable nodes: where a variable is stored (register, system memory or
 * local memory) and which value type it holds, from Byte to Vector3.
 */
using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// スコープタイプ.
    /// </summary>
    public enum VariableScope
    {
        /// <summary>レジスタ.</summary>
        Register,
        /// <summary>システムメモリ.</summary>
        SystemMemory,
        /// <summary>ローカルメモリ.</summary>
        LocalMemory,
    }

    public enum VariableType
    {
        Byte,
        Short,
        Int,
        Float,
        Vector3,
    }
}
