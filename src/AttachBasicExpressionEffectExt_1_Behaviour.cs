/*
 * Reacts to expression events from a BasicExpressionEventController on the same GameObject. Lips
 * pucker and mouth effects work by showing and hiding objects. Brows, mouth dimple and sneer
 * instead play named clips on separate Animation components. EffectFlagSet slots 0 to 4 block
 * repeated starts until a delayed call or an end handler clears them. Mouth dimple plays
 * "Action_dissolve" and reverts with "Action_undissolve" after a delay in either mode. Sneer plays
 * "Open" and, outside one-time mode, "Close" on its end event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttachBasicExpressionEffectExt_1_Behaviour : MonoBehaviour
{
	private BasicExpressionEventController _basicExpressionEventController;

	public GameObject LipsPuckerEffectObj;

	public GameObject MouthEffectObj;

	public GameObject SneerEffectObj;

	public Animation AnimationMouthDimple;

	public Animation AnimationBrows;

	public Animation AnimationSneer;

	private static EventHandler ee;

	public List<bool> EffectFlagSet = new List<bool>();

	/// <summary>
	/// Unlike the other delays it defaults to 1 s; it only sets when flag 0 is cleared after "Open"
	/// plays.
	/// </summary>
	public float BrowsEffectTime = 1f;

	public float LipsPuckerEffectTime = 2f;

	public float MouthEffectTime = 2f;

	public float SneerEffectTime = 2f;

	public float MouthDimpleEffectTime = 2f;

	public bool IsOneTimeBrows = true;

	public bool IsOneTimeLipsPucker = true;

	public bool IsOneTimeMouthDimple = true;

	public bool IsOneTimeMouth = true;

	public bool IsOneTimeSneer = true;

	public float AnimSpeed = 1f;

	private void Start()
	{
		GetComponent();
		SetEventListener();
	}

	private void GetComponent()
	{
		if (_basicExpressionEventController == null)
		{
			_basicExpressionEventController = GetComponent<BasicExpressionEventController>();
		}
	}

	private void SetEventListener()
	{
		if (_basicExpressionEventController)
		{
			_basicExpressionEventController.OnBrowsStartStatused += delegate
			{
				if (!EffectFlagSet[0])
				{
					EffectFlagSet[0] = true;
					if (AnimationBrows)
					{
						PlayAnimation(AnimationBrows, "Open", AnimSpeed, WrapMode.Default);
						// Scheduled only when AnimationBrows is assigned; without it, flag 0 stays
						// set unless the end handler clears it.
						Invoke("SetBrowsEffectObj", BrowsEffectTime);
					}
				}
			};
			if (!IsOneTimeBrows)
			{
				_basicExpressionEventController.OnBrowsEndStatused += delegate
				{
					// Clears the flag without playing anything, so whichever comes first, this or
					// SetBrowsEffectObj, re-enables brows.
					EffectFlagSet[0] = false;
				};
			}
			_basicExpressionEventController.OnLipsPuckerSatrtStatused += delegate
			{
				if (!EffectFlagSet[1])
				{
					EffectFlagSet[1] = true;
					SetObjActive(LipsPuckerEffectObj, true);
					if (IsOneTimeLipsPucker)
					{
						Invoke("SetDisableLipsPuckerEffectObj", LipsPuckerEffectTime);
					}
				}
			};
			if (!IsOneTimeLipsPucker)
			{
				_basicExpressionEventController.OnLipsPuckerEndStatused += delegate
				{
					// Unlike the mouth end handler, no flag check, so every end event schedules
					// another hide.
					Invoke("SetDisableLipsPuckerEffectObj", LipsPuckerEffectTime);
				};
			}
			_basicExpressionEventController.OnMouthDimpleStartStatused += delegate
			{
				if (!EffectFlagSet[2])
				{
					EffectFlagSet[2] = true;
					if (AnimationMouthDimple)
					{
						PlayAnimation(AnimationMouthDimple, "Action_dissolve", AnimSpeed, WrapMode.Default);
					}
					// Scheduled even when AnimationMouthDimple is missing, so flag 2 is still
					// cleared; this delayed call is the only reset for the dimple.
					Invoke("SetDisableMouthDimpleAnim", MouthDimpleEffectTime);
				}
			};
			if (!IsOneTimeMouthDimple)
			{
				_basicExpressionEventController.OnMouthDimpleEndStatused += delegate
				{
				};
			}
			_basicExpressionEventController.OnOpenMouthStatused += delegate
			{
				if (!EffectFlagSet[3])
				{
					EffectFlagSet[3] = true;
					SetObjActive(MouthEffectObj, true);
					if (IsOneTimeMouth)
					{
						Invoke("SetDisableMouthEffectObj", MouthEffectTime);
					}
				}
			};
			if (!IsOneTimeMouth)
			{
				_basicExpressionEventController.OnCloseMouthStatused += delegate
				{
					if (EffectFlagSet[3])
					{
						Invoke("SetDisableMouthEffectObj", MouthEffectTime);
					}
				};
			}
			_basicExpressionEventController.OnSneerStartStatused += delegate
			{
				if (!EffectFlagSet[4])
				{
					EffectFlagSet[4] = true;
					if (AnimationSneer)
					{
						// In one-time mode nothing here clears flag 4, so "Open" plays only for
						// the first sneer start.
						PlayAnimation(AnimationSneer, "Open", AnimSpeed, WrapMode.Default);
					}
				}
			};
			if (!IsOneTimeSneer)
			{
				_basicExpressionEventController.OnSneerEndStatused += delegate
				{
					if (EffectFlagSet[4])
					{
						if (AnimationSneer)
						{
							// Played only when the flag shows "Open" has run, so "Close" never
							// plays on its own.
							PlayAnimation(AnimationSneer, "Close", AnimSpeed, WrapMode.Default);
						}
						EffectFlagSet[4] = false;
					}
				};
			}
		}
	}

	/// <summary>
	/// Called by name through Invoke MouthDimpleEffectTime seconds after a dimple start; it
	/// reverses the dissolve and clears slot 2.
	/// </summary>
	private void SetDisableMouthDimpleAnim()
	{
		if (AnimationMouthDimple)
		{
			PlayAnimation(AnimationMouthDimple, "Action_undissolve", AnimSpeed, WrapMode.Default);
		}
		EffectFlagSet[2] = false;
	}

	private void SetDisableLipsPuckerEffectObj()
	{
		if (LipsPuckerEffectObj)
		{
			SetObjActive(LipsPuckerEffectObj, false);
		}
		EffectFlagSet[1] = false;
	}

	private void SetDisableMouthEffectObj()
	{
		if (MouthEffectObj)
		{
			SetObjActive(MouthEffectObj, false);
		}
		EffectFlagSet[3] = false;
	}

	private void SetDisableSneerEffectObj()
	{
		if (SneerEffectObj)
		{
			SetObjActive(SneerEffectObj, false);
		}
		EffectFlagSet[4] = false;
	}

	/// <summary>
	/// Only clears the flag; the "Open" clip is left as it finished, not reversed.
	/// </summary>
	private void SetBrowsEffectObj()
	{
		EffectFlagSet[0] = false;
	}

	public void SetObjActive(GameObject obj, bool isActive)
	{
		if (obj)
		{
			obj.SetActive(isActive);
		}
	}

	private void PlayAnimation(Animation anim, string animName, float animSpeed, WrapMode animWrapMode = WrapMode.Default)
	{
		if (anim)
		{
			// A fade time of 0 switches to the clip at once; the default PlayMode stops other
			// clips on the same layer.
			anim.CrossFade(animName, 0f);
			anim[animName].speed = animSpeed;
			anim[animName].wrapMode = animWrapMode;
		}
	}
}
