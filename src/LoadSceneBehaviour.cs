/*
 * Asks for webcam permission at start and loads the Main scene half a second after it is granted.
 * If permission is refused, the coroutine ends and the current scene stays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneBehaviour : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		//加载
		StartCoroutine("RequestUserAuthorizationCor");
	}

	public IEnumerator RequestUserAuthorizationCor()
	{
		yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);

		if (Application.HasUserAuthorization(UserAuthorization.WebCam))
		{
			//延时时间.
			yield return new WaitForSeconds(0.5f);
			//启动新的场景
			SceneManager.LoadScene("Main");
		}
	}
}
