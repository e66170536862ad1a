/*
 * Turns an eye object toward the tracked pupil position of the face chosen by the parent
 * GetMutilPeopleFaceIdBehaviour. Start caches that behaviour, the renderer, the pupil data set and
 * the starting local pose. Each Update resets the pose and rotates it again, so turns never add up
 * across frames.
 */
using UnityEngine;

/// <功能>
/// 眼睛露牙控制
/// </功能>
public class SetEyesController : MonoBehaviour
{
    Quaternion _curRotation0;
    Vector3 _curPosition0;
    public Renderer _curRenderer;
    private GetMutilPeopleFaceIdBehaviour _getMutilPeopleFaceIdBehaviour;
    private CFaceUnityCoefficientSet _mPupilPosData;
    void Start()
    {
        if (_getMutilPeopleFaceIdBehaviour == null)
        {
            _getMutilPeopleFaceIdBehaviour = GetComponentInParent<GetMutilPeopleFaceIdBehaviour>();
        }
        if (_curRenderer == null)
        {
            _curRenderer = GetComponent<Renderer>();
        }
        if (_getMutilPeopleFaceIdBehaviour != null)
        {
            _mPupilPosData = _getMutilPeopleFaceIdBehaviour.GetMPupilPosData();
        }
        _curRotation0 = transform.localRotation;
        _curPosition0 = transform.localPosition;
    }

    void Update()
    {
        // Face index n needs at least n + 1 tracked faces, so with one face, FaceId 1 skips the
        // update.
        if (FaceunityWorker.fu_IsTracking() <= _getMutilPeopleFaceIdBehaviour.FaceId)
        {
            return;
        }
        if (_mPupilPosData == null)
        {
            return;
        }
        // Shows the renderer only when the tracker reports new data, and clears this face's update
        // flag. Its early returns do not stop the rotation below.
        NeedPupilPositionUpdateFlag();

        transform.localRotation = _curRotation0;
        transform.localPosition = _curPosition0;

        Vector3 v1 = new Vector3(0, 0, -1);
        // Pupil x and y are scaled by 0.8 and 0.4 and negated to tilt a backward-pointing
        // direction.
        Vector3 v2 = new Vector3(-_mPupilPosData.m_data[0] * 0.8f, -_mPupilPosData.m_data[1] * 0.4f, -1.0f);
        v2.Normalize();

        Vector3 cro1 = Vector3.Cross(v1, v2);
        float ndot1 = Vector3.Dot(v1, v2);
        // atan2 of the cross product's length and the dot product gives the angle between v1 and
        // v2 in radians, which is turned into degrees and negated. For example, pupil (1.25, 0)
        // gives v2 ≈ (−0.707, 0, −0.707), axis (0, 0.707, 0) and −45°, while pupil (0, 0) gives 0.
        float angle_v = -Mathf.Atan2(cro1.magnitude, ndot1) / 3.1415925f * 180;
        // Rotates about the renderer's world bounds centre, so the eye turns in place rather than
        // around its pivot.
        transform.RotateAround(_curRenderer.bounds.center, cro1, angle_v);
    }

    private void NeedPupilPositionUpdateFlag()
    {
        if (FaceunityWorker.instance == null || FaceunityWorker.instance.m_plugin_inited == 0)
        {
            return;
        }
        switch (_getMutilPeopleFaceIdBehaviour.FaceId)
        {
            case 0:
                if (_curRenderer == null)
                {
                    _curRenderer = GetComponent<Renderer>();
                }
                if (_curRenderer != null)
                {
                    _curRenderer.enabled = FaceunityWorker.isTrackerDataNew() != 0;
                }
                if (FaceunityWorker.instance.m_need_blendshape_update_0 == 0)
                {
                    return;
                }
                FaceunityWorker.instance.m_need_blendshape_update_0 = 0;
                break;
            case 1:
                if (_curRenderer == null)
                {
                    _curRenderer = GetComponent<Renderer>();
                }
                if (_curRenderer != null)
                {
                    _curRenderer.enabled = FaceunityWorker.isTrackerDataNew() != 0;
                }
                if (FaceunityWorker.instance.m_need_blendshape_update_1 == 0)
                {
                    return;
                }
                FaceunityWorker.instance.m_need_blendshape_update_1 = 0;
                break;
            default:
                break;
        }
    }
}
