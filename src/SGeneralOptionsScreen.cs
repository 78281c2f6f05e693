/*
 * Top options screen: in the main menu it registers as the options UI's first screen, and closing
 * it hides the whole options menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class SGeneralOptionsScreen : SUIScreen
{
	public SGeneralOptionsScreen()
	{
		
	}
	public override void Start ()
	{
		base.Start ();
		if (Singleton.Instance.IsInMainMenu)
		{
			SMainMenuSingleton.Instance.MainMenuOptions.OptionsUI.SetInitialScreen (this);
		}
	}
	public override void CloseAndGoToPrevious ()
	{
		base.CloseAndGoToPrevious ();
		if (Singleton.Instance.IsInMainMenu)
		{
			SMainMenuSingleton.Instance.MainMenuOptions.HideOptions();
		}
	}
}
