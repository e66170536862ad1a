/*
 * Plays every ParticleSystem on this object and its children when the component is enabled, and
 * stops them when it is disabled.
 */
using UnityEngine;

public class SetPlayParticleSystemBehaviour : MonoBehaviour
{
    private ParticleSystem[] _partSet;
    // Use this for initialization; Awake runs before the first OnEnable.
    void Awake()
    {
        // Collected once and cached; children added later are not included.
        if (_partSet == null)
        {
            _partSet = GetComponentsInChildren<ParticleSystem>();
        }
    }

    private void OnEnable()
    {
        IsPlayParticleSystem(true);
    }

    private void OnDisable()
    {
        IsPlayParticleSystem(false);
    }

    /// <summary>
    /// Does nothing while the cache is unset or empty.
    /// </summary>
    private void IsPlayParticleSystem(bool isPlay = true)
    {
        if (_partSet == null || _partSet.Length <= 0)
        {
            return;
        }

        for(int i = 0; i < _partSet.Length; i++)
        {
            if (isPlay)
            {
                _partSet[i].Play();
            }
            else
            {
                _partSet[i].Stop();
            }
        }
    }
}
