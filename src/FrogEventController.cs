using UnityEngine;

/// <summary>
/// Follows its face and holds the frog's status: FrogSecond while that face's mouth is open,
/// FrogFirst again once it closes.
/// </summary>
[RequireComponent(typeof(MouthsEventController))]
[RequireComponent(typeof(GetMutilPeopleFaceIdBehaviour))]
public class FrogEventController : MonoBehaviour
{
    public FrogStatus FrogStatus = FrogStatus.FrogFirst;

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
            FrogStatus = e.Action == TriggerActions.Open ? FrogStatus.FrogSecond : FrogStatus.FrogFirst;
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
