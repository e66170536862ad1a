/*
 * Holds a GyroController, passed in through EnableGyrocontroller or else found in the scene at
 * Start, and enables it again when this object is destroyed.
 */
using UnityEngine;

public class LookAtCam : MonoBehaviour
{
    public GyroController _gyroController;

    // Use this for initialization
    void Start()
    {
        if (_gyroController == null)
        {
            _gyroController = FindObjectOfType<GyroController>();
        }
    }

    public void EnableGyrocontroller(GyroController gyr)
    {
        _gyroController = gyr;
    }

    void OnDestroy()
    {
        if (_gyroController)
        {
            _gyroController.enabled = true;
        }
    }
}
