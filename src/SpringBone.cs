/*
 * One bone of a swinging chain, driven by SpringManager. Each UpdateSpring swings the bone's tip
 * toward the direction its child had at rest, with stiffness pulling it back, drag slowing it and
 * springForce (gravity or RandomWind's push) added each step; the tip stays at the bone's length
 * and outside the radius of each SpringCollider.
 */
using UnityEngine;

public class SpringBone : MonoBehaviour
{
    public Transform child;

    public float stiffness = 0.05f;

    public float drag = 0.1f;

    public Vector3 springForce = new Vector3(0f, -0.0001f, 0f);

    public SpringCollider[] colliders = new SpringCollider[0];

    private Quaternion _restLocalRotation;

    private Vector3 _restDirection;

    private float _length;

    private Vector3 _tip;

    private Vector3 _velocity;

    void Start()
    {
        _restLocalRotation = transform.localRotation;
        _restDirection = transform.InverseTransformDirection(child.position - transform.position).normalized;
        _length = Vector3.Distance(child.position, transform.position);
        _tip = child.position;
    }

    public void UpdateSpring()
    {
        transform.localRotation = _restLocalRotation;
        Vector3 origin = transform.position;
        Vector3 restTip = origin + transform.TransformDirection(_restDirection) * _length;

        _velocity = (_velocity + (restTip - _tip) * stiffness + springForce) * (1f - drag);
        _tip = KeepLength(origin, _tip + _velocity);

        for (int i = 0; i < colliders.Length; i++)
        {
            Vector3 center = colliders[i].transform.position;
            Vector3 away = _tip - center;
            if (away.magnitude < colliders[i].radius)
            {
                _tip = KeepLength(origin, center + away.normalized * colliders[i].radius);
            }
        }

        Vector3 current = transform.TransformDirection(_restDirection);
        transform.rotation = Quaternion.FromToRotation(current, _tip - origin) * transform.rotation;
    }

    private Vector3 KeepLength(Vector3 origin, Vector3 tip)
    {
        return origin + (tip - origin).normalized * _length;
    }
}
