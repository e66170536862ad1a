/*
 * Plays an eyebrow animation on a loop: when an Animator is assigned, it waits
 * ToPlayEyeBrowsStartTime seconds, sets the named bool true, waits ToPlayEyeBrowsStopTime seconds,
 * and then sets it false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrogSetAnimBehaviour : MonoBehaviour {

    public Animator CurrentAnimator ;

    public float ToPlayEyeBrowsStartTime = 5;

    public float ToPlayEyeBrowsStopTime = 1.5f;

    public string EyeBrowsBoolName = "CanPlayEyeBrows";

    void Start ()
    {
        if(CurrentAnimator!=null)
        {
            StartCoroutine("WaitForToPlayAnimCor");
        }
    }

    IEnumerator WaitForToPlayAnimCor()
    {
        // With the defaults, one cycle lasts 6.5 s, 5 idle and 1.5 raised. The enabled check runs
        // only between cycles.
        while(this.enabled)
        {
            yield return new WaitForSeconds(ToPlayEyeBrowsStartTime);

            CurrentAnimator.SetBool(EyeBrowsBoolName,true);

            yield return new WaitForSeconds(ToPlayEyeBrowsStopTime);

            CurrentAnimator.SetBool(EyeBrowsBoolName,false);
        }
    }
}
