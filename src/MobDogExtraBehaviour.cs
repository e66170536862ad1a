/*
 * Plays the MobDog face effects in answer to expression events from the MobDogEventController on
 * the same GameObject. Start finds that controller and attaches one handler per event. Open mouth,
 * doubt and mouth dimple each switch on a particle effect and schedule its switch-off with Invoke.
 * Like and sad drive the glasses and cigar Animation clips. Each particle effect has a busy flag
 * that drops repeat triggers until its delayed switch-off clears the flag.
 */
using System;
using UnityEngine;

public class MobDogExtraBehaviour : MonoBehaviour
{
    /// <summary>
    /// Taken from this GameObject in Start; if it is absent, no handlers are attached and nothing
    /// ever plays.
    /// </summary>
    private MobDogEventController _mobDogEventController;
    /// <summary>
    /// Seconds each particle effect stays on: with 2, a mouth opened at t=0 switches the cigar
    /// particles off at t=2, and only then accepts a new trigger.
    /// </summary>
    public float MobDog_CigarStopTime = 2F;
    public float MobDog_DoubtStopTime = 2F;
    public float MobDog_MouthDimpleStopTime = 2F;
    public GameObject MobDog_CigarParticleSystem;
    public GameObject MobDog_DoubtParticleSystem;
    public GameObject MobDog_MouthDimpleParticleSystem;
    /// <summary>
    /// Written to AnimationState.speed, so 1 is normal speed and 0.5 plays the glasses-down clip at
    /// half speed.
    /// </summary>
    public float GlassesDownSpeed = 0.5F;
    public float GlassesUpSpeed = 0.7F;
    public float CigarSpeed = 1F;
    public Animation GlassesAnimation;
    public Animation CigarAnimation;
    /// <summary>
    /// Busy flags: set when an effect starts, cleared by its switch-off method, and tested first so
    /// events arriving while an effect runs are ignored.
    /// </summary>
    private bool _isCigarPlaying = false;
    private bool _isDoubtOneTime = false;
    private bool _isMouthDimpleOneTime = false;

    // Use this for initialization
    void Start()
    {
        if (_mobDogEventController == null)
        {
            _mobDogEventController = GetComponent<MobDogEventController>();
        }

        AddListenerEvent();
    }

    private void AddListenerEvent()
    {
        if (_mobDogEventController)
        {
            _mobDogEventController.OnOpenMouthStatused += delegate (System.Object s, EventArgs t)
            {
                if (_isCigarPlaying) return;
                _isCigarPlaying = true;
                // The cigar effect toggles its child particle systems too, unlike the doubt and
                // dimple effects.
                SetObjActive(MobDog_CigarParticleSystem, true, true);

                // Invoke looks the method up by this string, so renaming the target method means
                // changing the string as well.
                Invoke("SetDisableMobDog_Cigar", MobDog_CigarStopTime);
            };

            _mobDogEventController.OnDoubtStartStatused += delegate (System.Object s, EventArgs t)
            {
                if (_isDoubtOneTime) return;
                _isDoubtOneTime = true;
                SetObjActive(MobDog_DoubtParticleSystem, true, false);

                Invoke("SetDisableMobMobDog_Doubt", MobDog_DoubtStopTime);
            };

            _mobDogEventController.OnLikeStartStatused += delegate (System.Object s, EventArgs t)
            {
                // 戴上眼镜
                if (GlassesAnimation)
                {
                    PlayAnimation(GlassesAnimation, Constants.ANIM_GlassesDown, GlassesDownSpeed);
                }
            };

            _mobDogEventController.OnLikeEndStatused += delegate (System.Object s, EventArgs t)
            {
                // 摘下眼镜
                if (GlassesAnimation)
                {
                    PlayAnimation(GlassesAnimation, Constants.ANIM_GlassesUp, GlassesUpSpeed);
                }
            };

            _mobDogEventController.OnSadStartStatused += delegate (System.Object s, EventArgs t)
            {
                // 点烟
                PlayAnimation(CigarAnimation, Constants.ANIM_CigarFireOn, CigarSpeed);
                // After 0.2 s of the fire-on clip, StartToHold cross-fades into the looping hold
                // clip; the sad-end event then replaces whichever clip is playing with fire-off
                // and cancels a hold still pending.
                Invoke("StartToHold", 0.2F);
            };

            _mobDogEventController.OnSadEndStatused += delegate (System.Object s, EventArgs t)
            {
                // A hold still pending from a sad start under 0.2 s ago is not to follow fire-off.
                CancelInvoke("StartToHold");
                PlayAnimation(CigarAnimation, Constants.ANIM_CigarFireOff, CigarSpeed);
            };

            _mobDogEventController.OnMouthDimpleStartStatused += delegate (System.Object s, EventArgs t)
            {
                if (_isMouthDimpleOneTime) return;
                _isMouthDimpleOneTime = true;
                SetObjActive(MobDog_MouthDimpleParticleSystem, true, false);

                Invoke("SetDisableMobDog_MouthDimple", MobDog_MouthDimpleStopTime);
            };
        }
    }

