/*
 * A serializable record of one animation state: an ID, two names, a frame range, a playback speed
 * and a loop flag. Name and AnimationName start empty and PlaySpeed starts at 1. The copy
 * constructor copies every field, and all of them are values or strings, so the copy and the
 * original change independently afterwards.
 */
using System;

namespace DrateFen.Tools.Scripts.Animation
{
    /// <summary>
    /// アニメーションのステート
    /// </summary>
    [Serializable]
    public class AnimationState
    {
        public int ID;
        public string Name = "";
        public string AnimationName = "";
        public int StartFrame;
        public int EndFrame;
        public float PlaySpeed = 1.0f;
        public bool Loop;

        public AnimationState()
        {
        }

        public AnimationState(int id)
        {
            ID = id;
        }

        public AnimationState(AnimationState state)
        {
            ID = state.ID;
            Name = state.Name;
            AnimationName = state.AnimationName;
            StartFrame = state.StartFrame;
            EndFrame = state.EndFrame;
            PlaySpeed = state.PlaySpeed;
            Loop = state.Loop;
        }
    }
}
