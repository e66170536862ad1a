/*
 * Shows one or two prop objects to match the count that FaceunityWorker.fu_IsTracking returns,
 * checking once per frame. One shows ObjectSet[0] and hides ObjectSet[1], two shows both, and any
 * other value hides both. ObjectSet needs at least two entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SetDoubleModeBehaviour : MonoBehaviour {
    public List<GameObject> ObjectSet = new List<GameObject>();
    private int trackCount;

    void Start() {
        StartCoroutine("SetDoubleModeTrackingDataCor");
    }

    IEnumerator SetDoubleModeTrackingDataCor() {
        // The loop ends once the component is disabled, and since Start runs only once, it does
        // not restart when the component is enabled again.
        while (enabled) {
            // A plain int yield resumes on the next frame, so the count is read once per frame.
            yield return 5;
            trackCount = FaceunityWorker.fu_IsTracking();
            switch (trackCount) {
                case 1:
                    // Each object is switched only when its state differs from the wanted one, and
                    // activating an object runs OnEnable on its components.
                    if (!ObjectSet[0].activeSelf)
                        SetActiveObj(ObjectSet[0], true);
                    if (ObjectSet[1].activeSelf)
                        SetActiveObj(ObjectSet[1], false);
                    break;
                case 2:
                    if (!ObjectSet[0].activeSelf)
                        SetActiveObj(ObjectSet[0], true);
                    if (!ObjectSet[1].activeSelf)
                        SetActiveObj(ObjectSet[1], true);
                    break;
                default:
                    if (ObjectSet[0].activeSelf)
                        SetActiveObj(ObjectSet[0], false);
                    if (ObjectSet[1].activeSelf)
                        SetActiveObj(ObjectSet[1], false);
                    break;
            }
        }
    }

    void SetActiveObj(GameObject obj, bool isActive) {
        if (obj)
            obj.SetActive(isActive);
    }
}
