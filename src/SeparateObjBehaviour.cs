/*
 * Detaches this object from its parent at Start, then each frame copies the world position of the
 * MobDogEventController's GameObject, so it follows that point but not its rotation or scale.
 */
using UnityEngine;

public class SeparateObjBehaviour : MonoBehaviour
{
    public MobDogEventController _mobDogEventController;

    // Use this for initialization
    void Start()
    {
        transform.parent = null;

        if (_mobDogEventController == null)
        {
            _mobDogEventController = FindObjectOfType<MobDogEventController>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        SetPosition();
    }

    private void SetPosition()
    {
        if (_mobDogEventController)
        {
            transform.position = _mobDogEventController.gameObject.transform.position;
        }
    }
}
