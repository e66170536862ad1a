/*
 * Turns a pair of brow coefficients into Open and Close events with hysteresis. Each InsertData
 * call compares both values against two thresholds, and TriggerEvent is raised only when the
 * status changes.
 */
using UnityEngine;

/// <summary>
/// 监控眉毛事件脚本
/// </summary>
public class BrowsEventController : MonoBehaviour
{
	public TriggerStatus CurrentTriggerStatus;
	private TriggerStatus _lastTriggerStatus;

	//操作事件数据阀值的最小值
	public float MinLimit = 0.1f;
	//操作事件数据阀值的最大值
	public float Maxlimit = 0.5f;
	//插入数据
	public void InsertData(float value1,float value2)
	{
		// Either value above Maxlimit counts as raised. For example, (0.6, 0.05) takes this branch
		// because it is tested before the low check. Values between MinLimit and Maxlimit leave
		// the status unchanged.
		if (value1 > Maxlimit || value2 > Maxlimit)
		{
			this.CurrentTriggerStatus = TriggerStatus.Start;
			// Open fires once per transition: only a change from End to Start raises it, and Close
			// needs the reverse change.
			if (this._lastTriggerStatus == TriggerStatus.End)
			{
				this._lastTriggerStatus = this.CurrentTriggerStatus;
				this.AddEventListener(value1, value2, TriggerActions.Open);
			}
		}
		else if (value1 < MinLimit || value2 < MinLimit)
		{
			this.CurrentTriggerStatus = TriggerStatus.End;
			if (this._lastTriggerStatus == TriggerStatus.Start)
			{
				this._lastTriggerStatus = this.CurrentTriggerStatus;
				this.AddEventListener(value1, value2, TriggerActions.Close);
			}
		}
	}

	public event TriggerEventHandler TriggerEvent;
	protected virtual void AddEventListener(float arg1, float arg2, TriggerActions action)
	{
		if (this.TriggerEvent != null)
		{
			this.TriggerEvent(this, new TriggerDoubleEventArgs(arg1, arg2, action));
		}
	}
	protected virtual void RemoveEventListener()
	{
	}

	/// <summary>
	/// 定义监控眉毛状态代理
	/// </summary>
	/// <param name="sender">发送人</param>
	/// <param name="e">发送内容</param>
	public delegate void TriggerEventHandler(object sender, TriggerDoubleEventArgs e);
}
