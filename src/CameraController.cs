/*
 * Drives the camera controls the host calls into: switching cameras, auto or manual torch, saving
 * the rendered screen as a JPG, and recording video from the render texture that OnFrameEndHandler
 * fills. Start finds the scene's MiniCam and OnFrameEndHandler and prepares recording, so it must
 * run before any record call. The busy flags _isTakePhoto, _isRecordVideo and _isSwitchingCamera
 * make repeated taps do nothing until the running operation finishes. Each operation raises a
 * start event before its work and a stop event after it, and results go out through
 * DllImportHelper.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using NatCamU;
using NatCamU.Core;
using NatCamU.Examples;

public class CameraController : MonoBehaviour
{
    public float WaitForReturnSwitchStatus = 0.5f;  //点击换摄像头按钮后,等待转换后回调的时间
    public float WaitForFlashOnTime = 1f;       //点击拍摄按钮后,等待闪光灯开启的时间

    /// <summary>
    /// Set by CameraAutoFlashButton; when true, photos take the torch path and a recording keeps
    /// the torch on from start to stop.
    /// </summary>
    public bool FlashOnFlag;

    public event EventHandler OnStratTakePhotoed;
    public event EventHandler OnStopTakePhotoed;
    public event EventHandler OnStartRecorded;
    public event EventHandler OnStopRecorded;
    public event EventHandler OnStartSwitchCameraed;
    public event EventHandler OnStopSwitchCameraed;

    private IEnumerator _generateFlashPhotoCor;
    private bool _isTakePhoto = false;                   //是否正在拍照
    private bool _isRecordVideo = false;                 //是否已开始录像
    private MiniCam _miniCam;      //生成 NatCam 对象
    private string _photoSavePath;                  //照片路径
    private bool _isSwitchingCamera = false;             //是否正在切换摄像头
    private bool _isCanPhotoPlayCamera = false;          //是否可以开启动画
    /// <summary>
    /// Read once in Start, and StartVideo passes them as the recording size, so a later change in
    /// screen size does not reach recordings.
    /// </summary>
    private int _screenWidth = 0;
    private int _screenHight = 0;

    private OnFrameEndHandler _onFrameEndHandler;
    private bool enableMicPermission = false;   //开启麦克风权限

    void Start()
    {
        _screenHight = Screen.height;
        _screenWidth = Screen.width;

        _miniCam = FindObjectOfType<MiniCam>();

        if (_miniCam != null)
        {
            // Each time MiniCam reports a loaded camera, DllImportHelper.CameraLoadingStatus is
            // called; with no MiniCam in the scene, nothing is forwarded.
            this._miniCam.OnCameraLoaded += (s, t) =>
            {
                DllImportHelper.CameraLoadingStatus();
            };
        }

        _isCanPhotoPlayCamera = !UtilHelper.IsSelectPreviewResolution();

        if (this._onFrameEndHandler == null)
        {
            this._onFrameEndHandler = FindObjectOfType<OnFrameEndHandler>();
        }

        // Recording is prepared at a fixed 720x1280, which matches the default ScreenWidth and
        // ScreenHeight of OnFrameEndHandler's render texture.
        NatCam.InitRecording(720, 1280);
    }

    public void CameraChangeButton()
    {
        // While this UtilHelper flag is set, switching is refused outright and no events fire.
        if (UtilHelper.IsSwitchCameraFlagInvert)
        {
            return;
        }

        // Works as a lock: further taps are ignored until SetSwitchCamera clears it
        // WaitForReturnSwitchStatus seconds later, e.g. 0.5 s with the default value.
        if (_isSwitchingCamera == false)
        {
            _isSwitchingCamera = true;
            OnStartSwitchCameraedEvent();

            if (this._miniCam)
            {
                this._miniCam.SwitchCamera();
            }

            // Invoke finds the method by its name string, so renaming SetSwitchCamera would
            // quietly stop the lock from being released.
            Invoke("SetSwitchCamera", this.WaitForReturnSwitchStatus);
        }
    }

    private void SetSwitchCamera()
    {
        this.OnStopSwitchCameraedEvent();
        this._isSwitchingCamera = false;
    }

    public void CameraAutoFlashButton(bool flag)
    {
        FlashOnFlag = flag;

        // A failing native call is only logged, and FlashOnFlag has already been updated by then.
        try
        {
            if (flag)
            {
                DllImportHelper.ChangeFlashOnStatus("1");
            }
            else
            {
                DllImportHelper.ChangeFlashOnStatus("0");
            }
        }
        catch (Exception e)
        {
            Debuger.Log(e.Message); ;
        }
    }

    public void CameraManualFlashButton(bool flag)
    {
        // Sets the torch directly and leaves FlashOnFlag untouched, so the photo and video torch
        // handling keep their own setting.
        if (flag)
        {
            NatCam.Camera.TorchMode = Switch.On;
        }
        else
        {
            NatCam.Camera.TorchMode = Switch.Off;
        }
    }

    /// <summary>
    /// 拍照
    /// </summary>
    /// <param name="path">路径.</param>
    public void PhotoButton(string path)
    {
        // A second tap while a capture runs is ignored; the flag is cleared only at the end of the
        // capture coroutine.
        if (_isTakePhoto == false)
        {
            _isTakePhoto = true;
            OnStratTakePhotoedEvent();
            _photoSavePath = path;

            if (FlashOnFlag)
            {
                // Coroutines are started by name, so these strings are the only link to the
                // methods below.
                StartCoroutine("TakeFlashPhotoCor");
            }
            else
            {
                StartCoroutine("TakePhotoCor");
            }
        }
    }

    private IEnumerator TakePhotoCor()
    {
        // ReadPixels has to run after rendering ends, so the capture waits for the end of the
        // frame; it copies the whole screen, including UI and any zoom effect.
        yield return new WaitForEndOfFrame();

        try
        {
            Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenShot.Apply();
            byte[] bytes = screenShot.EncodeToJPG();
            screenShot.Compress(false);
            // A failed write, such as a bad path, is caught and logged, and the path is still
            // reported to the host below.
            File.WriteAllBytes(_photoSavePath, bytes);
            DestroyImmediate(screenShot);
            screenShot = null;
        }
        catch (Exception e)
        {
            Debuger.Log(e.Message);
        }

        //回调给 Native
        yield return new WaitForEndOfFrame();
        DllImportHelper.ReturnPhotoPath(_photoSavePath);
        _isTakePhoto = false;
        _photoSavePath = null;
        OnStopTakePhotoedEvent();

        Resources.UnloadUnusedAssets();
        GC.Collect();

        StopCoroutine("TakePhotoCor");
    }

    private IEnumerator TakeFlashPhotoCor()
    {
        //打开补光灯
        NatCam.Camera.TorchMode = Switch.On;
        // The torch gets WaitForFlashOnTime seconds, 1 s by default, to light up; the screen is
        // then read at the end of a frame, after rendering, as in TakePhotoCor.
        yield return new WaitForSeconds(WaitForFlashOnTime);
        yield return new WaitForEndOfFrame();

        try
        {
            Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            screenShot.Apply();
            byte[] bytes = screenShot.EncodeToJPG();
            screenShot.Compress(false);
            File.WriteAllBytes(_photoSavePath, bytes);
            DestroyImmediate(screenShot);
            screenShot = null;
        }
        catch (Exception e)
        {
            Debuger.Log(e.Message);
        }

        //回调给 Native
        yield return new WaitForEndOfFrame();

        //关闭闪光灯
        NatCam.Camera.TorchMode = Switch.Off;

        try
        {
            // Unlike the plain capture path, a failing report is caught here, so the busy flag
            // below is always cleared.
            DllImportHelper.ReturnPhotoPath(_photoSavePath);
        }
        catch (Exception e)
        {
            Debuger.Log(e.Message);
        }
        _isTakePhoto = false;
        _photoSavePath = null;
        OnStopTakePhotoedEvent();

        Resources.UnloadUnusedAssets();
        GC.Collect();

        StopCoroutine("TakeFlashPhotoCor");
    }

    //录像功能
    public void StartRecordVideoButton(string path)
    {
        if (_isRecordVideo == false)
        {
            // Cleared by StopRecordVideo rather than by the save callback, so a new recording can
            // be requested as soon as stop is called.
            _isRecordVideo = true;
            OnStartRecordedEvent();
            StartVideo(path);
        }
    }

    //开始录像
    private void StartVideo(string path)
    {
        //打开补光灯
        if (FlashOnFlag)
        {
            NatCam.Camera.TorchMode = Switch.On;
        }

        // Records the shared render texture through its native pointer, passed as an int, at the
        // screen size read in Start; OnVideoSave receives the result when saving ends.
        NatCam.StartRecording((int)this._onFrameEndHandler.GetRenderTexture().GetNativeTexturePtr().ToInt64(), _screenWidth, _screenHight, path, OnVideoSave, 0);
    }

    //录像结束回调
    private void OnVideoSave(string path)
    {
        // The host gets "1" with the saved path, or "0" with a null path when saving failed.
        string result = "0";

        if (path != null)
        {
            result = "1";
        }

        DllImportHelper.ReturnVideoPath(path, result);
        OnStopRecordedEvent();
    }

    //结束录像
    public void StopRecordVideoButton()
    {
        StopRecordVideo();
    }

    public void StopRecordVideo()
    {
        NatCam.StopRecording();

        //关闭补光灯
        if (FlashOnFlag)
        {
            NatCam.Camera.TorchMode = Switch.Off;
        }

        _isRecordVideo = false;
    }

    /// <summary>
    /// Each raiser passes this GameObject as sender; the null check skips raising when nothing is
    /// subscribed.
    /// </summary>
    private void OnStratTakePhotoedEvent()
    {
        if (this.OnStratTakePhotoed != null)
        {
            this.OnStratTakePhotoed(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnStopTakePhotoedEvent()
    {
        if (this.OnStopTakePhotoed != null)
        {
            this.OnStopTakePhotoed(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnStartRecordedEvent()
    {
        if (this.OnStartRecorded != null)
        {
            this.OnStartRecorded(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnStopRecordedEvent()
    {
        if (this.OnStopRecorded != null)
        {
            this.OnStopRecorded(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnStartSwitchCameraedEvent()
    {
        if (this.OnStartSwitchCameraed != null)
        {
            this.OnStartSwitchCameraed(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnStopSwitchCameraedEvent()
    {
        if (this.OnStopSwitchCameraed != null)
        {
            this.OnStopSwitchCameraed(this.gameObject, EventArgs.Empty);
        }
    }
}
