/*
 * Cycles one list of props on a single-finger tap. The current entry hides, and a frame later the
 * next one appears where the hidden one was, going back to the first after the last. Taps are
 * ignored while a switch runs, and OnFirstSwitchSunGlassed is raised only on the first accepted
 * tap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SunGlassesSwitchBehaviour : MonoBehaviour {
    public event EventHandler OnFirstSwitchSunGlassed;
    public List<GameObject> SunGlassesObj = new List<GameObject>();
    /// <summary>
    /// Index of the entry now shown, which the coroutines expect to be the visible one when a tap
    /// arrives.
    /// </summary>
    public int Count;
    private bool _isSwitching;
    private Vector3 _curPos;
    private bool _isFirstSwitch;

    void Update() {
        CanTouch();
    }

    void CanTouch() {
        if (SingleTouch() && !_isSwitching) {
            _isSwitching = true;
            if (!_isFirstSwitch) {
                _isFirstSwitch = true;
                OnFirstSwitchSunGlassedEvent();
            }
            // With four entries and Count 3, the tap makes 4, which is not below 4, so
            // WaitForSecondZeroCor hides entry 3 and shows entry 0.
            Count += 1;
            if (Count < SunGlassesObj.Count) {
                StartCoroutine("WaitForSecondCor");
            } else {
                StartCoroutine("WaitForSecondZeroCor");
            }
        }
    }

    bool SingleTouch() {
        bool result = false;
        if (Input.touchCount == 1) {
            if (Input.GetTouch(0).phase == TouchPhase.Began) {
                result = true;
            }
        }
        return result;
    }

    IEnumerator WaitForSecondCor() {
        yield return 10;
        _curPos = SunGlassesObj[Count - 1].transform.position;
        SunGlassesObj[Count - 1].SetActive(false);
        yield return 15 * 4;
        // Reusing the saved position places the new prop where the old one stood, instead of at
        // its own last position.
        SunGlassesObj[Count].transform.position = _curPos;
        SunGlassesObj[Count].SetActive(true);
        yield return 15 * 4;
        _isSwitching = false;
        StopCoroutine("WaitForSecondCor");
    }

    IEnumerator WaitForSecondZeroCor() {
        yield return 10;
        _curPos = SunGlassesObj[Count - 1].transform.position;
        SunGlassesObj[Count - 1].SetActive(false);
        yield return 15 * 4;
        // Count is reset before indexing, so entry 0 is the one shown.
        Count = 0;
        SunGlassesObj[Count].transform.position = _curPos;
        SunGlassesObj[Count].SetActive(true);
        yield return 15 * 4;
        _isSwitching = false;
        StopCoroutine("WaitForSecondZeroCor");
    }

    /// <summary>
    /// Raises the on first switch sun glassed event.
    /// </summary>
    private void OnFirstSwitchSunGlassedEvent() {
        if (OnFirstSwitchSunGlassed != null) {
            OnFirstSwitchSunGlassed(gameObject, EventArgs.Empty);
        }
    }
}
