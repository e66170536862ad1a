/*
 * Turns its object every frame by a per-axis rate in degrees per second, in the chosen space,
 * using either scaled frame time or real elapsed time.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class AutoMoveAndRotate : MonoBehaviour
{
    [Serializable]
    public class Vector3andSpace
    {
        public Vector3 value;
        public Space space = Space.Self;
    }

    public Vector3andSpace rotateDegreesPerSecond;
    public bool ignoreTimescale;
    private float m_LastRealTime;

    // Use this for initialization
    private void Start()
    {
        m_LastRealTime = Time.realtimeSinceStartup;
    }

    // Update is called once per frame
    private void Update()
    {
        float deltaTime = Time.deltaTime;
        if (ignoreTimescale)
        {
            // Real time keeps the object spinning when the time scale is zero. Start seeds
            // m_LastRealTime, so at 90 degrees per second a 0.5 s gap gives 45 degrees.
            deltaTime = (Time.realtimeSinceStartup - m_LastRealTime);
            m_LastRealTime = Time.realtimeSinceStartup;
        }
        transform.Rotate(rotateDegreesPerSecond.value*deltaTime, rotateDegreesPerSecond.space);
    }
}
