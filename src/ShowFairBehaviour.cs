/*
 * Each IsEnableSXSS3 call flips IsOn, since XOR with true inverts it, and passes the new value to
 * EnableSXSS3.
 */
using UnityEngine;

public class ShowFairBehaviour : MonoBehaviour
{
    public bool IsOn = true;

    void Start()
    {

    }

    public void IsEnableSXSS3()
    {
        bool bIsType = true;
        IsOn ^= bIsType;
        EnableSXSS3(IsOn);
    }

    private void EnableSXSS3(bool flag)
    {
    
    }
}
