/*
 * Turns per-frame facial expression coefficients into start and end events for five expressions.
 * Awake caches the five detector components on the same GameObject, plus a face-id behaviour if
 * one is present. Start takes the coefficient set from that behaviour and subscribes to each
 * detector's TriggerEvent. On every Update while tracking is reported, selected coefficients are
 * pushed into the detectors, which raise Open or Close when a value crosses their thresholds. The
 * handlers here re-raise these as the public start and end events, with this GameObject as sender.
 */
using System;
using UnityEngine;
/// <summary>
/// Unity adds these detector components together with this one, so the GetComponent lookups in
/// Awake can find them.
/// </summary>
[RequireComponent(typeof(BrowsEventController))]
[RequireComponent(typeof(LipsPuckerAllEventController))]
[RequireComponent(typeof(MouthDimpleEventController))]
[RequireComponent(typeof(MouthsEventController))]
[RequireComponent(typeof(SneerEventController))]
public class BasicExpressionEventController : MonoBehaviour
{
	//监听人脸信息
	private GetMutilPeopleFaceIdBehaviour _getMutilPeopleFaceIdBehaviour;

	//监听事件组件
	private MouthsEventController _mouthsEventController;
	private BrowsEventController _browsEventController;

	private SneerEventController _sneerEventController;
	private LipsPuckerAllEventController _lipsPuckerAllEventController;
	private MouthDimpleEventController _mouthDimpleEventController;

	//expression表情数据控制器
	public CFaceUnityCoefficientSet _expressionData;

	#region 眉毛事件
	public event EventHandler OnBrowsStartStatused;
	public event EventHandler OnBrowsEndStatused;
	#endregion

	#region 冷笑事件
	public event EventHandler OnSneerStartStatused;
	public event EventHandler OnSneerEndStatused;
	#endregion

	#region 嘟嘴事件
	public event EventHandler OnLipsPuckerSatrtStatused;
	public event EventHandler OnLipsPuckerEndStatused;
	#endregion

	#region 微笑事件
	public event EventHandler OnMouthDimpleStartStatused;
	public event EventHandler OnMouthDimpleEndStatused;
	#endregion

	#region 张嘴事件
	public event EventHandler OnOpenMouthStatused;
	public event EventHandler OnCloseMouthStatused;
	#endregion

	/// <summary>
	/// The lookups run in Awake, so the references exist before any Start, including this
	/// component's own subscription step.
	/// </summary>
	void Awake () 
	{
		GetEventComponent();
	}

	// Use this for initialization
	void Start () 
	{
		//获取expressionData信号值
		if (_getMutilPeopleFaceIdBehaviour != null) 
		{
			// Fetched once here and not refreshed; every later frame reads m_data from the object
			// returned at this point.
			_expressionData = _getMutilPeopleFaceIdBehaviour.GetExpressionData ();
		}

		SetEventTriggerEvent();
	}


	// Update is called once per frame
	void Update ()
	{
		// While fu_IsTracking returns 0, the detectors receive no data and keep their last state,
		// so no end event is raised during that gap.
		if (FaceunityWorker.fu_IsTracking() == 0)
		{
			return;
		}

		SetExPressionInsertData ();
	}
		
	/// <summary>
	/// 获取事件控制器组件
	/// </summary>
	private void GetEventComponent()
	{
		if (_mouthsEventController == null)
		{
			_mouthsEventController = GetComponent<MouthsEventController>();
		}
		if (_sneerEventController == null)
		{
			_sneerEventController = GetComponent<SneerEventController>();
		}
		if (_browsEventController == null) 
		{
			_browsEventController = GetComponent<BrowsEventController> ();
		}
		if (_lipsPuckerAllEventController == null) 
		{
			_lipsPuckerAllEventController = GetComponent<LipsPuckerAllEventController> ();
		}
		if (_mouthDimpleEventController == null) 
		{
			_mouthDimpleEventController = GetComponent<MouthDimpleEventController> ();
		}
		if (_getMutilPeopleFaceIdBehaviour == null) 
		{
			_getMutilPeopleFaceIdBehaviour = GetComponent<GetMutilPeopleFaceIdBehaviour> ();
		}
	}

	/// <summary>
	/// 设置事件触发事件
	/// </summary>
	private void SetEventTriggerEvent()
	{
		// Assumes all five detector references are non-null. Each call attaches the handlers
		// again, so this must run only once.
		_mouthsEventController.TriggerEvent += OnMouthEvent;
		_sneerEventController.TriggerEvent += OnSneerEvent;
		_browsEventController.TriggerEvent += OnBrowsEvent;
		_lipsPuckerAllEventController.TriggerEvent += OnLipsPuckerAllEvent;
		_mouthDimpleEventController.TriggerEvent += OnMouthDimpleEvent;
	}

	/// <summary>
	/// 嘟嘴改变事件
	/// </summary>
	private void OnLipsPuckerAllEvent(object sender, TriggerDoubleEventArgs e)
	{
		// Only Open and Close are forwarded, and any other action is ignored. The four handlers
		// below use the same mapping.
		if (e.Action == TriggerActions.Close) 
		{
			OnLipsPuckerEndStatusedEvent ();
		}
		else if(e.Action == TriggerActions.Open)
		{
			OnLipsPuckerSatrtStatusedEvent ();
		}
	}

