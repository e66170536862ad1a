/*
 * Spawns one copy of an environment prefab at start, loading it from Resources when none is
 * assigned in the Inspector.
 */
using UnityEngine;

public class GlassessGenerateEnvirmenet : MonoBehaviour {
    public GameObject CurGameObject;
    void Start() {
        if (CurGameObject == null) {
            CurGameObject = Resources.Load("AssetBundle/Environment") as GameObject;
        }
        // The copy takes the prefab's own stored position and rotation.
        Instantiate(CurGameObject, CurGameObject.transform.position, CurGameObject.transform.rotation);
    }
}
