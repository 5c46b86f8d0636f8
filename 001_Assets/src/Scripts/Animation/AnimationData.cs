/*
 * Holds FbxBasePath and an ordered list of AnimationState entries on a GameObject; Clear empties
 * the list, and AddState appends without checking for duplicates or null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DrateFen.Tools.Scripts.Animation
{
    /// <summary>
    /// アニメーションのデータ（編集ファイルのプレハブに付ける）
    /// </summary>
    public class AnimationData : MonoBehaviour
    {
        public string FbxBasePath;
        public List<AnimationState> States = new List<AnimationState>();

        public void Clear()
        {
            States.Clear();
        }

        public void AddState(AnimationState state)
        {
            States.Add(state);
        }
    }
}
