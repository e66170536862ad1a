/*
 * Pushes camera, recording, filter and tracking state from Unity to the Android side. Each method
 * fetches the current activity through the UnityPlayer class's static currentActivity field and
 * calls a Java method on it by name with the given arguments. Nothing is cached between calls, so
 * every call looks up the class and the activity again.
 */
using UnityEngine;

/// <summary>
/// Dll import helper.
/// </summary>
public static class DllImportHelper
{
    public static void ReturnPhotoPath(string path)
    {
        // The using blocks release the Java class and activity references at the end of each call.
        // Call resolves the method at run time, so the name and argument types must match a method
        // on the activity.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("NativeReturnPhotoPath", path);
            }
        }
    }

    public static void ReturnVideoPath(string path, string state)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("NativeReturnVideoPath", path, state);
            }
        }
    }

    public static void ChangeFlashOnStatus(string flashOnFlag)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("NativeChangeFlashOnStatus", flashOnFlag);
            }
        }
    }

    public static void ChangeSwitchCameraStatus(string cameraType)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("NativeChangeSwitchCameraStatus", cameraType);
            }
        }
    }

    public static void CameraLoadingStatus()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // No arguments are passed, so the activity method must take none.
                jo.Call("NativeCameraLoadingStatus");
            }
        }
    }

    public static void FilterEffectLoadingStatus(string flag, string path)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("NativeFilterEffectLoadingStatus", flag, path);
            }
        }
    }

    public static void GetFuTrackingStatus(int flag)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The value goes over as a Java int, while the other methods pass strings.
                jo.Call("NativeGetFuTrackingStatus", flag);
            }
        }
    }
}
