/*
 * Graphics screen that cancels graphics changes unless the whole menu closes.
 */
using UnityEngine;

public class SGraphicScreen : SUIScreen {

	public override void CloseScreen (bool _close_menu)
	{
		if (!_close_menu) {
			Singleton.Instance.OptionsManager.CancelGraphicChanges ();
		}
		base.CloseScreen (_close_menu);
	}
}
