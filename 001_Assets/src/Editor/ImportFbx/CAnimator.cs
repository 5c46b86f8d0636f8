/// <summary>
/// アニメーターを作るクラス
/// </summary>
using UnityEngine;
using UnityEditor.Animations;

public class CAnimator
{
    public static void AddAnimationClipToClip(AnimatorController controller, int layer, string name, AnimationClip clip)
    {
        AnimatorStateMachine stateMachine = controller.layers[layer].stateMachine;
        // An empty layer gets its first state at (200, 0, 0); after that each new state goes 65
        // units below the last one in the array, so (200, 65, 0) leads to (200, 130, 0).
        Vector3 position = stateMachine.states.Length <= 0 ? new Vector3(200, 0, 0) : stateMachine.states[stateMachine.states.Length - 1].position + new Vector3(0, 65, 0);
        AnimatorState state = stateMachine.AddState(name, position);
        state.motion = clip;
    }
}
