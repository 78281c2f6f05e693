/*
 * Sound options screen that saves the options after returning to the previous screen.
 */
using UnityEngine;
using UnityEngine.UI;
public class SSoundOptionsScreen : SUIScreen {

	public override void Start ()
	{
		base.Start ();
	}

	public override void CloseAndGoToPrevious ()
	{
		base.CloseAndGoToPrevious ();
		Singleton.Instance.OptionsManager.SaveOptions ();
	}
}
