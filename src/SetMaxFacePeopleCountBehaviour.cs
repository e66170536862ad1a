/*
 * Sets FaceunityWorker's tracked-face limit to TotalTrackPeople while enabled, and puts it back to
 * 1 when disabled.
 */
using UnityEngine;

/// <功能>
/// 设置多人脸识别最大人数
/// </功能>
public class SetMaxFacePeopleCountBehaviour : MonoBehaviour
{
    public int TotalTrackPeople = 1;

    void OnEnable()
    {
        FaceunityWorker.instance.TotalTrackPeople = TotalTrackPeople;
    }

    void OnDisable()
    {
        FaceunityWorker.instance.TotalTrackPeople = 1;
    }
}
