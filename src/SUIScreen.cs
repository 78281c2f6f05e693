/*
 * One menu screen with a child canvas and an index into its active menu items. Awake finds the
 * canvas, and Start switches it on then off and collects the items. OpenScreen shows the canvas,
 * refreshes items and option values, makes this screen the ActualScreen of the pause or main-menu
 * container, and with a gamepad highlights the first item. CloseAndGoToPrevious reopens the screen
 * that opened this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SUIScreen : MonoBehaviour {

	/// <summary>
	/// Stored only when OpenScreen gets a non-null argument, so reopening through
	/// CloseAndGoToPrevious, which passes null, keeps the earlier back link.
	/// </summary>
	SUIScreen from_screen;
	protected Canvas canvas_go;
	public Canvas CanvasLinked{
		get { 
			return canvas_go; 
		}
	}

	List<SBaseMenuItem> list_menu_items = new List<SBaseMenuItem>();

	/// <summary>
	/// Index into list_menu_items; reset to 0 on every open.
	/// </summary>
	int index_actual_item = 0;

	SIMenuItem actual_menu_item;
	public SIMenuItem ActualMenuItem{
		get { 
			return actual_menu_item; 
		}
	}

	public virtual void Awake(){
		canvas_go = GetComponentInChildren<Canvas> (true);
    }

    public virtual void Start () {

		//PRECALCULATED REFERENCES
		canvas_go.gameObject.SetActive (true);
		// Whatever state the canvas had in the scene, it is inactive after Start.
		canvas_go.gameObject.SetActive (false);

		RefreshMenuItems ();
	}

	void RefreshMenuItems(){
		list_menu_items.Clear ();
		list_menu_items.AddRange ( GetComponentsInChildren<SBaseMenuItem> (true));

		// Drops items whose is_active is false, iterating backwards so RemoveAt skips nothing.
		for (int i = list_menu_items.Count - 1; i >= 0; i--) {
			if (list_menu_items [i].is_active == false) {
				list_menu_items.RemoveAt (i);
			}
		}
	}

	public virtual void OpenScreen(SUIScreen _from_screen = null){
		canvas_go.gameObject.SetActive (true);
		RefreshMenuItems ();
		// The options manager flag is true only while RefreshUI runs.
		Singleton.Instance.OptionsManager.IsRefreshingScreen = true;
		RefreshUI ();
		Singleton.Instance.OptionsManager.IsRefreshingScreen = false;


        if (Singleton.Instance.PauseMenuManager != null)
        {
			Singleton.Instance.PauseMenuManager.PauseMenuUI.ActualScreen = this;
        }
		else
		{
			SMainMenuSingleton.Instance.MainMenuOptions.OptionsUI.ActualScreen = this;
		}

	
		// Every item is unhighlighted and the first is selected. Only with a gamepad is it
		// highlighted, once now and again 0.2 s later through RefreshOver, which replaces any
		// pending run.
		if (list_menu_items.Count > 0) {
			for (int i = 0; i < list_menu_items.Count; i++) {
				list_menu_items [i].OverOff ();
			}
			index_actual_item = 0;
			actual_menu_item = list_menu_items[ index_actual_item ];
			if (Singleton.Instance.InputManager.GetActualType () == InputManager.INPUT_TYPE.GAMEPAD) {
				actual_menu_item.Over ();
				if (refresh_over_rutine != null) {
					StopCoroutine (refresh_over_rutine);
				}
				refresh_over_rutine = RefreshOver ();
				StartCoroutine (refresh_over_rutine);
			}
		}

		if (_from_screen != null) {
			from_screen = _from_screen;
		}
	}

	IEnumerator refresh_over_rutine;
	IEnumerator RefreshOver(){
		yield return new WaitForSeconds (0.2f);
		Debug.Log ("Refresh over rutine");
		ActualMenuItem.Over ();
	}

	/// <summary>
	/// The base ignores _close_menu; SGraphicScreen reads it.
	/// </summary>
	public virtual void CloseScreen( bool _close_menu = false ){
		if (ActualMenuItem != null)
        {
			ActualMenuItem.OverOff ();
		}
		if (refresh_over_rutine != null) {
			StopCoroutine (refresh_over_rutine);
			refresh_over_rutine = null;
		}
		canvas_go.gameObject.SetActive (false);
	}

	public virtual void CloseAndGoToPrevious(){
		if (from_screen != null) {
			CloseScreen ();
			from_screen.OpenScreen ();
		}
	}

	public void GoNextItem(){
		// No wrap-around: with 3 items and the index at 2, the check 3 < 3 fails and nothing
		// changes.
		if (index_actual_item + 1 < list_menu_items.Count) {
			index_actual_item++;
			ActualMenuItem.OverOff ();
			actual_menu_item = list_menu_items [index_actual_item];
			ActualMenuItem.Over ();
			AkSoundEngine.PostEvent ("EUIButtonDown",gameObject);
		}
	}

	public void GoPrevItem(){
		if (index_actual_item - 1 >= 0) {
			index_actual_item--;
			ActualMenuItem.OverOff ();
			actual_menu_item = list_menu_items [index_actual_item];
			ActualMenuItem.Over ();
			AkSoundEngine.PostEvent ("EUIButtonUp",gameObject);
		}
	}

	public void RefreshUI(){
		SOptionMenuItem [] list_option_accessible = GetComponentsInChildren<SOptionMenuItem> (true);
		for (int i = 0; i < list_option_accessible.Length; i++) {
			list_option_accessible [i].SetUIAsOptions ();
		}
	}
	//CREATOR
	public void ShowUIFromEditor(){
		// Hides every screen under the parent container, then shows the background canvas and this
		// screen's canvas.
		transform.parent.GetComponent<SUIScreenContainer> ().ForceHideAllFromEditor ();
		transform.parent.GetComponent<SUIScreenContainer>().BGScreen.GetComponentInChildren<Canvas>(true).gameObject.SetActive(true);
		transform.GetComponentInChildren<Canvas> (true).gameObject.SetActive (true);
	}

	public void HideUIFromEditor(){
		transform.GetComponentInChildren<Canvas> (true).gameObject.SetActive (false);
	}

}
