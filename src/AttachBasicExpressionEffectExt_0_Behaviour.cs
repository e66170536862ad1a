/*
 * Runs the same flag-and-delay scheme as the basic effect behaviour for the lips pucker, mouth
 * dimple, mouth and sneer objects. Brows instead drives an Animation. A start plays
 * Constants.ANIM_GlassesDown. When IsOneTimeBrows is false, the end event plays ANIM_GlassesUp and
 * clears the flag at once. In one-time mode this file schedules nothing that clears flag 0, so
 * later brows starts are ignored. Unlike the basic version, every end handler here checks its flag
 * first, so an end event for an effect that isn't showing does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttachBasicExpressionEffectExt_0_Behaviour : MonoBehaviour
{
	private BasicExpressionEventController _basicExpressionEventController;

	public GameObject BrowsEffectObj;

	public GameObject LipsPuckerEffectObj;

	public GameObject MouthDimpleEffectObj;

	public GameObject MouthEffectObj;

	public GameObject SneerEffectObj;

	/// <summary>
	/// Must contain clips named by ANIM_GlassesDown and ANIM_GlassesUp; the state indexer returns
	/// null for an unknown name, and setting speed on it then throws.
	/// </summary>
	public Animation Animation;

	/// <summary>
	/// Needs at least five entries; slot 0 tracks whether the glasses are down.
	/// </summary>
	public List<bool> EffectFlagSet = new List<bool>();

	public float BrowsEffectTime = 2f;

	public float LipsPuckerEffectTime = 2f;

	public float MouthDimpleEffectTime = 2f;

	public float MouthEffectTime = 2f;

	public float SneerEffectTime = 2f;

	public bool IsOneTimeBrows = true;

	public bool IsOneTimeLipsPucker = true;

	public bool IsOneTimeMouthDimple = true;

	public bool IsOneTimeMouth = true;

	public bool IsOneTimeSneer = true;

	/// <summary>
	/// Multiplier applied to each clip played; 1 is authored speed and 2 plays twice as fast.
	/// </summary>
	public float AnimSpeed = 1f;

	public event EventHandler OnDelayDisableed;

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
					// The flag is set even when Animation is unassigned and nothing plays.
					PlayAnimation(Animation, Constants.ANIM_GlassesDown, AnimSpeed, WrapMode.Default);
				}
			};
			if (!IsOneTimeBrows)
			{
				_basicExpressionEventController.OnBrowsEndStatused += delegate
				{
					if (EffectFlagSet[0])
					{
						PlayAnimation(Animation, Constants.ANIM_GlassesUp, AnimSpeed, WrapMode.Default);
						// Cleared immediately rather than after a delay, so the next brows start
						// can lower the glasses again right away.
						EffectFlagSet[0] = false;
					}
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
					// The flag test keeps an end event from scheduling a hide when the effect was
					// never shown.
					if (EffectFlagSet[1])
					{
						Invoke("SetDisableLipsPuckerEffectObj", LipsPuckerEffectTime);
					}
				};
			}
			_basicExpressionEventController.OnMouthDimpleStartStatused += delegate
			{
				if (!EffectFlagSet[2])
				{
					EffectFlagSet[2] = true;
					SetObjActive(MouthDimpleEffectObj, true);
					if (IsOneTimeMouthDimple)
					{
						Invoke("SetDisableMouthDimpleEffectObj", MouthDimpleEffectTime);
					}
				}
			};
			if (!IsOneTimeMouthDimple)
			{
				_basicExpressionEventController.OnMouthDimpleEndStatused += delegate
				{
					if (EffectFlagSet[2])
					{
						// The event fires at the end event, MouthDimpleEffectTime seconds before
						// the object is actually hidden.
						OnDelayDisableedEvent();
						Invoke("SetDisableMouthDimpleEffectObj", MouthDimpleEffectTime);
					}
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
					SetObjActive(SneerEffectObj, true);
					if (IsOneTimeSneer)
					{
						Invoke("SetDisableSneerEffectObj", SneerEffectTime);
					}
				}
			};
			if (!IsOneTimeSneer)
			{
				_basicExpressionEventController.OnSneerEndStatused += delegate
				{
					if (EffectFlagSet[4])
					{
						Invoke("SetDisableSneerEffectObj", SneerEffectTime);
					}
				};
			}
		}
	}

	/// <summary>
	/// Called only by name through Invoke; it clears slot 0 even if no object is assigned.
	/// </summary>
	private void SetDisableBrowsEffectObj()
	{
		if (BrowsEffectObj)
		{
			SetObjActive(BrowsEffectObj, false);
		}
		EffectFlagSet[0] = false;
	}

	private void SetDisableLipsPuckerEffectObj()
	{
		if (LipsPuckerEffectObj)
		{
			SetObjActive(LipsPuckerEffectObj, false);
		}
		EffectFlagSet[1] = false;
	}

	private void SetDisableMouthDimpleEffectObj()
	{
		if (MouthDimpleEffectObj)
		{
			SetObjActive(MouthDimpleEffectObj, false);
		}
		EffectFlagSet[2] = false;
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

	public void SetObjActive(GameObject obj, bool isActive)
	{
		if (obj)
		{
			obj.SetActive(isActive);
		}
	}

	/// <summary>
	/// CrossFades over 0.01 s with StopSameLayer, which stops other clips on the same layer. Speed
	/// and wrap mode are then set on the state that is now fading in.
	/// </summary>
	private void PlayAnimation(Animation anim, string animName, float animSpeed, WrapMode animWrapMode = WrapMode.Default)
	{
		if (anim)
		{
			anim.CrossFade(animName, 0.01f, PlayMode.StopSameLayer);
			anim[animName].speed = animSpeed;
			anim[animName].wrapMode = animWrapMode;
		}
	}

	private void OnDelayDisableedEvent()
	{
		if (this.OnDelayDisableed != null)
		{
			this.OnDelayDisableed(base.gameObject, EventArgs.Empty);
		}
	}
}