	/// <summary>
	/// 张嘴改变事件
	/// </summary>
	private void OnMouthEvent(object sender, TriggerEventArgs e)
	{
		if (e.Action == TriggerActions.Close) 
		{
			OnCloseMouthStatusedEvent ();
		}
		else if(e.Action == TriggerActions.Open)
		{
			OnOpenMouthStatusedEvent ();
		}
	}

	/// <summary>
	/// 冷笑改变事件
	/// </summary>
	private void OnSneerEvent(object sender, TriggerEventArgs e)
	{
		if (e.Action == TriggerActions.Close) 
		{
			OnSneerEndStatusedEvent ();
		}
		else if(e.Action == TriggerActions.Open)
		{
			OnSneerStartStatusedEvent ();
		}
	}

	/// <summary>
	/// 眉毛改变事件
	/// </summary>
	private void OnBrowsEvent(object sender, TriggerDoubleEventArgs e)
	{
		if (e.Action == TriggerActions.Close) 
		{
			OnBrowsEndStatusedEvent ();
		}
		else if(e.Action == TriggerActions.Open)
		{
			OnBrowsStartStatusedEvent ();
		}
	}

	/// <summary>
	/// 微笑改变事件
	/// </summary>
	private void OnMouthDimpleEvent(object sender, TriggerDoubleEventArgs e)
	{
		if (e.Action == TriggerActions.Close) 
		{
			OnMouthDimpleEndStatusedEvent ();
		}
		else if(e.Action == TriggerActions.Open)
		{
			OnMouthDimpleStartStatusedEvent ();
		}
	}

	/// <summary>
	/// 设置expression数据源
	/// </summary>
	private void SetExPressionInsertData()
	{
		if (_expressionData == null) 
		{
			return;
		}

		// m_data is indexed up to 42 below, so it needs at least 43 elements.
		if (_expressionData.m_data == null || _expressionData.m_data.Length == 0) 
		{
			return;
		}

		if (_mouthsEventController)
		{
			// Single-value detectors get one coefficient each; the brows, pucker and dimple
			// detectors each get a pair of adjacent coefficients.
			_mouthsEventController.InsertData(_expressionData.m_data[21]);
		}
		if (_sneerEventController) 
		{
			_sneerEventController.InsertData(_expressionData.m_data[42]);
		}
		if (_browsEventController) 
		{
			_browsEventController.InsertData(_expressionData.m_data[17], _expressionData.m_data[18]);
		}
		if (_lipsPuckerAllEventController) 
		{
			_lipsPuckerAllEventController.InsertData(_expressionData.m_data[38], _expressionData.m_data[39]);
		}
		if (_mouthDimpleEventController) 
		{
			_mouthDimpleEventController.InsertData(_expressionData.m_data[27], _expressionData.m_data[28]);
		}
	}

	#region 回调函数

	// 嘟嘴开始事件
	private void OnLipsPuckerSatrtStatusedEvent()
	{
		// Raising is skipped when nothing is subscribed. The sender is this GameObject rather than
		// the component, and the event args are empty.
		if (OnLipsPuckerSatrtStatused != null) 
		{
			OnLipsPuckerSatrtStatused (this.gameObject, EventArgs.Empty);
		}
	}

	// 嘟嘴结束事件
	private void OnLipsPuckerEndStatusedEvent()
	{
		if (OnLipsPuckerEndStatused != null) 
		{
			OnLipsPuckerEndStatused (this.gameObject, EventArgs.Empty);
		}
	}

	// 张嘴开始事件
	private void OnOpenMouthStatusedEvent()
	{
		if (OnOpenMouthStatused != null) 
		{
			OnOpenMouthStatused (this.gameObject, EventArgs.Empty);
		}
	}

	// 张嘴结束事件
	private void OnCloseMouthStatusedEvent()
	{
		if (OnCloseMouthStatused != null) 
		{
			OnCloseMouthStatused (this.gameObject, EventArgs.Empty);
		}
	}

	// 冷笑开始事件
	private void OnSneerStartStatusedEvent()
	{
		if (OnSneerStartStatused != null) 
		{
			OnSneerStartStatused (this.gameObject, EventArgs.Empty);
		}
	}

	// 冷笑结束事件
	private void OnSneerEndStatusedEvent()
	{
		if (OnSneerEndStatused != null) 
		{
			OnSneerEndStatused (this.gameObject, EventArgs.Empty);
		}
	}

	// 眉毛开始事件
	private void OnBrowsStartStatusedEvent()
	{
		if (OnBrowsStartStatused != null) 
		{
			OnBrowsStartStatused (this.gameObject, EventArgs.Empty);
		}
	}

	// 眉毛结束事件
	private void OnBrowsEndStatusedEvent()
	{
		if (OnBrowsEndStatused != null) 
		{
			OnBrowsEndStatused (this.gameObject, EventArgs.Empty);
		}
	}

	// 微笑开始事件
	private void OnMouthDimpleStartStatusedEvent()
	{
		if (OnMouthDimpleStartStatused != null) 
		{
			OnMouthDimpleStartStatused (this.gameObject, EventArgs.Empty);
		}
	}

	// 微笑结束事件
	private void OnMouthDimpleEndStatusedEvent()
	{
		if (OnMouthDimpleEndStatused != null) 
		{
			OnMouthDimpleEndStatused (this.gameObject, EventArgs.Empty);
		}
	}
	#endregion
}
