/*
 * Fills the input field with the tweet manager's hashtag on its first selection after each enable,
 * and leaves later selections untouched.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SInputFieldHastagController : MonoBehaviour, ISelectHandler {

	private bool first_click;


	private void OnEnable(){
		first_click = false;
	}


	public void OnSelect(BaseEventData eventData){
		if (!first_click) {
			first_click = true;
			GetComponent<InputField> ().text = Singleton.Instance.TweetManager.twitter_hashtag;
		}
	}
}
