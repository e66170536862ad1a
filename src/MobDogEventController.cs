/*
 * Turns face-tracking data into expression events for the avatar this component sits on. Awake
 * caches the GameObject, its starting rotation and the sibling controllers. Start then subscribes
 * to their TriggerEvent, sets the main camera's field of view and fetches the coefficient set.
 * While a face is tracked, Update applies the pose and feeds selected coefficients to the detector
 * controllers; when one reports Open or Close, the matching event below is raised. The
 * Awake-then-Start order matters, because subscription and Update use the references cached
 * earlier.
 */
using System;
using UnityEngine;

/// <summary>
/// These attributes add the five detector controllers and the face-id component along with this
/// one, so the GetComponent calls in Awake can find each of them.
/// </summary>
[RequireComponent(typeof(SneerEventController))]
[RequireComponent(typeof(BrowsEventController))]
[RequireComponent(typeof(MouthsEventController))]
[RequireComponent(typeof(LipsPuckerEventController))]
[RequireComponent(typeof(MouthDimpleEventController))]
[RequireComponent(typeof(GetMutilPeopleFaceIdBehaviour))]
public class MobDogEventController : MonoBehaviour
{
    private float[] _translationData;

    private float[] _rotationData;

    private GameObject _currentAvatar;

    /// <summary>
    /// Captured in Awake and passed unchanged on every pose update.
    /// </summary>
    private Quaternion _currentAvatarRotation;

    /// <summary>
    /// Fetched once in Start; every later read in Update goes through this same reference.
    /// </summary>
    private CFaceUnityCoefficientSet _expressionData;

    private SneerEventController _sneerEventController;

    private BrowsEventController _browsEventController;

    private MouthsEventController _mouthsEventController;

    private LipsPuckerEventController _lipsPuckerEventController;

    private MouthDimpleEventController _mouthDimpleEventController;

    private GetMutilPeopleFaceIdBehaviour _getMutilPeopleFaceIdBehaviour;

    private Camera _mainCam;

    /// <summary>
    /// Scale given to UtilHelper.SetCameraFOV for the main camera in Start.
    /// </summary>
    public float FocalLengthScale = 1.0f;
    
    private void Awake()
    {
        _currentAvatar = gameObject;
        _currentAvatarRotation = _currentAvatar.transform.rotation;
        GetEventComponent();

    }

    private void Start()
    {
        SetEventTriggerEvent();
        SetFOV();
        GetExpressionData();
    }

    private void GetExpressionData()
    {
        if (_getMutilPeopleFaceIdBehaviour != null)
        {
            _expressionData = _getMutilPeopleFaceIdBehaviour.GetExpressionData();
        }
    }

