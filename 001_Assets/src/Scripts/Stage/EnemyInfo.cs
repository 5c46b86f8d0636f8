/*
 * A data-only MonoBehaviour for one enemy placement: its type, group, unit and unique IDs, pop
 * count and interval ranges, a range value and a pop limit. Nothing here checks that each minimum
 * stays at or below its maximum.
 */
using UnityEngine;

namespace DrateFen.Tools.Scripts.Stage
{
    /// <summary>
    /// 敵の配置情報
    /// </summary>
    public class EnemyInfo : MonoBehaviour
    {
        /// <summary>
        /// 敵の種類
        /// </summary>
        public enum EnemyType
        {
            /// <summary>通常の敵</summary>
            EnemyNormalUnit,
            /// <summary>ラックユニット（ユニークIDを持つ）</summary>
            EnemyLuckUnit,
        }

        public EnemyType Type;
        public int GroupId;
        public int UnitId;
        public int UniqueId;
        public int PopMin;
        public int PopMax;
        public float PopIntervalMin;
        public float PopIntervalMax;
        public float Range;
        public int PopLimit;
    }
}
