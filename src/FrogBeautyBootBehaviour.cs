/*
 * Prompts for the frog and beauty effects. After DelayTime it polls face tracking each frame and
 * shows TipText[0] with no face, or TipText[1] or TipText[2] for one or two faces. It blanks the
 * tip during a camera switch, or while either controller is in its second status. Controllers not
 * assigned in the Inspector are found in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FrogBeautyBootBehaviour : MonoBehaviour
{
    private BootMarkBehaviour _bootMarkBehaviour;
    private int trackCount;
    private bool _isOne = false;
    private bool _isTwo = false;
    /// <summary>
    /// Indices 0, 1 and 2 are read, so the list needs at least three entries.
    /// </summary>
    public List<string> TipText = new List<string>();
    private Text _curText;
    public float DelayTime = 2F;
    public BeautyEventController BeautyEventController;
    public FrogEventController FrogEventController;

    // Use this for initialization
    void Start()
    {
        if (_bootMarkBehaviour == null)
        {
            _bootMarkBehaviour = FindObjectOfType<BootMarkBehaviour>();
        }

        if (_bootMarkBehaviour != null)
        {
            _curText = _bootMarkBehaviour.gameObject.GetComponent<Text>();
        }

        if (this.BeautyEventController == null)
        {
            this.BeautyEventController = FindObjectOfType<BeautyEventController>();
        }

        if (this.FrogEventController == null)
        {
            this.FrogEventController = FindObjectOfType<FrogEventController>();
        }

        StartCoroutine("UpdateTextCor");
    }

    IEnumerator UpdateTextCor()
    {
        yield return new WaitForSeconds(DelayTime);
        while (this.enabled)
        {
            // 切换摄像头的时候需要清除一次
            if (UtilHelper.IsSwitchCameraFlag || UtilHelper.IsSwitchCameraFlagInvert)
            {
                if (_curText)
                {
                    _curText.text = string.Empty;
                }
                // Waits one frame per pass and skips tracking while the camera is switching.
                yield return 1;
                continue;
            }

            yield return 5;
            if (_curText != null)
            {
                // 获取人脸数量，返回-1表示未加载特效道具，返回0表示加载了道具但尚未检测到人脸，返回1表示检测到一个人脸，检测到几张脸返回几
                trackCount = FaceunityWorker.fu_IsTracking();
                if (trackCount > 0)
                {
                    // Tested every frame rather than latched, so the tip is hidden only while a
                    // controller stays in its second status.
                    if (this.BeautyEventController.BeautyStatus == BeautyStatus.BeautySecond ||
                        this.FrogEventController.FrogStatus == FrogStatus.FrogSecond)
                    {
                        _isOne = true;
                        _isTwo = true;
                        _curText.text = string.Empty;
                        continue;
                    }

                    // Three or more faces match no case and leave the previous text in place.
                    switch (trackCount)
                    {
                        case 1:
                            _curText.text = TipText[1];
                            break;
                        case 2:
                            _curText.text = TipText[2];

                            break;
                    }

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
