/*
 * Swaps a pair of prop sets on a single-finger tap. Each tap hides the current entry in both
 * lists, and a frame later shows the next entry at the position the hidden one had, going back to
 * index 0 after the last. Update polls touch every frame, CanTouch picks the advance or wrap
 * coroutine, and _isSwitching blocks new taps until that coroutine ends. OnFirstSwitchSunGlassed
 * fires once, on the first accepted tap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DoubleSunGlassesSwitchBehaviour : MonoBehaviour {
    public event EventHandler OnFirstSwitchSunGlassed;
    /// <summary>
    /// Both lists are indexed by the same Count, so SunGlassesObj_1 needs at least as many entries
    /// as SunGlassesObj_0, whose length alone decides when to wrap.
    /// </summary>
    public List<GameObject> SunGlassesObj_0 = new List<GameObject>();
    public List<GameObject> SunGlassesObj_1 = new List<GameObject>();
    public int Count;
    /// <summary>
    /// True while a switch coroutine runs, so taps during a switch are ignored.
    /// </summary>
    private bool _isSwitching;
    private Vector3 _curPos_0;
    private Vector3 _curPos_1;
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
            // Example with three entries: a tap at Count 1 makes 2, which is below 3, so entry 1
            // hides and entry 2 shows. A tap at Count 2 makes 3, and the wrap coroutine shows
            // entry 0 instead.
            Count += 1;
            if (Count < SunGlassesObj_0.Count) {
                StartCoroutine("WaitForSecondCor");
            }
            else {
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
        // Yielding a plain int in a Unity coroutine resumes on the next frame, so each of these
        // yields waits a single frame.
        yield return 10;
        _curPos_0 = SunGlassesObj_0[Count - 1].transform.position;
        SunGlassesObj_0[Count - 1].SetActive(false);
        _curPos_1 = SunGlassesObj_1[Count - 1].transform.position;
        SunGlassesObj_1[Count - 1].SetActive(false);
        yield return 15 * 4;
        SunGlassesObj_0[Count].transform.position = _curPos_0;
        SunGlassesObj_0[Count].SetActive(true);
        SunGlassesObj_1[Count].transform.position = _curPos_1;
        SunGlassesObj_1[Count].SetActive(true);
        yield return 15 * 4;
        _isSwitching = false;
        StopCoroutine("WaitForSecondCor");
    }

    IEnumerator WaitForSecondZeroCor() {
        yield return 10;
        _curPos_0 = SunGlassesObj_0[Count - 1].transform.position;
        SunGlassesObj_0[Count - 1].SetActive(false);
        _curPos_1 = SunGlassesObj_1[Count - 1].transform.position;
        SunGlassesObj_1[Count - 1].SetActive(false);
        yield return 15 * 4;
        Count = 0;
        SunGlassesObj_0[Count].transform.position = _curPos_0;
        SunGlassesObj_0[Count].SetActive(true);
        SunGlassesObj_1[Count].transform.position = _curPos_1;
        SunGlassesObj_1[Count].SetActive(true);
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
