/*
 * Entry points for calls from outside Unity. Each public method locates a scene component, such as
 * CameraController, MiniCam, LoadEffectBehaviour, ShowFairBehaviour or PauseBehaviour, and
 * forwards one action to it. A component is found with FindObjectOfType on first use and kept in a
 * private field. If none exists, the call does nothing and the lookup is retried on the next call.
 * Flash flags are toggled here and their new value is passed on, and string flags select screen
 * modes. The six events are raised only by the private helper methods at the end.
 */
using System;
using UnityEngine;
using NatCamU.Examples;

/// <summary>
/// Unity API handler.
/// Unity回调外部接口.
/// </summary>
public class UnityAPIHandler : MonoBehaviour
{
    /// <summary>
    /// Each event is raised with this GameObject as sender, not the component, and with
    /// EventArgs.Empty.
    /// </summary>
    public event EventHandler OnSelectEffected;
    public event EventHandler OnStratTakePhotoed;
    public event EventHandler OnStartRecorded;
    public event EventHandler OnClearEffected;
    public event EventHandler OnPreLoadEffected;
    public event EventHandler OnLoadedEffected;

    void Start()
    {
        // IsAutoFlashOff starts false, so this first toggle sends true to the camera controller at
        // startup.
        UnityFlashOn();
    }

    /// <summary>
    /// 拍照.
    /// </summary>
    /// <param name="savePath">Save path.</param>
    public void UnityPhotograph(string savePath)
    {
        // The cached field is null until a CameraController is found. Unity's null check also
        // treats a destroyed controller as null, so a new one is searched for.
        if (_cameraController == null)
        {
            _cameraController = FindObjectOfType<CameraController>();
        }

        if (_cameraController != null)
        {
            _cameraController.PhotoButton(savePath);
        }
    }

    /// <summary>
    /// 开始录制.
    /// </summary>
    /// <param name="path">Path.</param>
    public void UnityStartRecordVideo(string path)
    {
        if (_cameraController == null)
        {
            _cameraController = FindObjectOfType<CameraController>();
        }

        if (_cameraController != null)
        {
            _cameraController.StartRecordVideoButton(path);
        }
    }

    /// <summary>
    /// 结束录制.
    /// </summary>
    public void UnityStopRecordVideo()
    {
        if (_cameraController == null)
        {
            _cameraController = FindObjectOfType<CameraController>();
        }

        if (_cameraController != null)
        {
            _cameraController.StopRecordVideoButton();
        }
    }

    /// <summary>
    /// 是否开启闪关灯(拍照).
    /// </summary>
    public void UnityFlashOn()
    {
        //标志位变化.
        IsAutoFlashOff = !IsAutoFlashOff; //自动切换.

        if (_cameraController == null)
        {
            _cameraController = FindObjectOfType<CameraController>();
        }

        if (_cameraController != null)
        {
            // Each call flips the flag, so two calls restore the earlier state. The controller
            // receives the flag's new value.
            _cameraController.CameraAutoFlashButton(IsAutoFlashOff);
        }
    }

    public bool IsAutoFlashOff = false; //自动关闭

    /// <summary>
    /// Toggled by UnityCameraManualFlashOn, separately from IsAutoFlashOff. Both flags are public,
    /// so the Inspector can also set them.
    /// </summary>
    public bool IsManualFlashOn = false; //手动闪光灯, 与自动闪光灯各用各的标志位

    /// <summary>
    /// 后置相机手动开启或关闭闪光灯.
    /// </summary>
    public void UnityCameraManualFlashOn()
    {
        //标志位变化.
        IsManualFlashOn = !IsManualFlashOn; //自动切换.

        if (_cameraController == null)
        {
            _cameraController = FindObjectOfType<CameraController>();
        }

        if (_cameraController != null)
        {
            _cameraController.CameraManualFlashButton(IsManualFlashOn);
        }
    }

    /// <summary>
    /// 摄像头切换.
    /// </summary>
    public void UnitySwitchFrontRearCamera()
    {
        if (_cameraController == null)
        {
            _cameraController = FindObjectOfType<CameraController>();
        }

        if (_cameraController != null)
        {
            _cameraController.CameraChangeButton();
        }
    }

    /// <summary>
    /// 全屏或非全屏模式.
    /// </summary>
    /// <param name="flag">Flag.</param>
    public void UnityFullScreenMode(string flag)
    {
        switch (flag)
        {
            case "0":
                // "0" leaves fullscreen only when it is on, "1" always enters it, and any other
                // string is ignored.
                if (Screen.fullScreen)
                {
                    Screen.fullScreen = false;
                }
                break;
            case "1":
                Screen.fullScreen = true;
                break;
        }
    }

