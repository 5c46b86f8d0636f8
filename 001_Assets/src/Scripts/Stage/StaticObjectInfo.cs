/*
 * A data-only MonoBehaviour that stores one UnitId for a placed static object.
 */
using UnityEngine;

namespace DrateFen.Tools.Scripts.Stage
{
    /// <summary>
    /// 静的オブジェクトの配置情報
    /// </summary>
    public class StaticObjectInfo : MonoBehaviour
    {
        public int UnitId;
    }
}
