using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// 命令タイプ.
    /// </summary>
    public enum InterruptType
    {
        /// <summary>実行.</summary>
        Run,
        /// <summary>通知.</summary>
        Message,
        /// <summary>終了.</summary>
        End,
    }
}
