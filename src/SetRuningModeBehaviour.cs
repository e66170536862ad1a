/*
 * Passes mode 1 to FaceunityWorker.fu_SetRuningMode whenever this component is enabled, and mode 2
 * when it is disabled.
 */
using UnityEngine;

/// <功能>
/// 设置人脸识别权限
/// </功能>
public class SetRuningModeBehaviour : MonoBehaviour
{
    public float DelayTime = 1f;

    //此功能要使用beatific需要使用OnEnable来处理(首次与Awake同时, 之后每次启用)，afterscene也会调用载入faceunity，导致拍摄失败
    void OnEnable()
    {
        DelaySet();
    }

    private void DelaySet()
    {
        FaceunityWorker.fu_SetRuningMode(1);
    }

    void OnDisable()
    {
        FaceunityWorker.fu_SetRuningMode(2);
    }
}
