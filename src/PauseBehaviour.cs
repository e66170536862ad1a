using UnityEngine;

/// <summary>
/// 游戏暂停.
/// </summary>
public class PauseBehaviour : MonoBehaviour
{
	void Start()
	{
		Time.timeScale = 1;
	}

	/// <summary>
	/// 暂停游戏.
	/// </summary>
	public void PauseUnity()
	{
		Time.timeScale = 0;
		AudioManagerBehaviour audioManager = GameObject.FindObjectOfType<AudioManagerBehaviour>();
		if (audioManager != null)
		{
			audioManager.PauseSource();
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
		AudioManagerBehaviour audioManager = GameObject.FindObjectOfType<AudioManagerBehaviour>();
		if (audioManager != null)
		{
			audioManager.RePlaySource();
		}
		AudioListener.pause = false;
		FaceunityWorker.fu_SetRuningMode(1);
	}
}
