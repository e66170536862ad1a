using UnityEngine;

public class MarkBehaviour : MonoBehaviour
{
    public float DistanceY = 5f;

    public bool IsReFixPostion = true;

    private GyroController _gyroController;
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
                this.transform.position = _gyroController.transform.position + _gyroController.transform.forward*DistanceY + this.transform.position;
            }
        }
	}

}
