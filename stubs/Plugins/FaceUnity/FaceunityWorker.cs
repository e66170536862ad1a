// Stand-in for FaceUnity's native face tracker (a device, not rebuilt). The host sets what the
// tracker sees: the face count, the faces' identifiers and each face's data, written in place so
// that sets the scripts cached see the new values. The native calls keep their state where a host
// or test can read it: the items made from packages, their parameters, the active item list, the
// running mode, the focal length scale and the camera changes.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>One block of coefficients the tracker fills in.</summary>
public class CFaceUnityCoefficientSet
{
    public float[] m_data;

    public CFaceUnityCoefficientSet(int size)
    {
        m_data = new float[size];
    }
}

/// <summary>What the tracker reports for one face.</summary>
public class CFaceUnityFaceInfo
{
    public CFaceUnityCoefficientSet MTranslation = new CFaceUnityCoefficientSet(3);
    public CFaceUnityCoefficientSet MRotation = new CFaceUnityCoefficientSet(4);
    public CFaceUnityCoefficientSet MRotation_mode = new CFaceUnityCoefficientSet(1);
    public CFaceUnityCoefficientSet MExpression = new CFaceUnityCoefficientSet(46);
    public CFaceUnityCoefficientSet MPupil_pos = new CFaceUnityCoefficientSet(2);
}

public class FaceunityWorker : MonoBehaviour
{
    public static FaceunityWorker instance;

    public int m_plugin_inited;
    public int m_need_blendshape_update_0;
    public int m_need_blendshape_update_1;
    /// <summary>The most faces the tracker follows at once.</summary>
    public int TotalTrackPeople = 1;
    public float FocalLengthScale = 1f;
    public CFaceUnityFaceInfo m_MutiPeopleFaceInfo_0 = new CFaceUnityFaceInfo();
    public CFaceUnityFaceInfo m_MutiPeopleFaceInfo_1 = new CFaceUnityFaceInfo();

    /// <summary>Set by the host: the faces in front of the camera and their identifiers.</summary>
    public int FacesInView;
    public int[] FaceIdentifiers = { 1, 2 };

    // The native side's state.
    public static readonly Dictionary<int, byte[]> Items = new Dictionary<int, byte[]>();
    public static readonly Dictionary<int, Dictionary<string, object>> ItemParams = new Dictionary<int, Dictionary<string, object>>();
    public static int[] ActiveItems = new int[0];
    public static int RuningMode;
    public static float FocalLengthScaleSet;
    public static int CameraChanges;
    private static int _lastItem;

    static FaceunityWorker()
    {
        Player.Cleared += () =>
        {
            instance = null;
            Items.Clear();
            ItemParams.Clear();
            ActiveItems = new int[0];
            RuningMode = 0;
            FocalLengthScaleSet = 0;
            CameraChanges = 0;
            _lastItem = 0;
        };
    }

    void Awake()
    {
        instance = this;
        m_plugin_inited = 1;
        m_MutiPeopleFaceInfo_0.MRotation.m_data[3] = 1f;
        m_MutiPeopleFaceInfo_1.MRotation.m_data[3] = 1f;
    }

    void Update()
    {
        int tracked = fu_IsTracking();
        if (tracked > 0) m_need_blendshape_update_0 = 1;
        if (tracked > 1) m_need_blendshape_update_1 = 1;
    }

    /// <summary>The number of faces tracked: those in view, at most TotalTrackPeople.</summary>
    public static int fu_IsTracking()
    {
        return instance == null ? 0 : Math.Min(instance.FacesInView, instance.TotalTrackPeople);
    }

    public static int fu_GetFaceIdentifier(int index)
    {
        return index < fu_IsTracking() ? instance.FaceIdentifiers[index] : 0;
    }

    public static int isTrackerDataNew()
    {
        return fu_IsTracking() > 0 ? 1 : 0;
    }

    public static int fu_CreateItemFromPackage(IntPtr data, int size)
    {
        var bytes = new byte[size];
        Marshal.Copy(data, bytes, 0, size);
        _lastItem++;
        Items[_lastItem] = bytes;
        ItemParams[_lastItem] = new Dictionary<string, object>();
        return _lastItem;
    }

    public static int fu_getItemIdxFromPackage()
    {
        return _lastItem;
    }

    public static int fu_setItemIds(IntPtr items, int count, IntPtr masks)
    {
        var ids = new int[count];
        if (count > 0) Marshal.Copy(items, ids, 0, count);
        ActiveItems = ids;
        return count;
    }

    public static int fu_ItemSetParamd(int item, string name, double value)
    {
        return SetParam(item, name, value);
    }

    public static int fu_ItemSetParams(int item, string name, string value)
    {
        return SetParam(item, name, value);
    }

    private static int SetParam(int item, string name, object value)
    {
        if (!ItemParams.TryGetValue(item, out var parameters)) return 0;
        parameters[name] = value;
        return 1;
    }

    public static void fu_SetRuningMode(int mode)
    {
        RuningMode = mode;
    }

    public static void fu_SetFocalLengthScale(float scale)
    {
        FocalLengthScaleSet = scale;
    }

    public static void fu_OnCameraChange()
    {
        CameraChanges++;
    }
}
