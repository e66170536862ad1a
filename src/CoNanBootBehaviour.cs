/*
 * Shows TipText[0] on the shared tip Text while no face is tracked and blanks it once one is. It
 * polls once per frame after waiting DelayTime, and it blanks the text when disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoNanBootBehaviour : MonoBehaviour
{
    private int trackCount;
    private BootMarkBehaviour _bootMarkBehaviour;
    public List<string> TipText = new List<string>();
    private Text _curText;
    private bool _isStartBoot = false;
    /// <summary>
    /// Seconds before the first tip can appear.
    /// </summary>
    public float DelayTime = 2F;

    // Use this for initialization
    void Start()
    {
        if (_bootMarkBehaviour == null)
        {
            _bootMarkBehaviour = FindObjectOfType<BootMarkBehaviour>();
        }

        if(_bootMarkBehaviour != null)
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
            // A frame that resumes after the component was disabled leaves the blanked tip alone.
            if (_curText != null && this.enabled)
            {
                // 获取人脸数量，返回-1表示未加载特效道具，返回0表示加载了道具但尚未检测到人脸，返回1表示检测到一个人脸，检测到几张脸返回几
                trackCount = FaceunityWorker.fu_IsTracking();
                // A tracked face clears the tip; no face (0, or -1 with no item) shows TipText[0].
                if (trackCount > 0)
                {
                    _curText.text = string.Empty;
                }
                else
                {
                    _curText.text = TipText[0];
                }
            }
        }
    }

    private void OnDisable()
    {
        if (_curText != null)
            _curText.text = string.Empty;
    }
}
