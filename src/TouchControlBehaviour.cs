/*
 * Orbits this object around Target. Dragging one finger turns the yaw and pitch, and pinching with
 * two fingers steps the distance in or out. LateUpdate then clamps the pitch and places the object
 * on a sphere around Target, facing it.
 */
using UnityEngine;
public class TouchControlBehaviour : MonoBehaviour
{
    public GameObject Target;
    public float XCameraPos;
    public float YCameraPos;

    public float Distance = 10f;

    public float XSpeed = 250f;
    public float YSpeed = 120f;

    public float YMinLimit = -20f;
    public float YMaxLimit = 80f;

    private Vector2 _lastPosition0;
    private Vector2 _lastPosition1;
    private Rigidbody rigidbody;

    void Start()
    {
        // Starting from the current yaw and pitch keeps the first LateUpdate from snapping the
        // object to a different angle.
        var angles = transform.eulerAngles;
        XCameraPos = angles.y;
        YCameraPos = angles.x;

        rigidbody = GetComponent<Rigidbody>();

        // A frozen Rigidbody rotation stops physics from turning the object while LateUpdate sets
        // its rotation directly.
        if (rigidbody)
            rigidbody.freezeRotation = true;
    }

    void Update()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Each frame adds the axis delta times the speed times 0.02, so 1 unit of Mouse X
                // with XSpeed 250 turns the yaw by 5 degrees.
                XCameraPos += Input.GetAxis("Mouse X") * XSpeed * 0.02f;
                YCameraPos -= Input.GetAxis("Mouse Y") * YSpeed * 0.02f;
            }
        }

        if (Input.touchCount > 1)
        {
            // A new pinch takes its first positions as the baseline, as OnFrameEndHandler does.
            if (Input.GetTouch(1).phase == TouchPhase.Began)
            {
                _lastPosition0 = Input.GetTouch(0).position;
                _lastPosition1 = Input.GetTouch(1).position;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
            {
                Vector2 currentPosition0 = Input.GetTouch(0).position;
                Vector2 currentPosition1 = Input.GetTouch(1).position;

                var isEnLarge = TouchActionHelper.IsEnLarge(_lastPosition0, _lastPosition1, currentPosition0,
                                                            currentPosition1);

                if (isEnLarge)
                {
                    // Each pinch frame moves 0.5 units, so starting from 10 the distance stops at
                    // 3 going in and at 18.5 going out.
                    if (Distance > 3f)
                    {
                        Distance -= 0.5f;
                    }
                }
                else
                {
                    if (Distance < 18.5f)
                    {
                        Distance += 0.5f;
                    }
                }

                _lastPosition0 = currentPosition0;
                _lastPosition1 = currentPosition1;
            }
        }
    }

    void LateUpdate()
    {
        if (Target)
        {
            YCameraPos = TouchActionHelper.ClampAngle(YCameraPos, YMinLimit, YMaxLimit);

            Quaternion rotation = Quaternion.Euler(YCameraPos, XCameraPos, 0);

            // With yaw and pitch at 0 and Distance 10, the object sits 10 units behind Target
            // along -Z.
            Vector3 position = rotation*new Vector3(0.0f, 0.0f, -Distance) + Target.transform.position;

            transform.rotation = rotation;
            transform.position = position;
        }
    }
}
