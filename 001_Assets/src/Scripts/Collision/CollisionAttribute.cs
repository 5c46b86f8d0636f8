/*
 * Stores two unsigned attribute values and a group ID on a mesh object; the two getters return the
 * fields as they are, with no masking or defaults.
 */
using UnityEngine;

namespace DrateFen.Tools.Scripts.Collision
{
    /// <summary>
    /// コリジョンの属性（メッシュを持つオブジェクトに付ける）
    /// </summary>
    public class CollisionAttribute : MonoBehaviour
    {
        public uint Attribute;
        public uint UserAttribute;
        public int GroupId;

        public uint GetAttribute()
        {
            return Attribute;
        }

        public uint GetUserAttribute()
        {
            return UserAttribute;
        }
    }
}
