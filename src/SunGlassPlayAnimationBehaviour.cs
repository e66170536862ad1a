/*
 * Plays the Open clip when a BasicExpressionEventController on this or a parent object reports
 * that the brow expression starts, and the Close clip when it ends. Start wires this up once, and
 * only when an Animation is assigned.
 */
using UnityEngine;

public class SunGlassPlayAnimationBehaviour : MonoBehaviour {
    public Animation Anim;
    public float AnimSpeed = 1.0f;
    BasicExpressionEventController _basicExpressionEventController;
    void Start() {
        if (Anim) {
            // GetComponentInParent also checks this GameObject itself, and when no controller is
            // found, no handlers are added.
            GetComponent();
            SetEventListener();
        }
    }

    void SetEventListener() {
        if (_basicExpressionEventController) {
            // These handlers are anonymous, so they cannot be removed and stay attached for as
            // long as the controller exists.
            _basicExpressionEventController.OnBrowsStartStatused += delegate
            { PlayAnimation(Constants.ANIM_SunGlassOpen, AnimSpeed); };
            _basicExpressionEventController.OnBrowsEndStatused += delegate
            { PlayAnimation(Constants.ANIM_SunGlassClose, AnimSpeed); };
        }
    }

    void GetComponent() {
        if (_basicExpressionEventController == null) {
            _basicExpressionEventController = GetComponentInParent<BasicExpressionEventController>();
        }
    }

    void PlayAnimation(string animName, float animSpeed, WrapMode animWrapMode = WrapMode.Default) {
        if (Anim) {
            Anim.CrossFade(animName, 0.0f);
            Anim[animName].speed = animSpeed;
            Anim[animName].wrapMode = animWrapMode;
        }
    }
}
