/*
 * Plain holders that pair one or two float values with a TriggerActions value. They do not derive
 * from EventArgs, and their public fields are set by the constructors.
 */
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
