/*
 * A data-only MonoBehaviour marking a team's initial placement or respawn point, with a team ID
 * and a range; it holds no logic.
 */
using UnityEngine;

namespace DrateFen.Tools.Scripts.Stage
{
    /// <summary>
    /// チームの初期配置・リスポーン情報
    /// </summary>
    public class TeamInfo : MonoBehaviour
    {
        /// <summary>
        /// 情報の種類
        /// </summary>
        public enum InfoType
        {
            /// <summary>初期配置</summary>
            TeamInfoTypeNormal,
            /// <summary>リスポーン</summary>
            TeamInfoTypeRespawn,
        }

        public InfoType Type;
        public int TeamId;
        public float Range;
    }
}
