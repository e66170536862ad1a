/*
 * Plays whisker animation clips on this object's Animation component in response to mood events
 * from the first CatEarEventController found in the scene. Each start event crossfades to a
 * looping clip. Each end event returns to looping Constants.ANIM_Idle after StopAnimTime seconds;
 * sad end events first play ANIM_SadEnd. Handlers are subscribed once in Start, so if no
 * controller is found they are never added.
 */
using System;
using UnityEngine;

public class WhiskersAnimationController : MonoBehaviour
{
	private CatEarEventController _catEarEventController;

	private Animation _animtion;

	/// <summary>
	/// Delay before Idle; with 0.2, ANIM_SadEnd shows for about 0.2 s before Idle replaces it.
	/// </summary>
	public float StopAnimTime = 0.2f;

	public float Speed = 1f;

	private void Start()
	{
		if (_animtion == null)
		{
			_animtion = GetComponent<Animation>();
		}
		if (_catEarEventController == null)
		{
			// Searches the whole scene and takes the first active instance; with several
			// controllers, which one is used is not specified.
			_catEarEventController = FindObjectOfType<CatEarEventController>();
		}
		SetAnimation();
	}

	private void SetAnimation()
	{
		if (_catEarEventController)
		{
			_catEarEventController.OnHappyStartStatused += delegate
			{
				PlayAnimation(Constants.ANIM_Happy, Speed, WrapMode.Loop);
			};
			_catEarEventController.OnHappyEndStatused += delegate
			{
				// The Invoke isn't cancelled by a later start; end at 0 s then happy start at 0.1
				// s still switches to Idle at 0.2 s.
				Invoke("SetRuningAnimFlag", StopAnimTime);
			};
			_catEarEventController.OnHappyLikeStartStatused += delegate
			{
				PlayAnimation(Constants.ANIM_HappyLike, Speed, WrapMode.Loop);
			};
			_catEarEventController.OnHappyLikeEndStatused += delegate
			{
				Invoke("SetRuningAnimFlag", StopAnimTime);
			};
			_catEarEventController.OnSadStartStatused += delegate
			{
				PlayAnimation(Constants.ANIM_SadLike, Speed, WrapMode.Loop);
			};
			_catEarEventController.OnSadEndStatused += delegate
			{
				PlayAnimation(Constants.ANIM_SadEnd, Speed, WrapMode.Default);
				Invoke("SetRuningAnimFlag", StopAnimTime);
			};
			_catEarEventController.OnLikeStartStatused += delegate
			{
				// Like and happy-like starts share the ANIM_HappyLike clip.
				PlayAnimation(Constants.ANIM_HappyLike, Speed, WrapMode.Loop);
			};
			_catEarEventController.OnLikeEndStatused += delegate
			{
				Invoke("SetRuningAnimFlag", StopAnimTime);
			};
			_catEarEventController.OnSadLikeStatused += delegate
			{
				PlayAnimation(Constants.ANIM_SadLike, Speed, WrapMode.Loop);
			};
			_catEarEventController.OnSadLikeEndStatused += delegate
			{
				PlayAnimation(Constants.ANIM_SadEnd, Speed, WrapMode.Default);
				Invoke("SetRuningAnimFlag", StopAnimTime);
			};
		}
	}

	private void SadBeginToLike()
	{
		PlayAnimation(Constants.ANIM_SadLike, Speed, WrapMode.Loop);
	}

	/// <summary>
	/// Called by name through Invoke, so renaming it breaks the scheduled return to Idle.
	/// </summary>
	private void SetRuningAnimFlag()
	{
		PlayAnimation(Constants.ANIM_Idle, Speed, WrapMode.Loop);
	}

	private void PlayAnimation(string animName)
	{
		// Unity's null test skips playback when no Animation component was found at Start.
		if (_animtion)
		{
			_animtion.CrossFade(animName, 0.01f);
			// Uses the Speed field and leaves the clip's wrap mode as it was, unlike the
			// three-argument overload.
			_animtion[animName].speed = Speed;
		}
	}

	private void PlayAnimation(string animName, float animSpeed, WrapMode animWrapMode = WrapMode.Default)
	{
		if (_animtion)
		{
			_animtion.CrossFade(animName, 0.01f, PlayMode.StopSameLayer);
			_animtion[animName].speed = animSpeed;
			_animtion[animName].wrapMode = animWrapMode;
		}
	}
}
