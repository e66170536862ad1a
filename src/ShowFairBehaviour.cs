/*
 * Each IsEnableSXSS3 call flips IsOn, since XOR with true inverts it, and passes the new value to
 * EnableSXSS3, which shows the beautification items through the scene's MiniCam when on and
 * clears them when off.
 */
using NatCamU.Examples;
using UnityEngine;

public class ShowFairBehaviour : MonoBehaviour
{
    public bool IsOn = true;

    void Start()
    {

    }

    public void IsEnableSXSS3()
    {
        IsOn ^= true;
        EnableSXSS3(IsOn);
    }

    private void EnableSXSS3(bool flag)
    {
        MiniCam miniCam = FindObjectOfType<MiniCam>();
        if (miniCam == null)
        {
            return;
        }

        if (flag)
        {
            miniCam.ResetSetFair();
        }
        else
        {
            miniCam.ClearFair();
        }
    }
}
