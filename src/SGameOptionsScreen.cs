/*
 * Game options screen that saves the options after going back.
 */
using UnityEngine;

public class SGameOptionsScreen : SUIScreen {

	public override void CloseAndGoToPrevious ()
	{
		base.CloseAndGoToPrevious ();
		Singleton.Instance.OptionsManager.SaveOptions ();
	}
}
