/*
 * Opens the tweet intent page in the browser with the message appended as given, and hands UI
 * actions to a fill button.
 */
using UnityEngine;
using UnityEngine.Events;

public class SimpleTweet : MonoBehaviour {

	string msg;

	string tweet_url = "https://twitter.com/intent/tweet?text=";
	void Awake()
	{
		Singleton.Instance.SimpleTweetManager = this;
	}

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	public void Tweet( string _msg )
	{
		msg = _msg;

		Application.OpenURL(tweet_url + msg);
	}

	public void UITweet(UnityAction _action, SoloFilledButton _fillbutton)
	{
		// With no action, the fill button is never started.
		if (_action != null)
		{
			_fillbutton.StartLogic(_action, null, BUTTONS.BUTTON_SELECT);
		}
	}
}