    /// <summary>
    /// Each lookup runs only while its field is still null, so references assigned earlier are
    /// kept.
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
            _browsEventController = GetComponent<BrowsEventController>();
        }

        if (_lipsPuckerEventController == null)
        {
            _lipsPuckerEventController = GetComponent<LipsPuckerEventController>();
        }

        if (_mouthDimpleEventController == null)
        {
            _mouthDimpleEventController = GetComponent<MouthDimpleEventController>();
        }

        if (_getMutilPeopleFaceIdBehaviour == null)
        {
            _getMutilPeopleFaceIdBehaviour = GetComponent<GetMutilPeopleFaceIdBehaviour>();
        }

    }

    /// <summary>
    /// Runs in Start, after Awake has filled the controller fields. Each handler below maps its
    /// controller's Open and Close actions to one pair of events.
    /// </summary>
    private void SetEventTriggerEvent()
    {
        _mouthsEventController.TriggerEvent += OnMouthEvent;
        _sneerEventController.TriggerEvent += OnSneerEvent;
        _browsEventController.TriggerEvent += OnBrowsEvent;
        _lipsPuckerEventController.TriggerEvent += OnLipsPuckerEvent;
        _mouthDimpleEventController.TriggerEvent += OnMouthDimpleEvent;
    }

    private void SetFOV()
    {
        if (_mainCam == null)
        {
            // The camera is found by tag and cached here. Update relies on this reference, and it
            // only runs after Start.
            _mainCam = GameObject.FindGameObjectWithTag(Constants.MainCameraTag).GetComponent<Camera>();
        }

        UtilHelper.SetCameraFOV(_mainCam, FocalLengthScale);


    }

    /// <summary>
    /// Each event is raised with the avatar GameObject, not this component, as sender and with
    /// empty arguments.
    /// </summary>
    public event EventHandler OnIdleStatused;

    public event EventHandler OnOpenMouthStatused;

    public event EventHandler OnCloseMouthStatused;

    public event EventHandler OnLikeStartStatused;

    public event EventHandler OnLikeEndStatused;

    public event EventHandler OnDoubtStartStatused;

    public event EventHandler OnDoubtEndStatused;

    public event EventHandler OnSadStartStatused;

    public event EventHandler OnSadEndStatused;

    public event EventHandler OnMouthDimpleStartStatused;

    public event EventHandler OnMouthDimpleEndStatused;

    private void OnMouthEvent(object sender, TriggerEventArgs e)
    {
        // Mouth Open raises OnOpenMouthStatused and Close raises OnCloseMouthStatused. Any other
        // action is ignored, and the same holds for the handlers below.
        if (e.Action == TriggerActions.Close)
        {
            OnCloseMouthStatusedEvent();
        }
        else if (e.Action == TriggerActions.Open)
        {
            OnOpenMouthStatusedEvent();
        }
        else
        {

        }
    }

    /// <summary>
    /// Sneer Open starts the Doubt state and Close ends it.
    /// </summary>
    private void OnSneerEvent(object sender, TriggerEventArgs e)
    {
        if (e.Action == TriggerActions.Close)
        {
            OnDoubtEndStatusedEvent();
        }
        else if (e.Action == TriggerActions.Open)
        {
            OnDoubtStartStatusedEvent();
        }
        else
        {

        }
    }

    /// <summary>
    /// Only the action is read here: Open starts Like and Close ends it.
    /// </summary>
    private void OnBrowsEvent(object sender, TriggerDoubleEventArgs e)
    {
        if (e.Action == TriggerActions.Close)
        {
            OnLikeEndStatusedEvent();
        }
        else if (e.Action == TriggerActions.Open)
        {
            OnLikeStartStatusedEvent();
        }
        else
        {

        }
    }

    /// <summary>
    /// Lips pucker Open starts Sad and Close ends it.
    /// </summary>
    private void OnLipsPuckerEvent(object sender, TriggerEventArgs e)
    {
        if (e.Action == TriggerActions.Close)
        {
            OnSadEndStatusedEvent();
        }
        else if (e.Action == TriggerActions.Open)
        {
            OnSadStartStatusedEvent();
        }
        else
        {

        }
    }

    /// <summary>
    /// Mouth dimple Open starts MouthDimple and Close ends it.
    /// </summary>
    private void OnMouthDimpleEvent(object sender, TriggerDoubleEventArgs e)
    {
        if (e.Action == TriggerActions.Close)
        {
            OnMouthDimpleEndStatusedEvent();
        }
        else if (e.Action == TriggerActions.Open)
        {
            OnMouthDimpleStartStatusedEvent();
        }
        else
        {

        }
    }
    // Update is called once per frame
    void Update()
    {
        if (_currentAvatar != null)
        {
            // A tracked count of 0 turns the main camera off. The enabled checks write the camera
            // state only when it actually changes.
            if (FaceunityWorker.fu_IsTracking() == 0)
            {
                if (_mainCam.enabled)
                    _mainCam.enabled = false;
            }
            else
            {
                if (!_mainCam.enabled)
                    _mainCam.enabled = true;

                // Pose and expression updates run for any non-zero tracked count.
                SetTranAndRotaData();

                SetExPressionInsertData();
            }
        }
    }

    private void SetTranAndRotaData()
    {
        if (_getMutilPeopleFaceIdBehaviour != null)
        {
            // Passes the avatar, its Awake rotation, the translation and rotation arrays as held
            // in the fields, and a scale of 1.0.
            _getMutilPeopleFaceIdBehaviour.SetTranAndRotaData(_currentAvatar,_currentAvatarRotation,_translationData, _rotationData,1.0f);
        }
        
    }

    /// <summary>
    /// Each controller that is present gets its fixed coefficient index, or pair of indices, from
    /// the shared set. Unity's implicit bool skips missing or destroyed controllers, but the set
    /// itself must be non-null.
    /// </summary>
    private void SetExPressionInsertData()
    {
        if (_mouthsEventController)
        {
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

        if (_lipsPuckerEventController)
        {
            _lipsPuckerEventController.InsertData(_expressionData.m_data[39]);
        }

        if (_mouthDimpleEventController)
        {
            _mouthDimpleEventController.InsertData(_expressionData.m_data[27], _expressionData.m_data[28]);
        }
    }

    void OnDisable()
    {
        _rotationData = null;
        _translationData = null;
    }

    /// <summary>
    /// Each private raiser checks for subscribers before invoking, so raising an event with none
    /// attached does nothing.
    /// </summary>
    private void OnIdleStatusedEvent()
    {
        if (OnIdleStatused != null)
        {
            OnIdleStatused(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnOpenMouthStatusedEvent()
    {
        if (OnOpenMouthStatused != null)
        {
            OnOpenMouthStatused(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnCloseMouthStatusedEvent()
    {
        if (OnCloseMouthStatused != null)
        {
            OnCloseMouthStatused(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnLikeStartStatusedEvent()
    {
        if (OnLikeStartStatused != null)
        {
            OnLikeStartStatused(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnLikeEndStatusedEvent()
    {
        if (OnLikeEndStatused != null)
        {
            OnLikeEndStatused(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnDoubtStartStatusedEvent()
    {
        if (OnDoubtStartStatused != null)
        {
            OnDoubtStartStatused(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnDoubtEndStatusedEvent()
    {
        if (OnDoubtEndStatused != null)
        {
            OnDoubtEndStatused(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnSadStartStatusedEvent()
    {
        if (OnSadStartStatused != null)
        {
            OnSadStartStatused(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnSadEndStatusedEvent()
    {
        if (OnSadEndStatused != null)
        {
            OnSadEndStatused(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnMouthDimpleStartStatusedEvent()
    {
        if (OnMouthDimpleStartStatused != null)
        {
            OnMouthDimpleStartStatused(this.gameObject, EventArgs.Empty);
        }
    }

    private void OnMouthDimpleEndStatusedEvent()
    {
        if (OnMouthDimpleEndStatused != null)
        {
            OnMouthDimpleEndStatused(this.gameObject, EventArgs.Empty);
        }
    }

}
