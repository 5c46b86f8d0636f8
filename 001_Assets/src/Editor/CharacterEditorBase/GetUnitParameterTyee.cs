using UnityEngine;

namespace DrateFen.Tools.Editor.CharacterEditorBase
{
    /// <summary>
    /// ユニットのパラメーター取得ノードタイプ.
    /// </summary>
    public enum GetUnitParameterTyee
    {
        /// <summary>Int値.</summary>
        Int,
        /// <summary>Float値.</summary>
        Float
    }
}
