/*
 * Finds a GyroController in the scene when none is assigned, then at start turns it off if
 * IsCloseGyroController is set and on otherwise. SetIsActiveObj lets other code switch it later,
 * but only if a GyroController was found.
 */
using UnityEngine;

/// <功能>
/// 寻找陀螺仪
/// </功能>
public class FindGryController : MonoBehaviour
{
    public GyroController GyroControllerObj;

    public bool IsCloseGyroController;

    // Use this for initialization
    void Start()
    {
        if(GyroControllerObj==null)
        {
            GyroControllerObj = FindObjectOfType<GyroController>();
        }
        if (GyroControllerObj != null)
        {
            GyroControllerObj.enabled = !IsCloseGyroController;
        }
    }

    /// <summary>
    /// 激活陀螺仪对象
    /// </summary>
    /// <param name="isActive">是否激活</param>
    public void SetIsActiveObj(bool isActive)
    {
        if (GyroControllerObj)
        {
            GyroControllerObj.enabled = isActive;
        }
    }
}
