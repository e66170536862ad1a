//<summary>该目录下脚本供于校验
//       MyControllerEvent.cs根据FACE Animator中表情的触发阈值制定
//    </ summary>

using UnityEngine;

/// <summary>
/// 酒窝皱眉 已校验
/// </summary>
public class MouthDimpleAndBrowsEventController : MonoBehaviour
{
    //Action
    public delegate void TriggerEventHandler(object sender, TriggerMutilEventArgs e);
    /// <summary>
    /// Passes all four inputs in TriggerMutilEventArgs whenever the state flips.
    /// </summary>
    public event TriggerEventHandler TriggerEvent;

    //Listener
    public TriggerStatus CurrentTriggerStatus;
    /// <summary>
    /// Begins as Start, the enum's default, so Close is the first event that can be raised.
    /// </summary>
    private TriggerStatus _lastTriggerStatus;

    public float MinLimit = 0.1f;
    public float Maxlimit = 0.5f;

    /// <summary>
    /// Opening needs one value above Maxlimit in each pair; closing needs both values of either
    /// pair below MinLimit. For example, (0.7, 0.1, 0.2, 0.6) opens, (0.3, 0.3, 0.05, 0.02) closes
    /// and (0.7, 0.3, 0.2, 0.2) changes nothing.
    /// </summary>
    public void InsertData(float value1, float value2, float value3, float value4)
    {
        if ((value1 > Maxlimit || value2 > Maxlimit) && (value3 > Maxlimit || value4 > Maxlimit))
        {
            CurrentTriggerStatus = TriggerStatus.Start;
            if (_lastTriggerStatus == TriggerStatus.End)
            {
                _lastTriggerStatus = CurrentTriggerStatus;
                AddEventListener(value1, value2, value3, value4, TriggerActions.Open);
            }
        }
        else if ((value1 < MinLimit && value2 < MinLimit) || (value3 < MinLimit && value4 < MinLimit))
        {
            CurrentTriggerStatus = TriggerStatus.End;
            if (_lastTriggerStatus == TriggerStatus.Start)
            {
                _lastTriggerStatus = CurrentTriggerStatus;
                AddEventListener(value1, value2, value3, value4, TriggerActions.Close);
            }
        }
    }

    protected virtual void AddEventListener(float arg1, float arg2, float arg3, float arg4, TriggerActions action)
    {
        if (TriggerEvent != null)
        {
            TriggerEvent(this, new TriggerMutilEventArgs(arg1, arg2, arg3, arg4, action));
        }      
    }
    protected virtual void RemoveEventListener() { }
}
