/*
 * Turns the tracked face's expression coefficients and head roll into named start and end events.
 * While a face is tracked, each frame feeds chosen entries of the expression set to the event
 * controllers required on the same object. Their TriggerEvent handlers then raise this component's
 * events, with the object as sender. Awake gathers the controllers, and Start subscribes, sets the
 * main camera's field of view and fetches the expression set once; Update reads that cached set,
 * so it sees new values only if the set is refilled in place. While no face is tracked, the main
 * camera is switched off and nothing is fed.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SneerEventController))]
[RequireComponent(typeof(BrowsEventController))]
[RequireComponent(typeof(MouthsEventController))]
[RequireComponent(typeof(LipsPuckerEventController))]
[RequireComponent(typeof(MouthDimpleEventController))]
[RequireComponent(typeof(MouthDimpleAndBrowsEventController))]
[RequireComponent(typeof(LipsPuckerAndBrowsEventController))]
[RequireComponent(typeof(WryneckEventController))]
[RequireComponent(typeof(GetMutilPeopleFaceIdBehaviour))]
public class CatEarEventController : MonoBehaviour
{
    private float[] _translationData;

    private float[] _rotationData;

    private GameObject _currentAvatar;

    /// <summary>
    /// The rotation at Awake is handed to SetTranAndRotaData each frame as the avatar's base
    /// rotation.
    /// </summary>
    private Quaternion _currentAvatarRotation;

    /// <summary>
    /// Fetched once in Start and read every frame in Update.
    /// </summary>
    private CFaceUnityCoefficientSet _expressionData;

    private SneerEventController _sneerEventController;

    private BrowsEventController _browsEventController;

    private MouthsEventController _mouthsEventController;

    private LipsPuckerEventController _lipsPuckerEventController;

    private MouthDimpleEventController _mouthDimpleEventController;

    private MouthDimpleAndBrowsEventController _mouthDimpleAndBrowsEventController;

    private LipsPuckerAndBrowsEventController _lipsPuckerAndBrowsEventController;

    private WryneckEventController _wryneckEventController;

    private GetMutilPeopleFaceIdBehaviour _getMutilPeopleFaceIdBehaviour;

    private Camera _mainCam;

    /// <summary>
    /// Used only by SetFOV, which runs once in Start, so later changes have no effect here.
    /// </summary>
    public float FocalLengthScale = 1.0f;

    /// <summary>
    /// Each event is raised with this GameObject as sender and EventArgs.Empty.
    /// </summary>
    public event EventHandler OnOpenMouthStatused;

    public event EventHandler OnLikeStartStatused;

    public event EventHandler OnLikeEndStatused;

    public event EventHandler OnDoubtStartStatused;

    public event EventHandler OnSadStartStatused;

    public event EventHandler OnSadEndStatused;

    public event EventHandler OnHappyStartStatused;

    public event EventHandler OnHappyEndStatused;

    public event EventHandler OnHappyLikeStartStatused;

    public event EventHandler OnHappyLikeEndStatused;

    public event EventHandler OnSadLikeStatused;

    public event EventHandler OnSadLikeEndStatused;

    public event EventHandler OnAngryStartStatused;

    /// <summary>
    /// RequireComponent guarantees each controller is on this object, and fetching them in Awake
    /// makes them ready before Start subscribes.
    /// </summary>
    private void Awake()
    {
        _currentAvatar = gameObject;
        _currentAvatarRotation = _currentAvatar.transform.rotation;
        _mouthsEventController = GetComponent<MouthsEventController>();
        _sneerEventController = GetComponent<SneerEventController>();
        _browsEventController = GetComponent<BrowsEventController>();
        _lipsPuckerEventController = GetComponent<LipsPuckerEventController>();
        _mouthDimpleEventController = GetComponent<MouthDimpleEventController>();
        _mouthDimpleAndBrowsEventController = GetComponent<MouthDimpleAndBrowsEventController>();
        _lipsPuckerAndBrowsEventController = GetComponent<LipsPuckerAndBrowsEventController>();
        _wryneckEventController = GetComponent<WryneckEventController>();
        _getMutilPeopleFaceIdBehaviour = GetComponent<GetMutilPeopleFaceIdBehaviour>();
    }

    private void Start()
    {
        SetEventTriggerEvent();
        SetFOV();
        _expressionData = _getMutilPeopleFaceIdBehaviour.GetExpressionData();
    }

    /// <summary>
    /// The mouth, sneer and wryneck controllers raise an event only on Open; the others raise the
    /// start event on Open and the end event on any other action.
    /// </summary>
    private void SetEventTriggerEvent()
    {
        _mouthsEventController.TriggerEvent += (s, e) => { if (e.Action == TriggerActions.Open) Raise(OnOpenMouthStatused); };
        _sneerEventController.TriggerEvent += (s, e) => { if (e.Action == TriggerActions.Open) Raise(OnDoubtStartStatused); };
        _browsEventController.TriggerEvent += (s, e) => Raise(e.Action == TriggerActions.Open ? OnLikeStartStatused : OnLikeEndStatused);
        _lipsPuckerEventController.TriggerEvent += (s, e) => Raise(e.Action == TriggerActions.Open ? OnSadStartStatused : OnSadEndStatused);
        _mouthDimpleEventController.TriggerEvent += (s, e) => Raise(e.Action == TriggerActions.Open ? OnHappyStartStatused : OnHappyEndStatused);
        _mouthDimpleAndBrowsEventController.TriggerEvent += (s, e) => Raise(e.Action == TriggerActions.Open ? OnHappyLikeStartStatused : OnHappyLikeEndStatused);
        _lipsPuckerAndBrowsEventController.TriggerEvent += (s, e) => Raise(e.Action == TriggerActions.Open ? OnSadLikeStatused : OnSadLikeEndStatused);
        _wryneckEventController.TriggerEvent += (s, e) => { if (e.Action == TriggerActions.Open) Raise(OnAngryStartStatused); };
    }

    private void SetFOV()
    {
        if (_mainCam == null)
        {
            // The camera is looked up by tag once; if no object carries the tag, this lookup fails
            // and Start stops here.
            _mainCam = GameObject.FindGameObjectWithTag(Constants.MainCameraTag).GetComponent<Camera>();
        }

        UtilHelper.SetCameraFOV(_mainCam, FocalLengthScale);
    }

    void Update()
    {
        if (FaceunityWorker.fu_IsTracking() == 0)
        {
            // The enabled flag is written only when it differs from the wanted value.
            if (_mainCam.enabled)
                _mainCam.enabled = false;
        }
        else
        {
            if (!_mainCam.enabled)
                _mainCam.enabled = true;

            // The pose is applied before the expressions are fed.
            _getMutilPeopleFaceIdBehaviour.SetTranAndRotaData(_currentAvatar, _currentAvatarRotation, _translationData, _rotationData, 1.0f);

            SetExPressionInsertData();
        }
    }

    private void SetExPressionInsertData()
    {
        // Some entries feed several controllers: 17 and 18 go to brows and to both brows
        // combinations, 39 to pucker and to pucker-and-brows, and 27 and 28 to dimple and to
        // dimple-and-brows.
        float[] data = _expressionData.m_data;
        _mouthsEventController.InsertData(data[21]);
        _sneerEventController.InsertData(data[42]);
        _browsEventController.InsertData(data[17], data[18]);
        _lipsPuckerEventController.InsertData(data[39]);
        _mouthDimpleEventController.InsertData(data[27], data[28]);
        _mouthDimpleAndBrowsEventController.InsertData(data[27], data[28], data[17], data[18]);
        _lipsPuckerAndBrowsEventController.InsertData(data[38], data[39], data[17], data[18]);
        _wryneckEventController.InsertData(GetHeadRoll());
    }

    /// <summary>
    /// The head's roll in degrees, 0 to 360, from the rotation the tracker reports for this face.
    /// </summary>
    private float GetHeadRoll()
    {
        // A FaceId of 1 reads the second face slot; any other value reads the first.
        CFaceUnityFaceInfo faceInfo = _getMutilPeopleFaceIdBehaviour.FaceId == 1
            ? FaceunityWorker.instance.m_MutiPeopleFaceInfo_1
            : FaceunityWorker.instance.m_MutiPeopleFaceInfo_0;
        float[] rotation = faceInfo.MRotation.m_data;
        // The identity rotation (0, 0, 0, 1) gives 0; since eulerAngles lies in 0 to 360, a slight
        // roll the other way gives about 350, not -10.
        return new Quaternion(rotation[0], rotation[1], rotation[2], rotation[3]).eulerAngles.z;
    }

    private void Raise(EventHandler handler)
    {
        // With no subscribers the event is null, and nothing is raised.
        if (handler != null)
        {
            handler(this.gameObject, EventArgs.Empty);
        }
    }
}
