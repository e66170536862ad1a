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

    private MiniCam min;
    
    void OnEnable()
    {
        if (min == null)
        {
            min = FindObjectOfType<MiniCam>();
        }
    }

    void OnDestroy()
    {
        if (min != null)
        {
        }
    }
}
