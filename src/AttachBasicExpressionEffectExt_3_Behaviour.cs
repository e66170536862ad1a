/*
 * Drives visual effects from the expression events of a BasicExpressionEventController on the same
 * GameObject. Brows, pucker and open mouth toggle single objects, the smile plays an animation
 * clip, and the sneer shows one of two variants chosen by screen orientation. Start caches the
 * controller and subscribes start handlers. Each handler sets a slot in EffectFlagSet, so repeats
 * are ignored until the slot is cleared, and schedules a delayed disable by name when one-time
 * play is on. With one-time play off, the matching end event schedules or performs the reset
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttachBasicExpressionEffectExt_3_Behaviour : MonoBehaviour
{
	//基础表情控制器
	private BasicExpressionEventController _basicExpressionEventController;
	//获取人脸信息
	public GetMutilPeopleFaceIdBehaviour _getMutilPeopleFaceIdBehaviour;

	//表情类变量数组
	public List<bool> EffectFlagSet = new List<bool>();

	//眉毛表情特效
	public GameObject BrowsEffectObj;
	//嘟嘴表情特效
	public GameObject LipsPuckerEffectObj;
	//微笑表情特效
	public GameObject MouthDimpleEffectObj;
	//张嘴表情特效
	public GameObject MouthEffectObj;
	//冷笑表情特效
	public GameObject SneerEffectObj;

	//冷笑表情特效物体数组
	public List<GameObject> SneerEffectObjSet = new List<GameObject>();

	//微笑表情特效动作
	public Animation AnimationMouthDimple;

	//眉毛特效播放时间
	public float BrowsEffectTime = 2;
	//嘟嘴特效播放时间
	public float LipsPuckerEffectTime = 2;
	//微笑特效播放时间
	public float MouthDimpleEffectTime = 2;
	//张嘴特效播放时间
	public float MouthEffectTime = 2;
	//冷笑特效播放时间
	public float SneerEffectTime = 2;

	//眉毛特效是否单次播放
	public bool IsOneTimeBrows = true;
	//嘟嘴特效是否单次播放
	public bool IsOneTimeLipsPucker = true;
	//微笑特效是否单次播放
	public bool IsOneTimeMouthDimple = true;
	//张嘴特效是否单次播放
	public bool IsOneTimeMouth = true;
	//冷笑特效是否单次播放
	public bool IsOneTimeSneer = true;

	//微笑动作播放速度
	public float AnimSpeed = 1f;

	void Start () 
	{
		GetComponent ();

		SetEventListener ();
	}

	/// <summary>
	/// 获取信息
	/// </summary>
	private void GetComponent()
	{
		if (_basicExpressionEventController == null) 
		{
			_basicExpressionEventController = GetComponent<BasicExpressionEventController> ();
		}
	}

	/// <summary>
	/// 设置并监听表情控制器相关事件行为
	/// </summary>
	private void SetEventListener()
	{
		if (_basicExpressionEventController) 
		{
			//眉毛效果，激活相应特效图层
			_basicExpressionEventController.OnBrowsStartStatused += delegate(object s, System.EventArgs t) 
			{
				if(EffectFlagSet[0] == false)
				{
					EffectFlagSet[0] = true;

					SetObjActive(BrowsEffectObj, true);

					if (IsOneTimeBrows) 
					{
						Invoke ("SetDisableBrowsEffectObj", BrowsEffectTime);
					}
				}
			};

			if(IsOneTimeBrows == false)
			{
				_basicExpressionEventController.OnBrowsEndStatused += delegate(object s, System.EventArgs t) 
				{
					Invoke ("SetDisableBrowsEffectObj", BrowsEffectTime);
				};
			}

			//嘟嘴效果
			_basicExpressionEventController.OnLipsPuckerSatrtStatused += delegate(object s, System.EventArgs t) 
			{
				if(EffectFlagSet[1] == false)
				{
					EffectFlagSet[1] = true;

					SetObjActive(LipsPuckerEffectObj, true);

					if (IsOneTimeLipsPucker) 
					{	
						Invoke ("SetDisableLipsPuckerEffectObj", LipsPuckerEffectTime);
					}
				}
			};

			if(IsOneTimeLipsPucker == false)
			{
				_basicExpressionEventController.OnLipsPuckerEndStatused += delegate(object s, System.EventArgs t) 
				{
					Invoke ("SetDisableLipsPuckerEffectObj", LipsPuckerEffectTime);
				};
			}

			//微笑效果
			_basicExpressionEventController.OnMouthDimpleStartStatused += delegate(object s, System.EventArgs t) 
			{
				if(EffectFlagSet[2] == false)
				{
					EffectFlagSet[2] = true;

					// Only the animation is played here; no object is activated. The scheduled
					// disable below still deactivates MouthDimpleEffectObj and clears slot 2.
					PlayAnimation (AnimationMouthDimple, "Open", AnimSpeed, WrapMode.Default);

					if (IsOneTimeMouthDimple) 
					{
						Invoke ("SetDisableMouthDimpleEffectObj", MouthDimpleEffectTime);
					}
				}
			};
			if(IsOneTimeMouthDimple == false)
			{
				// With one-time play off, ending the smile only clears slot 2 immediately, so the
				// next smile replays the animation. Nothing is deactivated.
				_basicExpressionEventController.OnMouthDimpleEndStatused += delegate(object s, System.EventArgs t) 
				{
					EffectFlagSet[2] = false;
				};
			}

			//嘴巴表情效果，激活相应特效图层
			_basicExpressionEventController.OnOpenMouthStatused += delegate(object s, System.EventArgs t) 
			{
				if(EffectFlagSet[3] == false)
				{
					EffectFlagSet[3] = true;


					SetObjActive(MouthEffectObj, true);

					if (IsOneTimeMouth) 
					{	
						Invoke ("SetDisableMouthEffectObj", MouthEffectTime);
					}
				}
			};

			if(IsOneTimeMouth == false)
			{
				_basicExpressionEventController.OnCloseMouthStatused += delegate(object s, System.EventArgs t) 
				{
					Invoke ("SetDisableMouthEffectObj", MouthEffectTime);
				};
			}

			//冷笑效果
			_basicExpressionEventController.OnSneerStartStatused += delegate(object s, System.EventArgs t) 
			{
				if(EffectFlagSet[4] == false)
				{
					EffectFlagSet[4] = true;

					if(_getMutilPeopleFaceIdBehaviour)
					{
						// If the face-id reference is unset, nothing is shown, but the flag is
						// still set and the disable timer still scheduled.
						SetFullScreenEffectObj(SneerEffectObjSet);
					}

					if (IsOneTimeSneer) 
					{
						Invoke ("SetDisableSneerEffectObjSet", SneerEffectTime);
					}
				}
			};

			if(IsOneTimeSneer == false)
			{
				_basicExpressionEventController.OnSneerEndStatused += delegate(object s, System.EventArgs t) 
				{
					// Each sneer end queues another delayed call, which turns off both orientation
					// entries and clears slot 4.
					Invoke ("SetDisableSneerEffectObjSet", SneerEffectTime);
				};
			}
		}
	}

	/// <summary>
	/// 眉毛效果设置关闭的函数
	/// </summary>
	private void SetDisableBrowsEffectObj()
	{
		if (BrowsEffectObj) 
		{
			SetObjActive (BrowsEffectObj, false);
		}

		EffectFlagSet[0] = false;
	}

	/// <summary>
	/// 嘟嘴效果设置关闭的函数
	/// </summary>
	private void SetDisableLipsPuckerEffectObj()
	{
		if (LipsPuckerEffectObj) 
		{
			SetObjActive (LipsPuckerEffectObj, false);
		}

		EffectFlagSet[1] = false;
	}

	/// <summary>
	/// 微笑效果设置关闭的函数
	/// </summary>
	private void SetDisableMouthDimpleEffectObj()
	{
		if (MouthDimpleEffectObj) 
		{
			SetObjActive (MouthDimpleEffectObj, false);
		}

		EffectFlagSet[2] = false;
	}

	/// <summary>
	/// 张嘴效果设置关闭的函数
	/// </summary>
	private void SetDisableMouthEffectObj()
	{
		if (MouthEffectObj) 
		{
			SetObjActive (MouthEffectObj, false);
		}

		EffectFlagSet[3] = false;
	}

	/// <summary>
	/// 冷笑效果设置关闭的函数
	/// </summary>
	private void SetDisableSneerEffectObj()
	{
		if (SneerEffectObj) 
		{
			SetObjActive (SneerEffectObj, false);
		}

		EffectFlagSet[4] = false;
	}

	/// <summary>
	/// 冷笑效果(特定一人)设置关闭的函数
	/// </summary>
	private void SetDisableSneerEffectObjSet()
	{
		if(SneerEffectObjSet[0].activeSelf == true)
		{
			SetObjActive(SneerEffectObjSet[0], false);
		}				

		if(SneerEffectObjSet[1].activeSelf == true)
		{
			SetObjActive(SneerEffectObjSet[1], false);
		}
		EffectFlagSet[4] = false;
	}

	/// <summary>
	/// 设置物体激活状态
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="isActive">If set to <c>true</c> is active.</param>
	public void SetObjActive(GameObject obj, bool isActive)
	{
		if (obj) 
		{
			obj.SetActive (isActive);
		}
	}

	/// <summary>
	/// 设置全屏特效展示
	/// </summary>
	public void SetFullScreenEffectObj(List<GameObject> gameObjSet)
	{
		switch(UtilHelper.GetScreenOrientation(_getMutilPeopleFaceIdBehaviour))
		{
			//1表示横屏
			case ScreenOrientation.CrossScreen:
				SetObjActive (gameObjSet [0], true);
			break;
			//2表示竖屏
			case ScreenOrientation.VerticalScreen:
				SetObjActive (gameObjSet [1], true);
			break;
			//3默认不进行特效展示
		}
	}

	/// <summary>
	/// 播放动作函数
	/// </summary>
	private void PlayAnimation(Animation anim, string animName, float animSpeed, WrapMode animWrapMode = WrapMode.Default)
	{
		// Does nothing for an unassigned Animation. CrossFade with a fade length of 0 switches to
		// the clip at once. Speed and wrap mode are then set on the clip's state, looked up by
		// name, so the clip must exist on the component.
		if (anim) 
		{
			anim.CrossFade (animName, 0f);
			anim [animName].speed = animSpeed;
			anim [animName].wrapMode = animWrapMode;
		}
	}

	/// <summary>
	/// 脚本失效，所有物体取消激活
	/// </summary>
	private void OnDisable()
	{
		// Only the brows object and slot 0 are reset when the behaviour is disabled; the other
		// effects keep their current state.
		SetDisableBrowsEffectObj ();
	}
}
