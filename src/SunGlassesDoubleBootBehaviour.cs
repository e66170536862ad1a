/*
 * Same prompt flow as the single sunglasses tip, driven by DoubleSunGlassesSwitchBehaviour's
 * first-switch event. After DelayTime it polls face tracking each frame: TipText[0] with no face,
 * and TipText[1] with a face until the first switch, then blank. It also keeps the tip blank,
 * without polling, while either camera-switch flag is set, and blanks it on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SunGlassesDoubleBootBehaviour : MonoBehaviour
{
    private BootMarkBehaviour _bootMarkBehaviour;
    private int trackCount;
    /// <summary>
    /// Latches on the first switch event after the delay and is never reset; a switch during the
    /// DelayTime wait is ignored because _isStartBoot is still false.
    /// </summary>
    private bool _isShowSunGlassesTip = false;
    private bool _isFirstShowSunGlassesTip = false;
    public List<string> TipText = new List<string>();
    private Text _curText;
    private bool _isStartBoot = false;
    public float DelayTime = 2F;
    private DoubleSunGlassesSwitchBehaviour _doubleSunGlassesSwitchBehaviour;

    // Use this for initialization
    void Start()
    {
        if (_bootMarkBehaviour == null)
        {
            _bootMarkBehaviour = FindObjectOfType<BootMarkBehaviour>();
        }

        if (_doubleSunGlassesSwitchBehaviour == null)
        {
            _doubleSunGlassesSwitchBehaviour = FindObjectOfType<DoubleSunGlassesSwitchBehaviour>();
        }

        if (_doubleSunGlassesSwitchBehaviour != null)
        {
            _doubleSunGlassesSwitchBehaviour.OnFirstSwitchSunGlassed += delegate (System.Object s, System.EventArgs t)
            {
                if (!_isStartBoot)
                    return;
                _isShowSunGlassesTip = true;
            };
        }

        if (_bootMarkBehaviour != null)
        {
            _curText = _bootMarkBehaviour.gameObject.GetComponent<Text>();
        }

        StartCoroutine("UpdateTextCor");
    }

    IEnumerator UpdateTextCor()
    {
        yield return new WaitForSeconds(DelayTime);
        _isStartBoot = true;
        while (this.enabled)
        {
            // 切换摄像头的时候需要清除一次
            if (UtilHelper.IsSwitchCameraFlag || UtilHelper.IsSwitchCameraFlagInvert)
            {
                if (_curText)
                {
                    _curText.text = string.Empty;
                }
                // While switching, each pass waits one frame and the tip stays blank, so the face
                // prompt cannot flash during the switch.
                yield return 1;
                continue;
            }

            // A plain yielded value waits one frame.
            yield return 5;
            if (_curText != null)
            {
                // 获取人脸数量，返回-1表示未加载特效道具，返回0表示加载了道具但尚未检测到人脸，返回1表示检测到一个人脸，检测到几张脸返回几
                trackCount = FaceunityWorker.fu_IsTracking();
                // Once the latch is set, a tracked face always blanks the tip, but losing the face
                // still restores TipText[0].
                if (trackCount > 0)
                {
                    if (!_isShowSunGlassesTip)
                    {
                        _curText.text = TipText[1];
                        continue;
                    }
                    _curText.text = string.Empty;

                    continue;
                }

                _curText.text = TipText[0];
            }
        }
    }

    private void OnDestroy()
    {
        if (_curText)
        {
            _curText.text = string.Empty;
        }
    }
}
