/*
 * Hides this camera while a camera switch starts and shows it again DelayTime seconds later. Start
 * finds the CameraController and the camera, and subscribes to the switch event.
 */
using UnityEngine;

/// <summary>
/// 挂在特效相机上的脚本.
/// </summary>
public class SetCameraActiveBehaviour : MonoBehaviour
{
	void Start()
	{
		if (_cameraController == null)
		{
			_cameraController = FindObjectOfType<CameraController>();
		}

		if(FaceUnityCamera == null)
		{
			FaceUnityCamera = GetComponent<Camera>();
		}

		if (_cameraController)
		{
			// On each switch start, the camera is disabled and Running is cleared, then UpdateData
			// is invoked by name after DelayTime (1.5 s by default). The anonymous handler cannot
			// be unsubscribed later.
			_cameraController.OnStartSwitchCameraed += delegate { SetCameraActive(false); Running = false; Invoke("UpdateData", DelayTime); };
			_cameraController.OnStopSwitchCameraed += delegate { };
		}
	}

	public Camera FaceUnityCamera;

	private CameraController _cameraController;

	public bool Running = true;

	/// <summary>
	/// The delay time.
	/// </summary>
	public float DelayTime = 1.5f;

	private void UpdateData()
	{
		Running = true;
		SetCameraActive(true);
	}

	/// <summary>
	/// 设置相机显示与隐藏.
	/// </summary>
	public void SetCameraActive(bool flag)
	{
		if (FaceUnityCamera != null)
		{
			FaceUnityCamera.enabled = flag;
		}
	}
}
