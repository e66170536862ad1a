/*
 * On Awake, activates one randomly chosen object from SwitchObjSet and deactivates all the others.
 * It stores the chosen index in Count and the object in CurFrogObj.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwitchRandomModeBehaviour : MonoBehaviour
{
    public int Count;

    public GameObject CurFrogObj = null;

    public List<GameObject> SwitchObjSet = new List<GameObject>();

    void Awake()
    {
        SetActiveFrog();
    }


    void SetActiveFrog()
    {
        Count = RandomSwitchMode();

        for (int i = 0; i < SwitchObjSet.Count; i++)
        {
            if (Count == i)
            {
                CurFrogObj = SwitchObjSet[Count];

                SwitchObjSet[Count].SetActive(true);
            }
            else
            {
                SwitchObjSet[i].SetActive(false);
            }
        }
    }

    private int RandomSwitchMode()
    {
        // The upper bound is excluded, so three objects give 0, 1 or 2. An empty list gives 0 and
        // leaves CurFrogObj null.
        return UnityEngine.Random.Range(0, SwitchObjSet.Count);
    }
}
