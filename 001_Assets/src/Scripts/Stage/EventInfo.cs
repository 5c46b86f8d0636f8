using UnityEngine;

namespace DrateFen.Tools.Scripts.Stage
{
    /// <summary>
    /// イベントの配置情報（範囲は localScale）
    /// </summary>
    public class EventInfo : MonoBehaviour
    {
        public int EventId;
    }
}
