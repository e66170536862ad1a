/*
 * Fades a sprite's colour with iTween. Enabling the object tweens it from its current colour to
 * TargetColor over Time seconds. An OnDelayDisableed event from either assigned attach behaviour
 * tweens it from TargetColor back to OriColor. iTween.ValueTo reports each step through
 * OnColorUpdated, which writes the colour to Sprite.
 */
using UnityEngine;
using System.Collections;

public class SunGlassesItweenChangeColorBehaviour : MonoBehaviour {
    public SpriteRenderer Sprite;
    public AttachBasicExpressionEffectExt_0_Behaviour AttachBasicExpressionEffectExt_0_Behaviour;
    public AttachBasicExpressionEffectBehaviour AttachBasicExpressionEffectBehaviour;
    public iTween.EaseType EaseType = iTween.EaseType.easeInOutExpo;
    public float Time = 1f;
    public float DelayTime = 0.1f;
    public Color TargetColor = Color.black;
    public Color OriColor = Color.white;
    /// <summary>
    /// Unity calls OnEnable before Start, so the first fade-in is already running when these
    /// handlers are added.
    /// </summary>
    void Start() {
        if (AttachBasicExpressionEffectExt_0_Behaviour) {
            AttachBasicExpressionEffectExt_0_Behaviour.OnDelayDisableed += delegate {
                SetDisActive();
            };
        }
        if (AttachBasicExpressionEffectBehaviour) {
            AttachBasicExpressionEffectBehaviour.OnDelayDisableed += delegate {
                SetDisActive();
            };
        }
    }

    void OnEnable() {
        SetItweenColor();
    }

    public void SetDisActive() {
        SetInvertColor();
    }

    void SetItweenColor() {
        Hashtable _ht = new Hashtable();
        _ht.Add("from", Sprite.color);
        _ht.Add("to", TargetColor);
        _ht.Add("time", Time);
        _ht.Add("easetype", EaseType);
        // iTween sends this message to the tweened GameObject by default, so this component has to
        // sit on the same GameObject as Sprite to receive it.
        _ht.Add("onupdate", "OnColorUpdated");
        iTween.ValueTo(Sprite.gameObject, _ht);
    }

    void SetInvertColor() {
        Hashtable _ht = new Hashtable();
        // This starts from TargetColor, not from the sprite's current colour, so a fade-out begun
        // before the fade-in ends first jumps to TargetColor.
        _ht.Add("from", TargetColor);
        _ht.Add("to", OriColor);
        _ht.Add("time", Time);
        _ht.Add("easetype", EaseType);
        _ht.Add("onupdate", "OnColorUpdated");
        iTween.ValueTo(Sprite.gameObject, _ht);
    }

    void OnColorUpdated(Color color) {
        Sprite.color = color;
    }
}
