using System.Collections;
using UnityEngine;

/// <summary>
/// 内部开启协程.
/// </summary>
public class BrivenexCoroutine : SingletonMonoBehaviour<BrivenexCoroutine>
{
	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Starts the ie.
	/// </summary>
	public static Coroutine StartIE(IEnumerator routine)
	{
		return Instance.StartCoroutine(routine);
	}

	/// <summary>
	/// Stops the ie.
	/// </summary>
	public static void StopIE(IEnumerator routine)
	{
		Instance.StopCoroutine(routine);
	}

	/// <summary>
	/// cancel invoke.
	/// </summary>
	public static void StaticCancelInvoke()
	{
		Instance.CancelInvoke();
	}

	/// <summary>
	/// 停止方法.
	/// </summary>
	public static void StaticCancelInvoke(string methodName)
	{
		Instance.CancelInvoke(methodName);
	}

	/// <summary>
	/// 延时方法.
	/// </summary>
	public static void StaticInvoke(string methodName, float time)
	{
		Instance.Invoke(methodName, time);
	}

	/// <summary>
	/// 重复执行.
	/// </summary>
	public static void StaticInvokeRepeating(string methodName, float time, float repeatRate)
	{
		Instance.InvokeRepeating(methodName, time, repeatRate);
	}
}
