/*
 * On Awake, turns off full-screen mode for two device model substrings; on any other device it
 * sets half the display's resolution in windowed mode, e.g. 1080x1920 becomes 540x960, however
 * often it runs.
 */
using UnityEngine;
using System;

public class SetFullScreen : MonoBehaviour {

    void Awake()
    {
        SetScreenResolution();
    }

    public void SetScreenResolution()
    {
        if (SystemInfo.deviceModel.Contains("ONEPLUS") || SystemInfo.deviceModel.Contains("LENOVO"))
        {
            Screen.fullScreen = false;
        }
        else
        {
            Screen.SetResolution(Screen.currentResolution.width / 2, Screen.currentResolution.height / 2, false);
        }
    }
}
