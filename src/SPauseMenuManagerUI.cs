/*
 * Pause-menu screen container. In Start it registers itself as the pause manager's PauseMenuUI
 * (outside the main menu) and caches the child images tagged "Hull" for SetActiveHullsImages to
 * toggle. Showing and hiding also set the singleton's pause-UI flag. The layout methods set the
 * manager's showing_* flags and hide or restore the current screen's canvas.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SPauseMenuManagerUI : SUIScreenContainer {

	private List<Image> list_hull_images = new List<Image>();

	public override void Start ()
	{
		base.Start ();

		if (!Singleton.Instance.IsInMainMenu) {
			Singleton.Instance.PauseMenuManager.PauseMenuUI = this;
		}

		list_hull_images.AddRange (GetComponentsInChildren<Image> (true));

		// Iterates backwards so that RemoveAt does not skip the element after a removed one.
		for (int i = list_hull_images.Count - 1; i >= 0; i--) {
			if (!list_hull_images [i].gameObject.CompareTag ("Hull")) {
				list_hull_images.RemoveAt (i);
			}
		}
	}

	public override void ShowContainer(){
		base.ShowContainer ();
		Singleton.Instance.IsShowingPauseMenuUI = true;
	}

	public override void HideContainer(){
		base.HideContainer ();
		Singleton.Instance.IsShowingPauseMenuUI = false;
	}

	public void ShowControlLayout(){
		Singleton.Instance.PauseMenuManager.showing_controls_layout = true;
		// The canvas is hidden while the flag keeps the start button from closing the menu.
		DeactivateCanvas ();
	}

	public void HideControlLayout(){
		Singleton.Instance.PauseMenuManager.showing_controls_layout = false;
		ActivateCanvas ();
	}

	public void ShowTwitterLayout(){
		Singleton.Instance.PauseMenuManager.showing_twitter_layout = true;
		DeactivateCanvas ();
	}

	public void HideTwitterLayout(){
		Singleton.Instance.PauseMenuManager.showing_twitter_layout = false;
		ActivateCanvas ();
	}

	/// <summary>
	/// Searches inactive children too, and adds SFixOverProblem only where it is missing, so
	/// repeated calls add no duplicates.
	/// </summary>
	public void AddFixScriptToButtons(){
		Selectable [] list_buttons = GetComponentsInChildren<Selectable> (true);

		for (int i = 0; i < list_buttons.Length; i++) {
			if (list_buttons [i].GetComponent<SFixOverProblem> () == null) {
				list_buttons [i].gameObject.AddComponent<SFixOverProblem> ();
			}
		}
	}

	public void SetActiveHullsImages( bool _value ){
		for (int i = 0; i < list_hull_images.Count; i++) {
			list_hull_images [i].enabled = _value;
		}
	}
}
