//<summary>该目录下脚本供于Demo制作程序进行判断，不负责定义
//         MyController.cs定义哪个动画判断Trigger事件定义到此
//    </ summary>

using System;
using Debug = UnityEngine.Debug;

/// <功能>
/// 事件分发
/// </功能>
public enum TriggerActions
{
    Open,
    Close
}

/// <summary>
/// Start is the first member and therefore the default value, which each controller's
/// _lastTriggerStatus holds before any event.
/// </summary>
public enum TriggerStatus
{
    Start,
    End
}

/// <summary>
/// Carries four readings plus the action, for the controllers that test two pairs of values at
/// once.
/// </summary>
public class TriggerMutilEventArgs : EventArgs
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
