/*
 * Writes voice message text to a UI Text or empties it. If no Text is assigned, Start takes the
 * one on this object, and both calls do nothing when there is still none.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowVoiceMessage : MonoBehaviour {

    public Text _txt;

	// Use this for initialization
	void Start () {
	    
        if(_txt == null)
        {
            _txt = GetComponent<Text>();
        }
	
	}

    public void ShowVoiceMessageInfo(string message)
    {
        if (_txt != null)
        {
            _txt.text = message;
        }
    }

    public void ClearVoiceMessageInfo()
    {
        if (_txt != null)
        {
            _txt.text = string.Empty;
        }
    }
}
