/*
 * Plays a two-part animation. Enabling the object plays AnimName_1 after WaitTime seconds, and an
 * on-screen button plays AnimName_0 first, then AnimName_1 once WaitTime has passed.
 */
using UnityEngine;
using System.Collections;

public class PlayPaoPaoAnimationBehaviour : MonoBehaviour {
    public Animation Anim;
    public float WaitTime = 1.15f;
    public string AnimName_0 = "mojing_chuipaopao_donghua";
    public string AnimName_1 = "paopao";

    void OnEnable() {
        if (Anim) {
            // Invoke finds the method by its name after WaitTime seconds, so renaming
            // WaitForPlayPaoPaoAnim stops it from running.
            Invoke("WaitForPlayPaoPaoAnim", WaitTime);
        }
    }

    void OnGUI() {
        // Draws a 100 by 100 button labelled "1" at screen position 100,100 on every GUI pass, and
        // a press starts WaitForCor.
        if (GUI.Button(new Rect(100, 100, 100, 100), "1"))
            StartCoroutine("WaitForCor");
    }

    IEnumerator WaitForCor() {
        PlayAnimation(AnimName_0, 1f);
        yield return new WaitForSeconds(WaitTime);
        PlayAnimation(AnimName_1, 1f);
    }

    void WaitForPlayPaoPaoAnim() {
        PlayAnimation(AnimName_1, 1f);
    }

    void PlayAnimation(string animName, float animSpeed, WrapMode animWrapMode = WrapMode.Default) {
        if (Anim) {
            Anim.CrossFade(animName, 0.0f);
            Anim[animName].speed = animSpeed;
            Anim[animName].wrapMode = animWrapMode;
        }
    }
}
