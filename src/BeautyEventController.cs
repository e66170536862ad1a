using UnityEngine;

/// <summary>
/// Follows its face and holds the beauty's status: BeautySecond while that face's mouth is open,
/// BeautyFirst again once it closes.
/// </summary>
[RequireComponent(typeof(MouthsEventController))]
[RequireComponent(typeof(GetMutilPeopleFaceIdBehaviour))]
public class BeautyEventController : MonoBehaviour
{
    public BeautyStatus BeautyStatus = BeautyStatus.BeautyFirst;

    private Quaternion _currentAvatarRotation;

    private CFaceUnityCoefficientSet _expressionData;

    private MouthsEventController _mouthsEventController;

    private GetMutilPeopleFaceIdBehaviour _getMutilPeopleFaceIdBehaviour;

    private void Awake()
    {
        _currentAvatarRotation = transform.rotation;
        _mouthsEventController = GetComponent<MouthsEventController>();
        _getMutilPeopleFaceIdBehaviour = GetComponent<GetMutilPeopleFaceIdBehaviour>();
    }

    private void Start()
    {
        _mouthsEventController.TriggerEvent += (s, e) =>
        {
            BeautyStatus = e.Action == TriggerActions.Open ? BeautyStatus.BeautySecond : BeautyStatus.BeautyFirst;
        };
        _expressionData = _getMutilPeopleFaceIdBehaviour.GetExpressionData();
    }

    void Update()
    {
        if (FaceunityWorker.fu_IsTracking() == 0)
        {
            return;
        }

        _getMutilPeopleFaceIdBehaviour.SetTranAndRotaData(gameObject, _currentAvatarRotation, null, null, 1.0f);
        _mouthsEventController.InsertData(_expressionData.m_data[21]);
    }
}
