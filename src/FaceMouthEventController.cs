using UnityEngine;

/// <summary>
/// Follows its face and tells its subclass when that face's mouth opens or closes; the frog and
/// the beauty hold their status from it.
/// </summary>
[RequireComponent(typeof(MouthsEventController))]
[RequireComponent(typeof(GetMutilPeopleFaceIdBehaviour))]
public abstract class FaceMouthEventController : MonoBehaviour
{
    private Quaternion _currentAvatarRotation;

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
        _mouthsEventController.TriggerEvent += (s, e) => SetMouthOpen(e.Action == TriggerActions.Open);
    }

    void Update()
    {
        if (FaceunityWorker.fu_IsTracking() == 0)
        {
            return;
        }

        _getMutilPeopleFaceIdBehaviour.SetTranAndRotaData(gameObject, _currentAvatarRotation, null, null, 1.0f);
        _mouthsEventController.InsertData(_getMutilPeopleFaceIdBehaviour.GetExpressionData().m_data[21]);
    }

    protected abstract void SetMouthOpen(bool isOpen);
}
