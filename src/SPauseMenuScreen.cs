/*
 * Root pause screen: it registers as the initial screen outside the main menu, and backing out
 * plays a sound and closes the whole pause menu even when no previous screen is stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class SPauseMenuScreen : SUIScreen {

    public override void Start()
    {
		base.Start ();
		if (!Singleton.Instance.IsInMainMenu) {
			Singleton.Instance.PauseMenuManager.PauseMenuUI.SetInitialScreen (this);
		}
    }

	// Update is called once per frame
	void Update () {
	
	}

	public override void CloseAndGoToPrevious ()
	{
		AkSoundEngine.PostEvent ("EUIButtonBack",gameObject);
		Debug.Log ("Sound button back");
		base.CloseAndGoToPrevious ();
		if (!Singleton.Instance.IsInMainMenu) {
			Singleton.Instance.PauseMenuManager.ClosePauseMenu ();
		}
	}
}
