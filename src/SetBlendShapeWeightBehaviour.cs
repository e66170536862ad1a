/*
 * Copies face-expression coefficients onto the blend shapes of a skinned mesh, for the face chosen
 * by the parent's face-id component. Start finds that component, the renderer and the mesh's
 * blend-shape count, and fetches the coefficient set once. Each frame, Update skips faces that are
 * not tracked, sets visibility and consumes the per-face update flag, then writes every weight.
 */
using UnityEngine;

public class SetBlendShapeWeightBehaviour : MonoBehaviour {

    private int blendShapeCount ;

    public SkinnedMeshRenderer ObjSkinnedMeshRenderer;

    private Mesh skinnedMesh;

    private bool blendOneFinished = false;

    private Renderer _curRenderer = null;

    private GetMutilPeopleFaceIdBehaviour _getMutilPeopleFaceIdBehaviour;

    private CFaceUnityCoefficientSet _expressionData;

    void Start () {

        if (_getMutilPeopleFaceIdBehaviour == null)
        {
            _getMutilPeopleFaceIdBehaviour = GetComponentInParent<GetMutilPeopleFaceIdBehaviour>();
        }

        if (ObjSkinnedMeshRenderer == null)
        {
            ObjSkinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        }

        skinnedMesh = ObjSkinnedMeshRenderer.sharedMesh;

        blendShapeCount  = skinnedMesh.blendShapeCount;

        if (_getMutilPeopleFaceIdBehaviour != null)
        {
            _expressionData = _getMutilPeopleFaceIdBehaviour.GetExpressionData();
        }
    }

    void Update()
    {
        // The face index must be below the tracked count. For example, with FaceId 1 and one
        // tracked face, 1 <= 1, so the frame is skipped.
        if (FaceunityWorker.fu_IsTracking() <= _getMutilPeopleFaceIdBehaviour.FaceId)
        {
            return;
        }

        NeedBlendUpdateFlag();
        SetBlendShapeExpression();
    }

    private void NeedBlendUpdateFlag()
    {
        // Until the plugin instance exists and reports itself initialised, the renderer and flags
        // are left untouched.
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
                    // The renderer is shown only on frames where the tracker reports new data.
                    _curRenderer.enabled = FaceunityWorker.isTrackerDataNew() != 0;
                }


                if (FaceunityWorker.instance.m_need_blendshape_update_0 == 0)
                    return;

                // Clears face 0's update flag once it has been seen as set. Face 1 uses its own
                // flag below, and other ids touch neither flag.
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
                    return;

                FaceunityWorker.instance.m_need_blendshape_update_1 = 0;
                break;
            default:
                break;
        }
    }

    private void SetBlendShapeExpression()
    {
        if (blendShapeCount > 0)
        {
            for (int i = 0 ; i < blendShapeCount ; i++)
            {
                // Shape i takes coefficient i scaled by 100, so 0.35 becomes 35. The set must hold
                // at least blendShapeCount values.
                ObjSkinnedMeshRenderer.SetBlendShapeWeight(i,_expressionData.m_data[i]*100f);
            }
        }
    }
}
