/*
 * Drives the cat-ear tip text through a fixed sequence. After DelayTime, a per-frame coroutine
 * polls face tracking: with no face it shows TipText[0]; with a face but no open mouth yet it
 * shows TipText[1]; after the mouth opens it shows one random expression tip. Expression handlers
 * record which expression was seen, and when it matches the random tip the prompt clears for good.
 * The tip stays blank while the camera is switching.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CatEarBootBehaviour : MonoBehaviour
{
    private BootMarkBehaviour _bootMarkBehaviour;
    private int trackCount;
    /// <summary>
    /// _isOpenMouth latches on the first open-mouth event after the delay and is never reset;
    /// _isTryOther latches once the requested expression is matched.
    /// </summary>
    private bool _isOpenMouth = false;
    private bool _isTryOther = false;
    private bool _isFirstTryOther = false;
    private Text _curText;
    private CatEarEventController _catEarEventController;
    /// <summary>
    /// False during the DelayTime wait, so expression events before the tips start are ignored.
    /// </summary>
    private bool _isStartBoot = false;
    /// <summary>
    /// Index 0 is the no-face tip and index 1 the open-mouth tip; both are read directly.
    /// </summary>
    public List<string> TipText = new List<string>();
    public List<string> RandomTipText = new List<string>();
    public float DelayTime = 2F;
    /// <summary>
    /// _randomValue is the index of the random tip shown. _compareValue is the last expression
    /// code, or -1 for none: like 0, happy 1, doubt 2, sad 3, angry 4. RandomTipText must follow
    /// that order for a match to mean the requested expression.
    /// </summary>
    private int _randomValue = -1;
    private int _compareValue = -1;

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

        if (_catEarEventController == null)
        {
            _catEarEventController = FindObjectOfType<CatEarEventController>();
        }

        if (_catEarEventController != null)
        {
            _catEarEventController.OnOpenMouthStatused += delegate (System.Object s, System.EventArgs t) {
                if (!_isStartBoot)
                    return;
                _isOpenMouth = true;
            };

            _catEarEventController.OnHappyStartStatused += delegate (System.Object s, System.EventArgs t) {
                if (!_isStartBoot || !_isOpenMouth)
                    return;
                _compareValue = 1;
            };

            _catEarEventController.OnSadStartStatused += delegate (System.Object s, System.EventArgs t) {
                if (!_isStartBoot || !_isOpenMouth)
                    return;
                _compareValue = 3;
            };

            _catEarEventController.OnDoubtStartStatused += delegate (System.Object s, System.EventArgs t) {
                if (!_isStartBoot || !_isOpenMouth)
                    return;
                _compareValue = 2;
            };

            _catEarEventController.OnLikeStartStatused += delegate (System.Object s, System.EventArgs t) {
                if (!_isStartBoot || !_isOpenMouth)
                    return;
                _compareValue = 0;
            };

            _catEarEventController.OnAngryStartStatused += delegate (System.Object s, System.EventArgs t) {
                if (!_isStartBoot || !_isOpenMouth)
                    return;
                _compareValue = 4;
            };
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
                // While either camera-switch flag is set, the tip stays blank and each pass waits
                // one frame without polling tracking.
                yield return 1;
                continue;
            }

            // A plain yielded value waits one frame, so tracking is polled once per frame.
            yield return 5;
            if (_curText != null)
            {
                // 获取人脸数量，返回-1表示未加载特效道具，返回0表示加载了道具但尚未检测到人脸，返回1表示检测到一个人脸，检测到几张脸返回几
                trackCount = FaceunityWorker.fu_IsTracking();
                // A tracked face takes this branch. No face (0, or -1 with no effect item loaded)
                // shows TipText[0] and clears _isFirstTryOther and the recorded expression, so a
                // face that returns gets a newly drawn random tip.
                if (trackCount > 0)
                {
                    if (_isTryOther)
                    {
                        _curText.text = string.Empty;
                        continue;
                    }

                    // 尝试张嘴识别
                    if (!_isOpenMouth)
                    {
                        _curText.text = TipText[1];
                        continue;
                    }

                    // E.g. with five random tips, Range(0,5) picks 3 and shows RandomTipText[3]; a
                    // later sad event sets 3, the codes match, and the tip clears with _isTryOther
                    // set. Any other expression leaves the tip showing.
                    switch (_compareValue)
                    {
                        case -1:
                            if (!_isFirstTryOther)
                            {
                                _isFirstTryOther = true;
                                _curText.text = GetRandomValueStr();
                            }
                            break;
                        case 0:       // 微笑识别
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                            if (_randomValue == _compareValue)
                            {
                                _isTryOther = true;
                                _curText.text = string.Empty;
                            }
                            break;
                    }
                }
                else
                {
                    _curText.text = TipText[0];
                    _isFirstTryOther = false;
                    _compareValue = -1;
                }
            }
        }
    }

    /// <summary>
    /// 获取随机值字符串
    /// </summary>
    /// <returns></returns>
    private string GetRandomValueStr()
    {
        string value = string.Empty;
        if (RandomTipText.Count > 0)
        {
            // The upper bound is exclusive, so the index is always valid. An empty list gives an
            // empty tip and leaves _randomValue unchanged.
            _randomValue = UnityEngine.Random.Range(0, RandomTipText.Count);
            value = RandomTipText[_randomValue];
        }

        return value;
    }

    /// <summary>
    /// Blanks the shared tip Text so the prompt does not remain after this component is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (_curText)
        {
            _curText.text = string.Empty;
        }
    }
}
