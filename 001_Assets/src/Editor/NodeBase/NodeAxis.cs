using UnityEngine;

namespace DrateFen.Tools.Editor.NodeBase
{
    /// <summary>
    /// Axis.
    /// </summary>
    public enum Axis
    {
        /// <summary>X.</summary>
        X,
        /// <summary>Y.</summary>
        Y,
        /// <summary>Z.</summary>
        Z,
        /// <summary>W.</summary>
        W
    }
}
