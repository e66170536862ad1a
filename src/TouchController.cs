/*
 * Moves this object by touch through SingleMoveTouch. When IsScale is set, it also scales the
 * object evenly by how much the gap between the first two fingers changed since the previous
 * frame.
 */
using UnityEngine;
public class TouchController : MonoBehaviour
{
    public bool IsScale = false;

    private static int count;
    private Vector3 touchposition;


    private Touch oldTouch0;  //上次触摸点0(手指1)  
    private Touch oldTouch1;  //上次触摸点1(手指2) 

    void Update()
    {
        if (Input.touchCount > 0)
        {
            count += Input.touchCount;
            TouchActionHelper.SingleMoveTouch(gameObject,touchposition);

            if(IsScale == false)
                return;

            if(Input.touchCount <= 1)
                return;

            Touch newTouch0 = Input.GetTouch(0);
            Touch newTouch1 = Input.GetTouch(1);

            //两个手指都是刚触屏  
            if(newTouch1.phase == TouchPhase.Began)
            {
                oldTouch0 = newTouch0;
                oldTouch1 = newTouch1;
                return;
            }

            float oldDistance = Vector2.Distance(oldTouch0.position, oldTouch1.position);
            float newDistance = Vector2.Distance(newTouch0.position, newTouch1.position);
            float offset = newDistance - oldDistance;
            // Every 100 pixels of extra spread adds 1 to each axis, so fingers moving from 200 to
            // 250 pixels apart add 0.5.
            float scaleFactor = offset / 100f;
            
            Vector3 localScale = this.transform.localScale;
            Vector3 scale = new Vector3(localScale.x + scaleFactor,
                                        localScale.y + scaleFactor,
                                        localScale.z + scaleFactor);
            // The whole step is skipped if any axis would drop below 0.05, so pinching in cannot
            // collapse or flip the object.
            if (scale.x >= 0.05f && scale.y >= 0.05f && scale.z >= 0.05f)
            {
                this.transform.localScale = scale;
            }

            oldTouch0 = newTouch0;
            oldTouch1 = newTouch1;

        }

    }
}
