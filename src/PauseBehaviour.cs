/*
 * Pauses and resumes the app as a whole. It switches scaled time, any AudioManagerController it
 * finds, the global audio listener and the FaceunityWorker running mode together, in the same
 * order both ways.
 */
using UnityEngine;

/// <summary>
/// 游戏暂停.
/// </summary>
public class PauseBehaviour : MonoBehaviour
{
	void Start()
	{
		// Time.timeScale is global, so this undoes a pause that carried over from an earlier
		// scene.
		Time.timeScale = 1;
	}

	/// <summary>
	/// 暂停游戏.
	/// </summary>
	public void PauseUnity()
	{
		Time.timeScale = 0;
		AudioManagerController audioManager = GameObject.FindObjectOfType<AudioManagerController>();
		if (audioManager != null)
		{
			audioManager.SoundAllPause();
		}
		AudioListener.pause = true;
		FaceunityWorker.fu_SetRuningMode(2);
	}

	/// <summary>
	/// 恢复游戏.
	/// </summary>
	public void StartUnity()
	{
		Time.timeScale = 1;
		AudioManagerController audioManager = GameObject.FindObjectOfType<AudioManagerController>();
		if (audioManager != null)
		{
			audioManager.RePlaySource();
		}
		AudioListener.pause = false;
		FaceunityWorker.fu_SetRuningMode(1);
	}
}
