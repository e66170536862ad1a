/*
 * Plays the assigned AudioSource DelayTimes seconds after each enable, and skips it when no source
 * is set.
 */
using UnityEngine;

public class PlaySoundBehaviour : MonoBehaviour
{
    public AudioSource AudioSource;

    public float DelayTimes;

    void OnEnable()
    {
        Invoke("DelayTimeWay", DelayTimes);
    }


    void DelayTimeWay()
    {
        if (AudioSource != null)
        {
            AudioSource.Play();
        }
    }
}
