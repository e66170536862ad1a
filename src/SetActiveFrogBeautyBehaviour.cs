/*
 * Shows characters by the tracked face count, once in Start and then once per frame. One face
 * shows only the frog, two faces show both, and any other count hides both. Which face is which is
 * never checked.
 */
using UnityEngine;
using System.Collections;

public class SetActiveFrogBeautyBehaviour : MonoBehaviour {


	public GameObject FrogObj;
	public GameObject BeautyObj;
	
	private int trackCount ;
	// Use this for initialization
	void Start () 
	{
		SetActiveAction ();
		StartCoroutine ("SetActiveObjCor");
	}

	IEnumerator SetActiveObjCor()
	{
		while (this.enabled) {
			// Yielding a plain value resumes the loop on the next frame.
			yield return 5;
			SetActiveAction();
		}

	}

	private void SetActiveAction()
	{
		trackCount = FaceunityWorker.fu_IsTracking ();
		if (trackCount == 1) {
			if(FrogObj.activeSelf == false)
			{
				SetActiveObj(FrogObj,true);
			}
			
			if(BeautyObj.activeSelf == true)
			{
				SetActiveObj(BeautyObj,false);
			}
		} else if (trackCount == 2) {
			
			if(FrogObj.activeSelf == false)
			{
				SetActiveObj(FrogObj,true);
			}
			
			if(BeautyObj.activeSelf == false)
			{
				SetActiveObj(BeautyObj,true);
			}
			
		} else {
			if(FrogObj.activeSelf == true)
			{
				SetActiveObj(FrogObj,false);
			}
			
			if(BeautyObj.activeSelf == true)
			{
				SetActiveObj(BeautyObj,false);
			}
		}

	}

	private void SetActiveObj(GameObject obj,bool isActive)
	{

		// Null or destroyed objects are skipped.
		if (obj) {
			obj.SetActive (isActive);
		}
		
	}
}
