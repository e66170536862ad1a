/*
 * Hides NoviceBootTextCameraObj when the CameraController starts recording or taking a photo, and
 * shows it again when either stops. The controller is found in Start if it is not assigned.
 */
using System;
using UnityEngine;

public class SetActiveBootTextBehaviour : MonoBehaviour
{
    public CameraController CameraController;
    public GameObject NoviceBootTextCameraObj;
    // Use this for initialization
    void Start()
    {
        if (this.CameraController == null)
        {
            this.CameraController = FindObjectOfType<CameraController>();
        }

        SetEventAction();
    }

    private void SetEventAction()
    {
        // With no controller found, the object keeps its current active state.
        if (this.CameraController != null)
        {
            this.CameraController.OnStartRecorded += delegate (System.Object s, EventArgs t)
            {
                SetActiveObj(false);
            };

            this.CameraController.OnStopRecorded += delegate (System.Object s, EventArgs t)
            {
                SetActiveObj(true);
            };

            this.CameraController.OnStratTakePhotoed += delegate (System.Object s, EventArgs t)
            {
                SetActiveObj(false);
            };

            this.CameraController.OnStopTakePhotoed += delegate (System.Object s, EventArgs t)
            {
                SetActiveObj(true);
            };
        }
    }

    /// <summary>
    /// Each event sets the state directly rather than toggling it, so a repeated start or stop
    /// leaves it unchanged; a missing object is skipped.
    /// </summary>
    private void SetActiveObj(bool flag)
    {
        if (NoviceBootTextCameraObj)
        {
            NoviceBootTextCameraObj.SetActive(flag);
        }
    }
}
