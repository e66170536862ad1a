/*
 * Static touch helpers that move, rotate or scale a GameObject from the current touches and
 * compare pinch distances. Callers pass the object and the touch data on each call, and nothing is
 * kept between calls.
 */
using UnityEngine;

/// <summary>
/// Touch action helper.
/// 触屏操作类.
/// </summary>
public static class TouchActionHelper
{
    /// <summary>
    /// 单点移动.
    /// </summary>
    public static void SingleMoveTouch(GameObject curObj, Vector3 curTouchPosition)
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Only the moving finger's per-frame delta is used, and the passed position is
                // replaced. x is negated and both axes are scaled by 0.05, so a 20-pixel drag
                // moves the object one unit.
                curTouchPosition = Input.GetTouch(0).deltaPosition;
                curObj.transform.Translate(-curTouchPosition.x * .05f, curTouchPosition.y * .05f, 0);
            }
        }
    }

    /// <summary>
    /// 单点旋转.
    /// </summary>
    public static void RotateTouch(GameObject curObj, Vector3 vc)
    {
        // Reads touch 0 without checking touchCount, so callers must make sure a touch exists.
        var touch = Input.GetTouch(0);
        var deltaPos = touch.deltaPosition;
        curObj.transform.Rotate(vc * deltaPos.x);
    }

    public static void CurGameObjIsEnLarge(GameObject curObj, Touch oldTouch0, Touch oldTouch1, Touch newTouch0, Touch newTouch1)
    {
        float oldDistance = Vector2.Distance(oldTouch0.position, oldTouch1.position);
        float newDistance = Vector2.Distance(newTouch0.position, newTouch1.position);
        float offset = newDistance - oldDistance;
        // Every 100 pixels of distance change adds 1 to each scale axis. For example, fingers
        // moving from 200 to 250 pixels apart add 0.5.
        float scaleFactor = offset / 100f;
        Vector3 localScale = curObj.transform.localScale;
        Vector3 scale = new Vector3(localScale.x + scaleFactor, localScale.y + scaleFactor, localScale.z + scaleFactor);
        // The new scale is dropped if any axis would fall below 0.05.
        if (scale.x >= 0.05f && scale.y >= 0.05f && scale.z >= 0.05f)
        {
            curObj.transform.localScale = scale;
        }

        oldTouch0 = newTouch0;
        oldTouch1 = newTouch1;
    }

    public static void MutilMoveTouch()
    {
    }

    /// <summary>
    /// 判断是否为放大.
    /// </summary>
    public static bool IsEnLarge(Vector2 pos0, Vector2 pos1, Vector2 nPos0, Vector2 nPos1)
    {
        //计算位置与前一位置的距离.
        float leng1 = Mathf.Sqrt((pos0.x - pos1.x) * (pos0.x - pos1.x) + (pos0.y - pos1.y) * (pos0.y - pos1.y));
        float leng2 = Mathf.Sqrt((nPos0.x - nPos1.x) * (nPos0.x - nPos1.x) + (nPos0.y - nPos1.y) * (nPos0.y - nPos1.y));
        if (leng1 < leng2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 剪切范围.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        //  判断Angle是否游走出min-max的范围
        if (angle < -360)
        {
            // Only one turn is added or removed, so -400 becomes -40 before it is clamped to
            // min..max.
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);    //Clamp相当于如果angle小于min则赋值为min，如果大于max则等于max，在之间则不变
    }
}
