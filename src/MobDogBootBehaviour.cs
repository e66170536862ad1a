/*
 * Guides the user through the MobDog effects: show a face, open the mouth, then perform one
 * randomly chosen expression. Handlers are attached only after the DelayTime wait. They latch the
 * open mouth and record the last expression code, which the per-frame coroutine compares with the
 * random tip's index. With no face, TipText[0] shows; with a face but no open mouth, TipText[1]
 * shows; after that, one random tip shows until a matching expression clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MobDogBootBehaviour : MonoBehaviour
{
    private BootMarkBehaviour _bootMarkBehaviour;
    private int trackCount;
    private bool _isOpenMouth = false;
    private bool _isFirstTryOther = false;
    public List<string> TipText = new List<string>();
    private Text _curText;
    public List<string> RandomTipText = new List<string>();
    public MobDogEventController MobDogEventController;
    /// <summary>
    /// Set just before the handlers are attached in UpdateTextCor, so events before the delay never
    /// reach them.
    /// </summary>
    private bool _isStartBoot = false;
    public float DelayTime = 2F;
    private int _randomValue = -1;
    /// <summary>
    /// -1 until an expression is seen; then like 0, mouth dimple 1, doubt 2, sad 3, matching the
    /// RandomTipText index that requests each expression.
    /// </summary>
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

        if (this.MobDogEventController == null)
        {
            this.MobDogEventController = FindObjectOfType<MobDogEventController>();
        }

	    StartCoroutine("UpdateTextCor");
    }

    /// <summary>
    /// The open-mouth and like handlers are named methods so they can unsubscribe after their first
    /// accepted event. The dimple, sad and doubt lambdas stay attached and keep overwriting
    /// _compareValue.
    /// </summary>
    private void SetEventAction()
    {
        if (this.MobDogEventController)
        {
            this.MobDogEventController.OnOpenMouthStatused += OnOpenMouthStatusedEvent;
            this.MobDogEventController.OnLikeStartStatused += OnLikeStartStatusedEvent;
            this.MobDogEventController.OnMouthDimpleStartStatused += delegate (System.Object s, System.EventArgs t)
            {
                if (!_isStartBoot || !_isOpenMouth)
                    return;
                _compareValue = 1;
            };

            this.MobDogEventController.OnSadStartStatused += delegate (System.Object s, System.EventArgs t)
            {
                if (!_isStartBoot || !_isOpenMouth)
                    return;
                _compareValue = 3;
            };

            this.MobDogEventController.OnDoubtStartStatused += delegate (System.Object s, System.EventArgs t)
            {
                if (!_isStartBoot || !_isOpenMouth)
                    return;
                _compareValue = 2;
            };
        }
    }

    private void OnOpenMouthStatusedEvent(System.Object sender, System.EventArgs e)
    {
        if (!_isStartBoot)
            return;
        _isOpenMouth = true;
        // Only the first open mouth matters, since _isOpenMouth is never reset.
        this.MobDogEventController.OnOpenMouthStatused -= OnOpenMouthStatusedEvent;
    }

    private void OnLikeStartStatusedEvent(System.Object sender, System.EventArgs e)
    {
        if (!_isStartBoot || !_isOpenMouth)
            return;
        _compareValue = 0;
        // Later like events no longer change _compareValue; the other expressions still can.
        this.MobDogEventController.OnLikeStartStatused -= OnLikeStartStatusedEvent;
    }

    IEnumerator UpdateTextCor()
    {
        yield return new WaitForSeconds(DelayTime);
        _isStartBoot = true;
        SetEventAction();
        while(this.enabled)
        {
            yield return 5;
            if (_curText != null)
            {
                // 获取人脸数量，返回-1表示未加载特效道具，返回0表示加载了道具但尚未检测到人脸，返回1表示检测到一个人脸，检测到几张脸返回几
                trackCount = FaceunityWorker.fu_IsTracking();
                if (trackCount > 0)
                {
                    // 尝试张嘴识别
                    if (!_isOpenMouth)
                    {
                        _curText.text = TipText[1];
                        continue;
                    }

                    // E.g. with four random tips, Range(0,4) picks 1 and shows the dimple tip. A
                    // mouth-dimple event sets 1, so the next frame blanks the text; any other code
                    // leaves the tip showing.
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
                            if (_randomValue == _compareValue)
                            {
                                _curText.text = string.Empty;
                            }
                            break;
                    }
                }
                else
                {
                    // _isFirstTryOther is not cleared here, so the random tip is drawn only once
                    // for the component's lifetime.
                    _curText.text = TipText[0];
                }
            }
        }
    }

    private string GetRandomValueStr()
    {
        string value = string.Empty;
        if (RandomTipText.Count > 0)
        {
            _randomValue = UnityEngine.Random.Range(0, RandomTipText.Count);
            value = RandomTipText[_randomValue];
        }

        return value;
    }

    /// <summary>
    /// Blanks the shared tip Text whenever the component or its object is disabled.
    /// </summary>
    private void OnDisable()
    {
        if(_curText != null)
            _curText.text = string.Empty;
    }
}
