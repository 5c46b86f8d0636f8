using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// ベクトル演算タイプ.
    /// </summary>
    public enum VectorOperationType
    {
        /// <summary>ベクトルをスケーリング.</summary>
        Scale,

        /// <summary>長さ.</summary>
        Length,

        /// <summary>長さの二乗.</summary>
        LengthSqr,

        /// <summary>距離.</summary>
        Distance,

        /// <summary>距離の二乗.</summary>
        DistanceSqr,

        /// <summary>正規化.</summary>
        Normalize,

        /// <summary>内積.</summary>
        Dot,

        /// <summary>外積.</summary>
        Cross,

        /// <summary>補間.</summary>
        Lerp,

        /// <summary>単位ベクトル.</summary>
        Unit,

        /// <summary>ゼロベクトル.</summary>
        Zero,

        /// <summary>(1, 1, 1)ベクトル.</summary>
        One,

        /// <summary>最大値.</summary>
        Max,
    }
}
