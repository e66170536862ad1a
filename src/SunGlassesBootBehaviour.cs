/*
 * Prompts the user toward the sunglasses switch. After DelayTime it polls face tracking each frame
 * and shows TipText[0] with no face. A tracked face gets TipText[1] until
 * SunGlassesSwitchBehaviour raises OnFirstSwitchSunGlassed, then a blank tip. OnDestroy blanks the
 * shared text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SunGlassesBootBehaviour : MonoBehaviour
{
    private BootMarkBehaviour _bootMarkBehaviour;
    private int trackCount;
    /// <summary>
    /// Latches on the first switch event after the delay and is never reset; a switch before the
    /// delay is ignored.
    /// </summary>
    private bool _isShowSunGlassesTip = false;
    private bool _isFirstShowSunGlassesTip = false;
    /// <summary>
    /// Index 0 is the no-face tip, index 1 the switch prompt.
    /// </summary>
    public List<string> TipText = new List<string>();
    private Text _curText;
    private bool _isStartBoot = false;
    public float DelayTime = 2F;
    private SunGlassesSwitchBehaviour _sunGlassesSwitchBehaviour;

    // Use this for initialization
    void Start()
    {
        if (_bootMarkBehaviour == null)
        {
            _bootMarkBehaviour = FindObjectOfType<BootMarkBehaviour>();
        }

        if(_sunGlassesSwitchBehaviour == null)
        {
            _sunGlassesSwitchBehaviour = FindObjectOfType<SunGlassesSwitchBehaviour>();
        }

        if (_sunGlassesSwitchBehaviour != null)
        {
            _sunGlassesSwitchBehaviour.OnFirstSwitchSunGlassed += delegate (System.Object s, System.EventArgs t) {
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
            // A plain yielded value waits one frame.
            yield return 5;
            if (_curText != null)
            {
                // 获取人脸数量，返回-1表示未加载特效道具，返回0表示加载了道具但尚未检测到人脸，返回1表示检测到一个人脸，检测到几张脸返回几
                trackCount = FaceunityWorker.fu_IsTracking();
                // Once the latch is set, a tracked face always blanks the tip, but losing the face
                // still brings back TipText[0].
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
