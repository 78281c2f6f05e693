/*
 * Menu button that logs the player in or out of a linked tweet account and keeps its label in step
 * with the login state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class STwitterButtonMenu : SSimpleMenuButton
{
	public STwitterButtonMenu()
	{

	}
	public override void OnEnable ()
	{
		// Skipped in the editor and in the main menu; the logout label gets the username appended
		// directly.
		if (Application.isPlaying && !Singleton.Instance.IsInMainMenu)
		{
			if (Singleton.Instance.TweetManager.CheckAuthorizationStatus ())
			{
				string username = Singleton.Instance.TweetManager.GetUserName ();
				linked_button.GetComponentInChildren<Text> ().text = Singleton.Instance.TextManager.GetText ("ui", "logout_twitter") + username;
			}
			else
			{
				linked_button.GetComponentInChildren<Text>().text = Singleton.Instance.TextManager.GetText("ui", "login_twitter");
			}
		}
	}
	public override void Awake ()
	{
		base.Awake ();
		type_button = TYPE_SIMPLE_BUTTON.TWITTER;
	}
	public override void Start ()
	{
		base.Start ();
	}
	override public void Click()
	{
		// When not authorised, it shows the layout and starts authorisation, with
		// HideTwitterLayout as the callback that closes it afterwards.
		if (!Singleton.Instance.TweetManager.CheckAuthorizationStatus ())
		{
			Singleton.Instance.PauseMenuManager.PauseMenuUI.ShowTwitterLayout ();
			Singleton.Instance.UITwitterManager.StartTweetAuthorizationLogic (true, Singleton.Instance.PauseMenuManager.PauseMenuUI.HideTwitterLayout);
		}
		else
		{
			Singleton.Instance.TweetManager.DeleteTwitterData ();
			linked_button.GetComponentInChildren<Text> ().text = Singleton.Instance.TextManager.GetText ("ui", "login_twitter");
			return;
		}
	}
}
