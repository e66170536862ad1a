/*
 * Effect that detaches itself, follows a character's position every frame and destroys itself
 * after DestroyTime seconds. LoadEventControllerFlag picks the character: 0 follows the frog
 * controller, 1 follows the beauty controller, and any other value follows nothing. An unassigned
 * controller is searched for once in Start.
 */
using UnityEngine;

public class SeparateObjEffectBehaviour : MonoBehaviour
{
    public int LoadEventControllerFlag = 0;

    public FrogEventController _frogEventController;

    public BeautyEventController _beautyEventController;

    public float DestroyTime = 4f;
    // Use this for initialization
    private void Start()
    {
        // Once detached, destroying the former parent no longer removes this object.
        this.transform.parent = null;

        switch (LoadEventControllerFlag)
        {
            case 0:
                if (_frogEventController == null)
                {
                    _frogEventController = FindObjectOfType<FrogEventController>();
                }
                break;
            case 1:
                if (_beautyEventController == null)
                {
                    _beautyEventController = FindObjectOfType<BeautyEventController>();
                }
                break;
            default:
                break;
        }

        // With the default of 4, the object is removed four seconds after Start.
        Destroy(gameObject, DestroyTime);
    }

    // Update is called once per frame
    private void Update()
    {
        SetPosition();
    }

    private void SetPosition()
    {
        switch (LoadEventControllerFlag)
        {
            case 0:
                // Skips the frame while no controller has been found or the controller has been
                // destroyed.
                if (_frogEventController)
                {
                    this.transform.position = _frogEventController.gameObject.transform.position;
                }
                break;
            case 1:
                if (_beautyEventController)
                {
                    this.transform.position = _beautyEventController.gameObject.transform.position;
                }
                break;
            default:
                break;
        }
    }
}