    /// <summary>
    /// Cached like the other components but used only by UnityShowFairEffect.
    /// </summary>
    private ShowFairBehaviour _showFairBehaviour;

    /// <summary>
    /// 获取是否高仿sxss3d.
    /// </summary>
    public void UnityShowFairEffect()
    {
        if (_showFairBehaviour == null)
        {
            _showFairBehaviour = FindObjectOfType<ShowFairBehaviour>();
        }

        if (_showFairBehaviour != null)
        {
            _showFairBehaviour.IsEnableSXSS3();
        }
    }

    /// <summary>
    /// 获取相机权限.
    /// </summary>
    public void UnityHasPermissions()
    {
        // Needs no cached component and calls NatCam directly.
        NatCamU.Core.NatCam.Play();
    }

    /// <summary>
    /// 设置美颜.
    /// </summary>
    /// <param name="param">Parameter.</param>
    public void UnitySetFairParamDetails(string param)
    {
        if (_miniCam == null)
        {
            // One cached MiniCam serves the four beauty methods and the running-mode method, and
            // whichever runs first fills it.
            _miniCam = FindObjectOfType<MiniCam>();
        }

        if (_miniCam)
        {
            // The raw string goes to MiniCam unparsed.
            _miniCam.SetFairParamDetails(param);
        }
    }

    /// <summary>
    /// 设置美颜.
    /// </summary>
    public void UnitySetAllFairParamDetails(string param)
    {
        // Parsing happens before the MiniCam lookup, so malformed JSON throws even when no MiniCam
        // exists. Keys missing from the JSON leave zero or null in the matching fields.
        AllFairPram newFairPram = JsonUtility.FromJson<AllFairPram>(param);

        if (_miniCam == null)
        {
            _miniCam = FindObjectOfType<MiniCam>();
        }

        if (_miniCam)
        {
            // Arguments are passed positionally in AllFairPram's field order, so this call and
            // SetFairParam's parameter list must stay in step.
            _miniCam.SetFairParam(newFairPram.face_shape, newFairPram.face_shape_level,
                newFairPram.eye_enlarging, newFairPram.cheek_thinning, newFairPram.color_level,
                newFairPram.blur_level, newFairPram.red_level, newFairPram.filter_name);
        }
    }

    /// <summary>
    /// 清空美颜listview列表.
    /// </summary>
    public void UnityClearFair()
    {
        if (_miniCam == null)
        {
            _miniCam = FindObjectOfType<MiniCam>();
        }

        if (_miniCam)
        {
            _miniCam.ClearFair();
        }
    }

    /// <summary>
    /// 重置美颜参数.
    /// </summary>
    public void UnityResetFair()
    {
        if (_miniCam == null)
        {
            _miniCam = FindObjectOfType<MiniCam>();
        }

        if (_miniCam)
        {
            _miniCam.ResetSetFair();
        }
    }

    /// <summary>
    /// 设置Fu运行模式.
    /// </summary>
    /// <param name="fu_RuningMode">Fu runing mode.</param>
    public void UnityFUSetRuningMode(string fu_RuningMode)
    {
        if (_miniCam == null)
        {
            _miniCam = FindObjectOfType<MiniCam>();
        }

        if (_miniCam)
        {
            // Convert.ToInt32 throws FormatException for non-numeric text and turns a null string
            // into 0. The conversion runs only when a MiniCam was found.
            _miniCam.SetRuningMode(Convert.ToInt32(fu_RuningMode));
        }
    }

    /// <summary>
    /// 选择服务器端的贴纸道具.
    /// </summary>
    /// <param name="context">Context.</param>
    public void UnitySelectServerEffect(string context)
    {
        if (_loadEffectBehaviour == null)
        {
            _loadEffectBehaviour = FindObjectOfType<LoadEffectBehaviour>();
        }

        if (_loadEffectBehaviour != null)
        {
            // Server and local loads go to different LoadEffectBehaviour methods but share one
            // cached reference.
            _loadEffectBehaviour.StartLoadServerEffect(context);
        }
    }

