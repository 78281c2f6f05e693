/*
 * Runs the in-game pause menu. Awake registers it on the singleton, Start subscribes to the input
 * manager, and start or pause input opens or closes the menu when game and character states allow.
 * Entering sets timeScale to 0, shows the UI container, hides the HUD and speech bubbles, and fits
 * raycasters and cursor to the input type. Exiting reverses these steps. PauseMenuUI is assigned
 * by SPauseMenuManagerUI.Start, and the showing_* flags stop the start button from closing the
 * menu while a sub-layout is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SPauseMenuManager : MonoBehaviour {
	
	/// <summary>
	/// Set by SPauseMenuManagerUI when a sub-layout opens; while any of these is true, the start
	/// button does not close the menu.
	/// </summary>
	public bool showing_controls_layout = false;
	public bool showing_twitter_layout = false;
	public bool showing_remap_controller = false;

	private SPauseMenuManagerUI pause_UI;
	public SPauseMenuManagerUI PauseMenuUI {

		get { 
			return pause_UI; 
		}

		set { 
			pause_UI = value; 
		}
	}

	private bool is_in_pause;
	public bool IsInPause{
		get { 
			return is_in_pause; 
		}
		set{ 
			is_in_pause = value; 
		}
	}

	/// <summary>
	/// Filled lazily on the first SetEnabledRaycasters call, once pause_UI has been assigned from
	/// outside.
	/// </summary>
	private List<GraphicRaycaster> list_raycaster = new List<GraphicRaycaster>();

	/// <summary>
	/// When false, CheckIfCanOpenMenu refuses every open request.
	/// </summary>
	private bool is_allowed_to_pause = true;

	public bool IsAllowedToOpenMenu{
		get { 
			return is_allowed_to_pause; 
		}
		set{ 
			is_allowed_to_pause = value; 
		}
	}


	void Awake(){
		Singleton.Instance.PauseMenuManager = this;
	}

	void InitializeRaycatsers(){
		// Passing true includes inactive children, so raycasters under hidden screens are toggled
		// too.
		list_raycaster.AddRange ( pause_UI.GetComponentsInChildren<GraphicRaycaster> (true));
	}
	// Use this for initialization
	void Start () {
		Singleton.Instance.InputManager.OnSendInput.AddListener (ReceiveInput);
		Singleton.Instance.InputManager.OnInputChange.AddListener (InputChanged);

		AkSoundEngine.SetState ("Menu", "Play");
	
	}

	void ReceiveInput( string _input ){
		// Input is handled only in the NORMAL state; other states never open or close the pause menu
		// here.
		if (Singleton.Instance.StateMachine.actual_state == GAME_STATE.NORMAL) {

			//FAILSAFE PAUSE: input is ignored while the twitter options are open

			if (Singleton.Instance.UITwitterManager.isTwitterOpen) {
				return;
			}

			// Start toggles: it opens the menu when not paused (if allowed) and closes it when
			// paused, unless a sub-layout is showing.
			if (string.Equals (_input, "OnInputStartDown")) {
				if (!is_in_pause) {
					if (CheckIfCanOpenMenu ()) {
						EntersPauseMenu ();
					}
				} else if (!showing_controls_layout && !showing_twitter_layout && !showing_remap_controller) {
					ClosePauseMenu ();
				}
			}

			// SELECT
			if (string.Equals (_input, "OnInputPauseUp")) {
				// The pause button only opens the menu and never closes it.
				if (!is_in_pause) {
					if (CheckIfCanOpenMenu ()) {
						EntersPauseMenu ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Opening is allowed only when the flag is set, the character is in NORMAL, PARACHUTE, GUITAR
	/// or SWIM, and is not carrying something. For example, NORMAL while holding a CARRY object
	/// gives false.
	/// </summary>
	bool CheckIfCanOpenMenu(){
		if (!IsAllowedToOpenMenu) {
			return false;
		}
		if (Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.NORMAL ||
			Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.PARACHUTE ||
			Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.GUITAR ||
			Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.SWIM) {
		} else {
			return false;
		}
		if (Singleton.Instance.CharacterManager.EquipManager.HasObjectEquipped && 
			(Singleton.Instance.CharacterManager.EquipManager.ActualState.MyState == SCharacterEquipState.TYPE_EQUIPPED.CARRY)){
			return false;
		}
		return true;

	}

	public void ClosePauseMenu() {
		is_in_pause = false;
		ExitsPauseMenu();
	
		// With mouse input, the input manager is told to ignore the next input after the menu
		// closes.
		if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.MOUSE) {
			Singleton.Instance.InputManager.IgnoreNextInput ();
		}
		AkSoundEngine.PostEvent ("EStartMenu",gameObject);
		AkSoundEngine.SetState ("Menu", "Play");

	}

	public void EntersPauseMenu(){
		is_in_pause = true;
		Time.timeScale = 0;
		PauseMenuUI.ShowContainer ();

		Singleton.Instance.UI_Manager.HideAllUI ();
		Singleton.Instance.SpeechBubbleManager.HideAllSpeechBubbles ();
		AdjustToInputType ();
		AkSoundEngine.PostEvent ("EStartMenu",gameObject);
		AkSoundEngine.SetState ("Menu", "Pause");
	}

	public void ExitsPauseMenu(){
		// Resets timeScale to 1, not to any value it had before pausing.
		Time.timeScale = 1;
		PauseMenuUI.HideContainer ();
		Singleton.Instance.UI_Manager.ShowAllUI ();
		Singleton.Instance.SpeechBubbleManager.ShowAllSpeechBubbles ();
		Singleton.Instance.CursorManager.CursorActive = false;
	}

	IEnumerator ShowPauseMenu(){
		yield return new WaitForSeconds (0.5f);
		PauseMenuUI.ShowContainer ();
	}

	public void DebugSave(){
		Debug.Log ("Save");
	}

	void InputChanged(){
		// Only adjusts while paused; otherwise EntersPauseMenu sets everything up on the next
		// open.
		if (is_in_pause) {
			AdjustToInputType ();
		}
	}

	void AdjustToInputType() {
		// Mouse input turns raycasters and cursor on and hull images off; any other input does the
		// reverse.
		if ( Singleton.Instance.InputManager.GetActualType () == InputManager.INPUT_TYPE.MOUSE) {
			SetEnabledRaycasters (true);
			Singleton.Instance.CursorManager.CursorActive = true;
			pause_UI.SetActiveHullsImages (false);
		} else {
			SetEnabledRaycasters (false);
			Singleton.Instance.CursorManager.CursorActive = false;
			pause_UI.SetActiveHullsImages (true);
		}
	}

	void SetEnabledRaycasters(bool _value){
		// An empty list triggers a fresh search, so if no raycasters exist the search repeats on
		// each call.
		if (list_raycaster.Count == 0) {
			InitializeRaycatsers ();
		}
		for (int i = 0; i < list_raycaster.Count; i++) {
			list_raycaster [i].enabled = _value;
		}
	}
}
