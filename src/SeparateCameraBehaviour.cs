/*
 * Sets the effect camera's field of view at scale 1.0 if one is assigned, then detaches this
 * object from its parent.
 */
using UnityEngine;

public class SeparateCameraBehaviour : MonoBehaviour {

    public Camera EffectCamera;

	void Start () {
        SetFOV();
        this.transform.parent = null;
	}

    void SetFOV()
    {
        if (EffectCamera)
        {
            UtilHelper.SetCameraFOV(EffectCamera, 1.0f);
        }
    }
}
