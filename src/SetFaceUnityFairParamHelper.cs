using UnityEngine;

public class SetFaceUnityFairParamHelper : MonoBehaviour
{
	public float fuColorLevel = 0;

	// Use this for initialization
	void Start()
	{
	}
}
