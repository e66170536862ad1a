using UnityEngine;

public class MarkBehaviour : MonoBehaviour
{
    public float DistanceY = 5f;

    public bool IsReFixPostion = true;

    private GyroController _gyroController;
    // The position the object starts with, kept as the offset from the spot in front of the camera.
    private Vector3 _offset;

    void Awake()
    {
        _offset = this.transform.position;
    }

    // Use this for initialization
    void OnEnable ()
    {
        if (IsReFixPostion)
        {
            if (_gyroController == null)
            {
                _gyroController = FindObjectOfType<GyroController>();
            }

            if (_gyroController != null)
            {
                this.transform.position = _gyroController.transform.position + _gyroController.transform.forward*DistanceY + _offset;
            }
        }
	}

}
