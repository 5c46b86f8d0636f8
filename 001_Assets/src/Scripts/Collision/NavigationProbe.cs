/*
 * Defines Inner and Outer probe kinds and a MonoBehaviour that only stores which kind it is.
 */
using UnityEngine;

namespace DrateFen.Tools.Scripts.Collision
{
    /// <summary>
    /// プローブの種類
    /// </summary>
    public enum ProbeType
    {
        Inner,
        Outer,
    }

    /// <summary>
    /// ナビゲーションプローブ（子オブジェクトの位置がプローブ点になる）
    /// </summary>
    public class NavigationProbe : MonoBehaviour
    {
        public ProbeType Type;
    }
}
