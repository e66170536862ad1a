/*
 * Holds fields for a bundle name and an item list. On each enable it looks up the scene's MiniCam
 * once and keeps the first one found for later enables.
 */
using NatCamU.Examples;
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class LoadFaceUnityBundleHaviour : MonoBehaviour
{
    private int item_cnt = 1;

    private int[] item_lst;
    private GCHandle item_handle;
    private IntPtr p_item_lst;

    public string BundleName = "TasteTheDog.bundle";

    private MiniCam _miniCam;
    
    void OnEnable()
    {
        if (_miniCam == null)
        {
            _miniCam = FindObjectOfType<MiniCam>();
        }
    }

    void OnDestroy()
    {
        if (_miniCam != null)
        {
        }
    }
}
