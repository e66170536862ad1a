using UnityEngine;

/// <功能>
/// 陀螺仪控制相机
/// </功能>
public class GyroController : MonoBehaviour
{
    void Start()
    {
        Input.gyro.enabled = true;
    }

    void Update()
    {
        // The gyroscope's attitude is right-handed; flipping z and w makes it Unity's left-handed
        // rotation, and the 90 degree turn about x makes a phone held upright look forward.
        Quaternion attitude = Input.gyro.attitude;
        transform.localRotation = Quaternion.Euler(90f, 0f, 0f) * new Quaternion(attitude.x, attitude.y, -attitude.z, -attitude.w);
    }
}