    /// <summary>
    /// //选择本地端的特效.
    /// </summary>
    /// <param name="context">Context.</param>
    public void UnitySelectLocalEffect(string context)
    {
        if (_loadEffectBehaviour == null)
        {
            _loadEffectBehaviour = FindObjectOfType<LoadEffectBehaviour>();
        }

        if (_loadEffectBehaviour != null)
        {
            _loadEffectBehaviour.StartLoadLocalEffect(context);
        }
    }

    /// <summary>
    /// 清空列表中道具.
    /// </summary>
    public void UnityCancelAllEffectList()
    {
        if (_loadEffectBehaviour == null)
        {
            _loadEffectBehaviour = FindObjectOfType<LoadEffectBehaviour>();
        }

        if (_loadEffectBehaviour != null)
        {
            // Clearing goes through the same cached LoadEffectBehaviour that is used for loading.
            _loadEffectBehaviour.ClearLastEffect();
        }
    }

    /// <summary>
    /// 停止切换道具闪动Coroutine.
    /// </summary>
    /// <param name="flag">Flag.</param>
    public void UnityStopEffectCoroutine(string flag)
    {
        if (_loadEffectBehaviour == null)
        {
            _loadEffectBehaviour = FindObjectOfType<LoadEffectBehaviour>();
        }

        if (_loadEffectBehaviour != null)
        {
            _loadEffectBehaviour.StopEffectCor(flag);
        }
    }
    /// <summary>
    /// The StarPause instance.
    /// </summary>
    private PauseBehaviour _pauseBehaviour;

    /// <summary>
    /// 后台通知前端切换横竖屏显示.
    /// </summary>
    /// <param name="flag">Flag.</param>
    public void UnitySetScreenResolution(string flag)
    {
        switch (flag)
        {
            case "0":
                // "0" always leaves fullscreen here, while UnityFullScreenMode checks first.
                Screen.fullScreen = false;
                break;
            case "1":
                // On models whose name contains either listed string, the app only leaves
                // fullscreen. Elsewhere, the window gets half the display resolution in each
                // dimension, so 1080x2340 becomes 540x1170, windowed.
                if (!SystemInfo.deviceModel.Contains("ONEPLUS")
                    && !SystemInfo.deviceModel.Contains("LENOVO"))
                {
                    // Half of the display's own size, so a repeated call does not halve it again.
                    Screen.SetResolution(Screen.currentResolution.width / 2, Screen.currentResolution.height / 2, false);
                }
                else
                {
                    Screen.fullScreen = false;
                }
                break;
        }
    }

    private StatusBarTest _statusBarTest;

    /// <summary>
    /// The load effect behaviour.
    /// </summary>
    private LoadEffectBehaviour _loadEffectBehaviour;

    /// <summary>
    /// 暂停游戏.
    /// </summary>
    public void UnityPauseGame()
    {
        if (_pauseBehaviour == null)
        {
            _pauseBehaviour = FindObjectOfType<PauseBehaviour>();
        }

        // Pause and resume share one cached PauseBehaviour, so both do nothing if none is in the
        // scene.
        if (_pauseBehaviour != null)
        {
            _pauseBehaviour.PauseUnity();
        }
    }

    /// <summary>
    /// 开始游戏.
    /// </summary>
    public void UnityStartGame()
    {
        if (_pauseBehaviour == null)
        {
            _pauseBehaviour = FindObjectOfType<PauseBehaviour>();
        }

        if (_pauseBehaviour != null)
        {
            _pauseBehaviour.StartUnity();
        }
    }

    /// <summary>
    /// The MiniCam.
    /// </summary>
    private MiniCam _miniCam;
    /// <summary>
    /// Shared by the photo, recording, flash and camera-switch methods, and whichever runs first
    /// fills it.
    /// </summary>
    private CameraController _cameraController;

    private void OnSelectEffectedEvent()
    {
        // The null check is needed because an event with no subscribers is null, and invoking it
        // would throw.
        if (OnSelectEffected != null)
        {
            OnSelectEffected(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnStratTakePhotoedEvent()
    {
        if (OnStratTakePhotoed != null)
        {
            OnStratTakePhotoed(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnStartRecordedEvent()
    {
        if (OnStartRecorded != null)
        {
            OnStartRecorded(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnClearEffectedEvent()
    {
        if (OnClearEffected != null)
        {
            OnClearEffected(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnPreLoadEffectedEvent()
    {
        if (OnPreLoadEffected != null)
        {
            OnPreLoadEffected(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnLoadedEffectedEvent()
    {
        if (OnLoadedEffected != null)
        {
            OnLoadedEffected(this.gameObject, EventArgs.Empty);
        }
    }
}
