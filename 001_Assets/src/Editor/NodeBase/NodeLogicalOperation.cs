using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 論理演算タイプ.
    /// </summary>
    public enum LogicalOperation
    {
        /// <summary>==.</summary>
        Equal,

        /// <summary>!=.</summary>
        NotEqual,

        /// <summary>>.</summary>
        Greater,

        /// <summary>>=.</summary>
        GreaterEqual,

        /// <summary><.</summary>
        Lesser,

        /// <summary><=.</summary>
        LesserEqual,

        /// <summary>&&.</summary>
        And,

        /// <summary>||.</summary>
        Or,

        /// <summary>^^.</summary>
        Xor,

        /// <summary>最大値.</summary>
        TypeMax,
    }
}
