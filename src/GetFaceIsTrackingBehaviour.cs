/*
 * Polls the face tracker every frame and decides which of two characters are shown and which
 * tracked face each follows. With one face, that face's identifier picks the character: identifier
 * 1 shows the frog on face 0, and identifier 2 shows only the beauty, which then gets face 0. With
 * two faces both are shown, with the frog on face 0 and the beauty on face 1. With any other count
 * both are hidden. The busy flags make a state write the face ids only on its first poll, and they
 * are reset when another state is entered.
 */
using UnityEngine;
using System.Collections;

public class GetFaceIsTrackingBehaviour : MonoBehaviour {

	public GameObject FrogObj;
	public GameObject BeautyObj;

	public GetMutilPeopleFaceIdBehaviour FrogGetMutilPeopleFaceIdBehaviour;
	public GetMutilPeopleFaceIdBehaviour BeautyGetMutilPeopleFaceIdBehaviour;

	private int trackCount ;
	private int _faceIdentifer_0 ;
	private bool _trackAll= false ;
	private bool _isBusyOne = false ;
	private bool _isBusyNone = false ;
	// Use this for initialization
	void Start () {
		StartCoroutine ("CheckTrackingDataCor");
	}

	IEnumerator CheckTrackingDataCor()
	{
		while (this.enabled) {
			// Yielding a plain value resumes the loop on the next frame, so tracking is checked
			// once per frame.
			yield return 5;
			trackCount = FaceunityWorker.fu_IsTracking ();
			switch(trackCount)
			{
			case 1:
				_faceIdentifer_0 = FaceunityWorker.fu_GetFaceIdentifier(0);
				switch(_faceIdentifer_0)
				{
				case 1:
					// Once this is set, an identifier change while one face stays tracked switches
					// visibility but does not rewrite the face ids.
					if(_isBusyOne == false)
					{
						_isBusyOne = true;
						FrogGetMutilPeopleFaceIdBehaviour.FaceId = 0;
						BeautyGetMutilPeopleFaceIdBehaviour.FaceId = 1;
					}
					if(FrogObj.activeSelf == false)
					{
						SetActiveObj(FrogObj,true);
					}
					
					if(BeautyObj.activeSelf == true)
					{
						SetActiveObj(BeautyObj,false);
					}
					
					
					break;
				case 2:
					if(_isBusyOne == false)
					{
						_isBusyOne = true;
						FrogGetMutilPeopleFaceIdBehaviour.FaceId = 1;
						BeautyGetMutilPeopleFaceIdBehaviour.FaceId = 0;
					}
					
					
					if(FrogObj.activeSelf == true)
					{
						SetActiveObj(FrogObj,false);
					}
					
					if(BeautyObj.activeSelf == false)
					{
						SetActiveObj(BeautyObj,true);
					}
					
					break;
				}
				
				_trackAll = false;
				_isBusyNone = false;
				break;
			case 2:
				if(_trackAll== false)
				{
					_trackAll = true;
					FrogGetMutilPeopleFaceIdBehaviour.FaceId = 0;
					BeautyGetMutilPeopleFaceIdBehaviour.FaceId = 1;
				}
				
				if(FrogObj.activeSelf == false)
				{
					SetActiveObj(FrogObj,true);
				}
				
				if(BeautyObj.activeSelf == false)
				{
					SetActiveObj(BeautyObj,true);
				}
				
				
				_isBusyOne = false;
				_isBusyNone = false;
				break;
			default:
				
				if(FrogObj.activeSelf == true)
				{
					SetActiveObj(FrogObj,false);
				}
				
				if(BeautyObj.activeSelf == true)
				{
					SetActiveObj(BeautyObj,false);
				}
				
				if(_isBusyNone == false)
				{
					_isBusyNone = true;
					FrogGetMutilPeopleFaceIdBehaviour.FaceId = 0;
					BeautyGetMutilPeopleFaceIdBehaviour.FaceId = 1;
				}
				
				_trackAll = false;
				_isBusyOne = false;
				_isBusyNone = false;
				break;
			}
		}
	}

	/// <summary>
	/// Null or destroyed objects are skipped.
	/// </summary>
	private void SetActiveObj(GameObject obj,bool isActive)
	{
		if (obj) {
			obj.SetActive (isActive);
		}
	
	}
}
