/*
 * Holds menu screens as direct children and routes menu input to the current screen's current
 * item. ShowContainer opens the initial and background screens, which each register themselves
 * from their Start, and enqueues this object as an input receiver. HideContainer closes every
 * child screen and dequeues it. While the container is shown, Update passes left-stick axes to the
 * current item each frame, and the OnInput methods forward directional moves, clicks and cancels.
 */
using UnityEngine;
using UnityEngine.UI;

public class SUIScreenContainer : MonoBehaviour {

	/// <summary>
	/// Applied to every SIMenuItem under the container in Start.
	/// </summary>
	[SerializeField]
	ColorBlock color_block_buttons;

	SUIScreen initial_screen;
	SUIScreen bg_screen;
	public SUIScreen BGScreen{
		// During play it returns the screen given to SetBGScreen; otherwise it returns the first
		// direct child with an SBackgroundScreen, or null.
		get{
			if( Application.isPlaying )
				return bg_screen;
			else{
				for (int i = 0; i < transform.childCount; i++) {
					if( transform.GetChild(i).GetComponent<SBackgroundScreen>() != null)
					{
						return transform.GetChild(i).GetComponent<SBackgroundScreen>();
					}
				}
				return null;
			}
		}
	}

	bool container_is_shown = false;

	SUIScreen actual_screen;
	/// <summary>
	/// Set by SUIScreen.OpenScreen on every open, so it follows the most recently opened screen.
	/// </summary>
	public SUIScreen ActualScreen{
		get { 
			return actual_screen; 
		}

		set { 
			actual_screen = value; 
		}
	}

	public virtual void Start () {
		SetColorInMenuItems ();
	}

	void SetColorInMenuItems(){
		SIMenuItem [] list_items = GetComponentsInChildren<SIMenuItem> (true);

		for (int i = 0; i < list_items.Length; i++) {
			list_items [i].SetColors (color_block_buttons);
		}
	}

	public void RefreshUIActualScreen(){
		ActualScreen.RefreshUI ();
	}

	public void SetBGScreen( SUIScreen _screen ){
		bg_screen = _screen;
	}
	float value_axis_horizontal_left;
	float value_axis_vertical_left;

	void Update(){
		if (container_is_shown) {
			value_axis_horizontal_left = Singleton.Instance.InputManager.GetAxisValue ("HorizontalLeft");
			value_axis_vertical_left = Singleton.Instance.InputManager.GetAxisValue ("VerticalLeft");

			if (ActualScreen.ActualMenuItem != null) {
				ActualScreen.ActualMenuItem.ReceiveHorizontalLeft (value_axis_horizontal_left);
				ActualScreen.ActualMenuItem.ReceiveVerticalLeft (value_axis_vertical_left);
			}
		}
	}
	public void SetInitialScreen( SUIScreen _screen ){
		initial_screen = _screen;
	}

	public virtual void ShowContainer(){
		container_is_shown = true;
		initial_screen.OpenScreen ();
		// SBackgroundScreen's OpenScreen only activates its canvas, so ActualScreen stays the
		// initial screen after both calls.
		bg_screen.OpenScreen ();
		Singleton.Instance.InputManager.EnqueReceiver (this.gameObject);
	}
	public virtual void HideContainer(){
		container_is_shown = false;
		CloseAllScreens ();
		Singleton.Instance.InputManager.DequeReceiver ();
	}

	public void ActivateCanvas(){
		ActualScreen.CanvasLinked.gameObject.SetActive (true);
		// Highlights the current item again after a sub-layout closes.
		ActualScreen.ActualMenuItem.Over ();
	}

	public void DeactivateCanvas(){
		ActualScreen.CanvasLinked.gameObject.SetActive (false);
	}

	public void CloseAllScreens(){
		for (int i = 0; i < this.transform.childCount; i++) {
			// Expects every direct child to carry an SUIScreen; each one is closed with
			// _close_menu true.
			this.transform.GetChild (i).GetComponent<SUIScreen> ().CloseScreen (true);
		}
	}

	public void OnInputLeftDown(){
		// With mouse input, directional presses are ignored.
		if (Singleton.Instance.InputManager.GetActualType () == InputManager.INPUT_TYPE.MOUSE) {
			return;
		}
		if (ActualScreen.ActualMenuItem != null) {
			ActualScreen.ActualMenuItem.MoveInput (DIRECTIONS.LEFT);
		}
	}

	public void OnInputRightDown(){
		if (Singleton.Instance.InputManager.GetActualType () == InputManager.INPUT_TYPE.MOUSE) {
			return;
		}
		if (ActualScreen.ActualMenuItem != null) {
			ActualScreen.ActualMenuItem.MoveInput (DIRECTIONS.RIGHT);
		}
	}

	public void OnInputUpDown(){
		if (Singleton.Instance.InputManager.GetActualType () == InputManager.INPUT_TYPE.MOUSE) {
			return;
		}
		if (ActualScreen.ActualMenuItem != null) {
			ActualScreen.ActualMenuItem.MoveInput (DIRECTIONS.UP);
		}
	}

	public void OnInputDownDown(){
		if (Singleton.Instance.InputManager.GetActualType () == InputManager.INPUT_TYPE.MOUSE) {
			return;
		}
		if (ActualScreen.ActualMenuItem != null) {
			ActualScreen.ActualMenuItem.MoveInput (DIRECTIONS.DOWN);
		}
	}

	public void OnInputButtonADown(){
		DoClick ();
	}

	void DoClick(){
		if (ActualScreen.ActualMenuItem != null) {
			ActualScreen.ActualMenuItem.Click ();
		}
	}

	public void OnInputButtonBDown(){
		Cancel ();
	}

	public void OnInputExitUp(){
		Cancel ();
	}

	public void OnInputCancelKeyboardUp(){
		Cancel ();
	}

	/// <summary>
	/// B, exit and keyboard cancel all go to the current item's Cancel.
	/// </summary>
	void Cancel(){
		if (ActualScreen.ActualMenuItem != null) {
			ActualScreen.ActualMenuItem.Cancel ();
		}
	}

	public void ForceShowAllFromEditor(){
		for (int i = 0; i < transform.childCount; i++) {
			if( transform.GetChild(i).GetComponent<SUIScreen>() != null)
			{
				transform.GetChild(i).GetComponent<SUIScreen>().ShowUIFromEditor();
			}
		}
	}

	public void ForceHideAllFromEditor(){
		for (int i = 0; i < transform.childCount; i++) {
			if( transform.GetChild(i).GetComponent<SUIScreen>() != null)
			{
				transform.GetChild(i).GetComponent<SUIScreen>().HideUIFromEditor();
			}
		}
	}
}
