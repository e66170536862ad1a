/*
 * Thin wrappers over Unity's Debug logging that drop every message unless the static EnableLog
 * switch is on. Each single-argument overload forwards with a null context, and the two-argument
 * overload makes the check.
 */
using UnityEngine;
using System;

public class Debuger
{
    //debug开关
    public static bool EnableLog = false;

    public static void Log(object message)
    {
        Log(message, null);
    }

    /// <summary>  
    /// DEBUG信息  
    /// </summary>  
    /// <param name="message"></param>  
    public static void Log(object message, UnityEngine.Object context)
    {
        // Because the check happens here, a switch left off also keeps these messages out of
        // Application.logMessageReceived, so a handler such as LogOutputHandler never receives
        // them.
        if (EnableLog)
        {
            UnityEngine.Debug.Log(message, context);
        }
    }

    public static void LogError(object message)
    {
        LogError(message, null);
    }

    /// <summary>  
    /// ERROR信息  
    /// </summary>  
    /// <param name="message"></param>  
    public static void LogError(object message, UnityEngine.Object context)
    {
        if (EnableLog)
        {
            UnityEngine.Debug.LogError(message, context);
        }
    }

    public static void LogWarning(object message)
    {
        LogWarning(message, null);
    }

    /// <summary>  
    /// WARNING信息  
    /// </summary>  
    /// <param name="message"></param>  
    public static void LogWarning(object message, UnityEngine.Object context)
    {
        if (EnableLog)
        {
            UnityEngine.Debug.LogWarning(message, context);
        }
    }
}
