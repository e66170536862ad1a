using System;
using System.Collections.Generic;
using UnityEngine;
using NatCamU.Examples;
using NatCamU.Core;

/// <summary>
/// Util helper.
/// </summary>
public class UtilHelper
{
	/// <summary>
	/// The asset bundle set.
	/// </summary>
	public static Dictionary<string, UnityEngine.Object> DicAssetBundleSet = new Dictionary<string, UnityEngine.Object>();

	/// <summary>
	/// The assetbundle version.
	/// </summary>
	public static int AssetbundleVersion = 1;

	/// <summary>
	/// Gets the current asset object.
	/// </summary>
	public static UnityEngine.Object GetCurrentAssetObj(string currentAssetName)
	{
		UnityEngine.Object currentObj = null;
		if (DicAssetBundleSet.Count > 0)
		{
			foreach (var obj in DicAssetBundleSet.Values)
			{
				if (obj.name == currentAssetName)
				{
					currentObj = obj;
					break;
				}
			}
		}

		return currentObj;
	}

	/// <summary>
	/// Determines whether this instance is stop nat camera play.
	/// </summary>
	public static bool IsStopNatCameraPlay()
	{
		bool isStop = false;
		if (SystemInfo.deviceModel.Contains("HUAWEI FRD-AL00")
			|| SystemInfo.deviceModel.Contains("HUAWEI Mate"))
		{
			if (SystemInfo.operatingSystem.Contains("7."))
			{
				isStop = true;
			}
		}

		return isStop;
	}

	/// <summary>
	/// Determines whether this instance is select preview resolution.
	/// </summary>
	public static bool IsSelectPreviewResolution()
	{
		bool isSelectPreviewResolution = false;
		if (SystemInfo.deviceModel.Contains("HUAWEI HUAWEI P8max"))
		{
			isSelectPreviewResolution = true;
		}

		return isSelectPreviewResolution;
	}

    /// <summary>
    /// The is switch camera flag.
    /// </summary>
    public static bool IsSwitchCameraFlag = false;
	/// <summary>
	/// The is switch camera flag invert.
	/// </summary>
	public static bool IsSwitchCameraFlagInvert = false;

	/// <summary>
	/// Sets the camera F.
	/// </summary>
	public static void SetCameraFOV(Camera camera, float focalLengthScale = 1.0f)
	{
		FaceunityWorker.instance.FocalLengthScale = focalLengthScale;
		FaceunityWorker.fu_SetFocalLengthScale(focalLengthScale);
        float horizontalFov = Mathf.Atan(0.4528302f / FaceunityWorker.instance.FocalLengthScale) * Mathf.Rad2Deg * 2;
        //HorizontalFOV 转 VerticalFOV
        double horizontalFovRad = horizontalFov * Mathf.Deg2Rad;
        double verticalFovRad = 2 * System.Math.Atan(System.Math.Tan(horizontalFovRad / 2) / camera.aspect);
        double verticalFov = Mathf.Rad2Deg * verticalFovRad;
        camera.fieldOfView = (float)verticalFov;
        Debug.LogFormat("maincam.fov:{0}", verticalFov);
	}

	/// <summary>
	/// Gets the screen orientation.
	/// </summary>
	public static ScreenOrientation GetScreenOrientation(GetMutilPeopleFaceIdBehaviour getMutil)
	{
		ScreenOrientation currentScreenOrientation = ScreenOrientation.VerticalScreen;
		if (getMutil)
		{
			switch (getMutil.GetModeIDData())
			{
				case (float)FacingMode.Front:   //前置.
					currentScreenOrientation = ScreenOrientation.VerticalScreen;
					break;
				case (float)FacingMode.FrontInvert: //前置横屏
					currentScreenOrientation = ScreenOrientation.CrossScreen;
					break;
				case (float)FacingMode.Rear:   //后置.
					currentScreenOrientation = ScreenOrientation.VerticalScreen;
					break;
				case (float)FacingMode.RearInvert:  //后置横屏.
					currentScreenOrientation = ScreenOrientation.CrossScreen;
					break;
			}
		}

		return currentScreenOrientation;
	}
}