    private void StartToHold()
    {
        PlayAnimation(CigarAnimation, Constants.ANIM_CigarFireHold, CigarSpeed, WrapMode.Loop);
    }

    /// <summary>
    /// Scheduled switch-offs: deactivate and stop the effect, then clear its busy flag so the next
    /// matching event can start it again.
    /// </summary>
    private void SetDisableMobDog_Cigar()
    {
        SetObjActive(MobDog_CigarParticleSystem, false, true);
        _isCigarPlaying = false;
    }

    private void SetDisableMobMobDog_Doubt()
    {
        SetObjActive(MobDog_DoubtParticleSystem, false, false);
        _isDoubtOneTime = false;
    }

    private void SetDisableMobDog_MouthDimple()
    {
        SetObjActive(MobDog_MouthDimpleParticleSystem, false, false);
        _isMouthDimpleOneTime = false;
    }

    /// <summary>
    /// Sets the active state first, then plays or stops particles. When isSubParticleSystem is
    /// false, only the ParticleSystem on obj itself is affected; when it is true, every one that
    /// GetComponentsInChildren finds on obj and its descendants is affected.
    /// </summary>
    public void SetObjActive(GameObject obj, bool isActive, bool isSubParticleSystem = false)
    {
        if (obj)
        {
            obj.SetActive(isActive);
        }
        else
        {
            return;
        }

        if (!isSubParticleSystem)
        {
            ParticleSystem parSet = obj.GetComponent<ParticleSystem>();
            if (parSet == null) return;
            if (isActive)
            {
                parSet.Play();
            }
            else
            {
                parSet.Stop();
            }
        }
        else
        {
            ParticleSystem[] parSet = obj.GetComponentsInChildren<ParticleSystem>();
            if (parSet.Length <= 0)
            {
                return;
            }

            if (isActive)
            {
                foreach (ParticleSystem particle in parSet)
                {
                    particle.Play();
                }
            }
            else
            {
                foreach (ParticleSystem particle in parSet)
                {
                    particle.Stop();
                }
            }
        }
    }

    private void PlayAnimation(Animation animation, string animName, float animSpeed, 
        WrapMode animWrapMode = WrapMode.Default)
    {
        if (animation)
        {
            // Cross-fades over 0.01 s and stops other clips on the same layer, then sets speed and
            // wrap mode on the named state; WrapMode.Default reads the mode set higher up.
            animation.CrossFade(animName, 0.01F, PlayMode.StopSameLayer);
            animation[animName].speed = animSpeed;
            animation[animName].wrapMode = animWrapMode;
        }
    }

    private void StopAnimation(Animation animation)
    {
        if (animation)
        {
            animation.Stop();
        }
    }
}
