using System;
using UnityEngine;

/// <summary>
/// 单滤镜.
/// </summary>
public class TriggerEventArgs
{
    public float Value;
    public TriggerActions Action;

    public TriggerEventArgs(float value, TriggerActions action)
    {
        Value = value;
        Action = action;
    }
}

/// <summary>
/// 两个滤镜.
/// </summary>
public class TriggerDoubleEventArgs
{
    public float Arg1;
    public float Arg2;
    public TriggerActions Action;

    public TriggerDoubleEventArgs(float arg1, float arg2, TriggerActions action)
    {
        Arg1 = arg1;
        Arg2 = arg2;
        Action = action;
    }
}

/// <summary>
/// 多个滤镜(口红特定).
/// </summary>
public class TriggerMutilEventArgs
{
    public float Arg1;
    public float Arg2;
    public float Arg3;
    public float Arg4;
    public TriggerActions Action;

    public TriggerMutilEventArgs(float arg1, float arg2, float arg3, float arg4, TriggerActions action)
    {
        Arg1 = arg1;
        Arg2 = arg2;
        Arg3 = arg3;
        Arg4 = arg4;
        Action = action;
    }
}
