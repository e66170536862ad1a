/*
 * Holds a GyroController, found in the scene at Start or passed in through EnableGyrocontroller,
 * and enables it again when this object is destroyed.
 */
using UnityEngine;

public class LookAtCam : MonoBehaviour
{
    public GyroController _gyroController;

    // Use this for initialization
    void Start()
    {
        _gyroController = FindObjectOfType<GyroController>();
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
