using UnityEngine;

/// <summary>
/// FPS.
/// </summary>
public class FPSBehaviour : MonoBehaviour
{
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// 刷新间隔.
	/// </summary>
	public float UpdateInterval = 0.5F;

	/// <summary>
	/// 最小帧率.
	/// </summary>
	public float LimitPFS = 5;

	/// <summary>
	/// The last interval.
	/// </summary>
	private float _lastInterval;

	/// <summary>
	/// The frames.
	/// </summary>
	private int _frames;

	/// <summary>
	/// The fps.
	/// </summary>
	private float _fps;

	/// <summary>
	/// The is check.
	/// </summary>
	private bool _isCheck;

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if (_isCheck)
		{
			return;
		}

		_frames++;
		if (Time.realtimeSinceStartup > _lastInterval + UpdateInterval)
		{
			_fps = _frames / (Time.realtimeSinceStartup - _lastInterval);
			_frames = 0;
			_lastInterval = Time.realtimeSinceStartup;
		}

		// _fps stays 0 until the first interval has been measured.
		if (_fps > 0 && _fps < LimitPFS)
		{
			_isCheck = true;
		}
	}
}
