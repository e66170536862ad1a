/*
 * On Awake, turns off full-screen mode for two device model substrings; on any other device it
 * halves the resolution in windowed mode, e.g. 1080x1920 becomes 540x960.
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
            Screen.SetResolution(Screen.width / 2, Screen.height / 2, false);
        }
    }
}
