/*
 * Plays the AlphaHan clip at normal speed each time the object becomes enabled, if an Animation is
 * assigned.
 */
using UnityEngine;

public class PlayEnableAnimationBehaviour : MonoBehaviour {
    public Animation Anim;
    void OnEnable() {
        if (Anim) {
            PlayAnimation(Constants.ANIM_AlphaHan, 1f);
        }
    }

    void PlayAnimation(string animName, float animSpeed, WrapMode animWrapMode = WrapMode.Default) {
        if (Anim) {
            // A fade time of zero switches to the clip at once, and its speed and wrap mode are
            // set after it starts.
            Anim.CrossFade(animName, 0.0f);
            Anim[animName].speed = animSpeed;
            Anim[animName].wrapMode = animWrapMode;
        }
    }
}
