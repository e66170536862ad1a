/*
 * Calls UpdateSpring on each listed bone in LateUpdate, after that frame's Update calls have run.
 */
using UnityEngine;

public class SpringManager : MonoBehaviour
{
    public SpringBone[] springBones;

	// Update is called once per frame
	void LateUpdate ()
    {

        for (int i = 0; i < springBones.Length; i++)
        {
            springBones[i].UpdateSpring();
        }
	}
}
