using UnityEngine;

/// <summary>
/// A screen kept open behind the others; opening it only shows its canvas and leaves the current
/// screen unchanged.
/// </summary>
public class SBackgroundScreen : SUIScreen {

    public override void Awake()
    {
        base.Awake();
    }
	public override void OpenScreen (SUIScreen _from_screen = null)
	{
        canvas_go.gameObject.SetActive(true);
	}

    public override void Start()
    {

		// Base Start refreshes the menu items; skipping it leaves them blocked.
		base.Start ();//APPLY BASE START TO REFRESH MENU ITEMS, OTHERWISE BLOCKED

		// A pause manager exists only in gameplay scenes, so its absence means the main menu.
		if (Singleton.Instance.PauseMenuManager != null) { //CHECK IF IN PAUSE
			Singleton.Instance.PauseMenuManager.PauseMenuUI.SetBGScreen (this);
		} else {
			SMainMenuSingleton.Instance.MainMenuOptions.OptionsUI.SetBGScreen( this );
		}
    }
}
