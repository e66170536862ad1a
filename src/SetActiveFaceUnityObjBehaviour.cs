/*
 * Keeps two assigned objects visible in step with the number of faces FaceunityWorker reports
 * tracking. One face shows only Obj_01, two faces show both, and any other count hides both. Start
 * checks once, then a coroutine repeats the check while the component stays enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <功能>
/// 脚本控制多人脸画面
/// </功能>
public class SetActiveFaceUnityObjBehaviour : MonoBehaviour
{
    //编辑器关联
    public GameObject Obj_01;
    public GameObject Obj_02;

    private int trackCount;
    void Start()
    {
        SetActiveAction();
        StartCoroutine("SetActiveObjCor");
    }

    IEnumerator SetActiveObjCor()
    {
        while (enabled)
        {
            // Unity resumes after an integer yield on the next frame, so the check repeats every
            // frame rather than every five.
            yield return 5;
            SetActiveAction();
        }
    }

    /// <summary>
    /// The activeSelf tests avoid calling SetActive when an object is already in the wanted state.
    /// </summary>
    private void SetActiveAction()
    {
        //获取tracking的脸的个数
        trackCount = FaceunityWorker.fu_IsTracking();

        //判断绑定物体的显示状态
        if (trackCount == 1)
        {
            if (!Obj_01.activeSelf)
            {
                SetActiveObj(Obj_01, true);
            }
            if (Obj_02.activeSelf)
            {
                SetActiveObj(Obj_02, false);
            }
        }
        else if (trackCount == 2)
        {

            if (!Obj_01.activeSelf)
            {
                SetActiveObj(Obj_01, true);
            }
            if (!Obj_02.activeSelf)
            {
                SetActiveObj(Obj_02, true);
            }
        }
        else
        {
            if (Obj_01.activeSelf)
            {
                SetActiveObj(Obj_01, false);
            }
            if (Obj_02.activeSelf)
            {
                SetActiveObj(Obj_02, false);
            }
        }
    }

    /// <summary>
    /// 激活VirtualFace对象
    /// </summary>
    /// <param name="obj">对象</param>
    /// <param name="isActive">是否激活</param>
    private void SetActiveObj(GameObject obj, bool isActive)
    {
        if (obj)
        {
            obj.SetActive(isActive);
        }
    }
}
