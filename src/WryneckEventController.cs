//<summary>该目录下脚本供于校验
//       MyControllerEvent.cs根据FACE Animator中表情的触发阈值制定
//    </ summary>

using UnityEngine;

/// <summary>
/// 歪脖 已校验
/// </summary>
public class WryneckEventController : MonoBehaviour
{
    //Action
    public delegate void TriggerEventHandler(object sender, TriggerEventArgs e);
    /// <summary>
    /// Raised only when the state flips, carrying the value that caused it.
    /// </summary>
    public event TriggerEventHandler TriggerEvent;

    //Listener
    public TriggerStatus CurrentTriggerStatus;
    /// <summary>
    /// Begins as Start, the enum's default, so Close is the first event this can raise.
    /// </summary>
    private TriggerStatus _lastTriggerStatus;

    /// <summary>
    /// Together these give two open bands, above 20 and below 90, or above 180 and below 350, and
    /// two close bands, below 10 or above 350.
    /// </summary>
    public float MinLimit_0 = 10f;
    public float MinLimit_1 = 350f;
    public float Maxlimit_0 = 20f;
    public float Maxlimit_1 = 90f;
    public float Maxlimit_2 = 180f;//暂定


    /// <summary>
    /// Values in neither set, such as 15, 120 or exactly 350, leave the state as it was. For
    /// example, after a Close, 30 opens, and then 5 or 355 closes again.
    /// </summary>
    public void InsertData(float value)
    {
        if ((value > Maxlimit_0 && value < Maxlimit_1) || (value < MinLimit_1 && value > Maxlimit_2))
        {
            CurrentTriggerStatus = TriggerStatus.Start;

            if (_lastTriggerStatus == TriggerStatus.End)
            {
                _lastTriggerStatus = CurrentTriggerStatus;

                AddEventListener(value, TriggerActions.Open);
            }
        }
        else if (value < MinLimit_0 || value > MinLimit_1)
        {
            CurrentTriggerStatus = TriggerStatus.End;

            if (_lastTriggerStatus == TriggerStatus.Start)
            {
                _lastTriggerStatus = CurrentTriggerStatus;

                AddEventListener(value, TriggerActions.Close);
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
