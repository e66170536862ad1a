//<summary>该目录下脚本供于校验
//       MyControllerEvent.cs根据FACE Animator中表情的触发阈值制定
//    </ summary>

using UnityEngine;

/// <summary>
/// 咂嘴 已校验
/// </summary>
public class LipsPuckerEventController : MonoBehaviour
{
    //Action
    public delegate void TriggerEventHandler(object sender, TriggerEventArgs e);
    /// <summary>
    /// Raised only on a state change: Open when the value rises above Maxlimit, Close when it drops
    /// below MinLimit.
    /// </summary>
    public event TriggerEventHandler TriggerEvent;

    //Listener
    public TriggerStatus CurrentTriggerStatus;
    /// <summary>
    /// Begins as TriggerStatus.Start, the enum's default, so the first event raised is Close, and
    /// Open can only follow after that.
    /// </summary>
    private TriggerStatus _lastTriggerStatus;

    public float MinLimit=0.1f;
    public float Maxlimit=0.5f;
    /// <summary>
    /// Values between MinLimit and Maxlimit change nothing. For example, 0.6, then 0.3, then 0.05
    /// gives Start, no change, then End with a Close event.
    /// </summary>
    public void InsertData(float value)
    {
        if (value>Maxlimit)
        {
            CurrentTriggerStatus=TriggerStatus.Start;

            if (_lastTriggerStatus==TriggerStatus.End)
            {
                _lastTriggerStatus=CurrentTriggerStatus;

                AddEventListener(value,TriggerActions.Open);
            }
        }
        else if (value<MinLimit)
        {
            CurrentTriggerStatus=TriggerStatus.End;

            if (_lastTriggerStatus==TriggerStatus.Start)
            {
                _lastTriggerStatus=CurrentTriggerStatus;

                AddEventListener(value,TriggerActions.Close);
            }
        }
    }

    protected virtual void AddEventListener(float value, TriggerActions action)
    {
        if (TriggerEvent != null)
        {
            TriggerEvent(this, new TriggerEventArgs(value, action));
        }
     
    }
    protected virtual void RemoveEventListener() { }
}
