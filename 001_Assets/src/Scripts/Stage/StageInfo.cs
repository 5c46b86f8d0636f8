using UnityEngine;

namespace DrateFen.Tools.Scripts.Stage
{
    /// <summary>
    /// ステージ情報
    /// </summary>
    public class StageInfo : MonoBehaviour
    {
    }
}
