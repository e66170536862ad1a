/*
 * Writes one fixed log line through Debuger when the object starts.
 */
using UnityEngine;

public class TestLog : MonoBehaviour {


	// Use this for initialization
	void Start () {

        Debuger.Log("我是BluChat App");
	}
}
