/*
 * Base for docks that ask a yes/no question instead of docking or boarding. Entering range makes
 * this object the input receiver, places and shows the question, and listens for input. Pressing
 * any listed button while the question is fully hidden shows it again. Yes and No arrive through
 * button handlers while the question is fully shown. They block movement and pass the decision and
 * ReleasePlayer to the button's logic. Leaving range undoes the setup only if it is still active,
 * and a yes answer ends it for good.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Base class for docks that ask the player a question
/// </summary>
public class IODockQuestions : IODockObject {
	
	#region private vars
	/// <summary>
	/// Set on a negative answer but not read by the code here.
	/// </summary>
	bool has_to_relsease_input;
	protected bool afirmative_decision_taken;
	/// <summary>
	/// Guards both decisions; only a yes answer sets it, so No can be chosen repeatedly while Yes
	/// runs once.
	/// </summary>
	protected bool has_selected_answer = false;

	/// <summary>
	/// Tracks whether range setup is active so OutRange undoes it once, and not at all after a yes
	/// answer has already undone it.
	/// </summary>
	bool is_inside;

	bool is_ui_decision_shown = false;
	#endregion
	#region properties
	/// <summary>
	/// Returns null here; every subclass must supply its question UI before ShowUIQuestions or the
	/// button handlers run.
	/// </summary>
	protected virtual SUIBasicQuestion UILinked{
		get{
			return null;
		}
	}
	#endregion
	#region public methods

	/// <summary>
	/// Empty overrides switch off the inherited dock behaviour; the question appears from
	/// EnterRangeWithPlayer instead.
	/// </summary>
	public override void InteractWithPlayer(SCharacterManager _character){
	}

	public override void ShowUI(){
	}

	public override void InteractWithBoat(){
		
	}

	public override void EnterRangeWithPlayer(){
		base.EnterRangeWithPlayer ();

		Singleton.Instance.InputManager.EnqueReceiver (this.gameObject);
		ForcePlaceUI ();
		ShowUIQuestions();

		is_inside = true;
		Singleton.Instance.InputManager.OnSendInput.AddListener(ReceiveInput);
	}

	protected virtual void ForcePlaceUI(){
	}

	protected virtual void ShowUIQuestions(){
		UILinked.Show();
		is_ui_decision_shown = true;
	}

	protected virtual void HideUIQuestions(){
		UILinked.Hide();
		is_ui_decision_shown = false;
	}
		
	public override void OutRange(){
		if (is_inside) {
			Singleton.Instance.InputManager.DequeReceiver();
            HideUIQuestions();
			base.OutRange();
			is_inside = false;
			Singleton.Instance.InputManager.OnSendInput.RemoveListener(ReceiveInput);

			// Re-reads the current inputs into the character speed, since sprint or walk buttons
			// may have changed while input went to this object.
			Singleton.Instance.CharacterController.RefreshSpeedAsInputs(); // refresh velocities
		}
	}

	void ReceiveInput(string _input){
		if (UILinked.IsFullyHidden) {
			// Only these button presses reopen a hidden question; other inputs are ignored.
			if (_input == "OnInputButtonXDown" || _input == "OnInputButtonYDown" || _input == "OnInputButtonADown" || _input == "OnInputButtonBDown"
				 || _input == "OnInputNum2Down" || _input == "OnInputNum1Down"
				|| _input == "OnInputUseDown" || _input == "OnInputClickDown" || _input == "OnInputSecondaryClickDown" || _input == "OnInputFullScreenDown") {
				ShowUIQuestions();
			}
		}
	}
	#endregion
	#region interaction

	// because we want to delete this pooling, we need to transfer the input operations here
	public void OnInputTriggerRightDown(){
		Singleton.Instance.CharacterManager.RightTriggerPressed = true;
	}

	public void OnInputTriggerRightUp(){
		Singleton.Instance.CharacterManager.RightTriggerPressed = false;
	}

	public void OnInputSprintDown(){
		Singleton.Instance.CharacterManager.RightTriggerPressed = true;
	}

	public void OnInputSprintUp(){
		Singleton.Instance.CharacterManager.RightTriggerPressed = false;
		// Releasing sprint also restores the default speed of 4 and animation multiplier of 1.
		Singleton.Instance.CharacterController.Speed = 4f;
		Singleton.Instance.CharacterController.SpeedAnimationMultiplier = 1;
	}
	public void OnInputSlowWalkDown(){
		Singleton.Instance.CharacterManager.KeyboardWalking = true;
	}

	public void OnInputSlowWalkUp(){
		Singleton.Instance.CharacterManager.KeyboardWalking = false;
	}

    #region final island

	protected virtual void DoAfirmativeDecision(){
        if (has_selected_answer)
            return;

        has_selected_answer = true;
		// Clearing is_inside makes a later OutRange skip its cleanup, since receiver and listener
		// are removed here already. Hiding the question is left to the subclass.
		is_inside = false;
		Singleton.Instance.InputManager.DequeReceiver ();
		Singleton.Instance.InputManager.OnSendInput.RemoveListener (ReceiveInput);

        afirmative_decision_taken = true;

        ReleasePlayer ();
    }

	protected virtual void DoNegativeDecision(){
        if (has_selected_answer)
            return;
		// Hides the question but keeps the player in range with the receiver queued, so a button
		// press can bring the question back.
		HideUIQuestions();

        has_to_relsease_input = true;
		ReleasePlayer ();
	}
		
	IEnumerator WaitFrameToReleaseInput(){
		yield return null;
		Singleton.Instance.InputManager.DequeReceiver();
	}

	//						BUTTONS

	//	X - No

	public void OnInputButtonXDown()
	{
		if (UILinked.IsFullyShown) {
			BlockPlayer ();
			// DoNegativeDecision and ReleasePlayer are passed as callbacks; the button logic
			// decides when each runs.
			UILinked.ButtonNegative.StartLogic(DoNegativeDecision, ReleasePlayer, BUTTONS.BUTTON_X);
		}

	}

    public void OnInputNum2Down()
    {
        if (UILinked.IsFullyShown)
        {
            BlockPlayer();
            UILinked.ButtonNegative.StartLogic(DoNegativeDecision, ReleasePlayer, BUTTONS.BUTTON_NUM_2);
        }

    }


    //	Y - Yes

    public void OnInputButtonYDown()
	{
		if (UILinked.IsFullyShown){
			BlockPlayer ();
			// Both Y and keypad 1 go through the positive button, and both X and keypad 2 through
			// the negative one.
			UILinked.ButtonPositive.StartLogic(DoAfirmativeDecision, ReleasePlayer, BUTTONS.BUTTON_Y);
			
		}

	}

    public void OnInputNum1Down()
    {
        if (UILinked.IsFullyShown)
        {
            BlockPlayer();
            UILinked.ButtonPositive.StartLogic(DoAfirmativeDecision, ReleasePlayer, BUTTONS.BUTTON_NUM_1);

        }

    }

    public void OnInputButtonYUp()
    {
    }

    void BlockPlayer(){
		Singleton.Instance.CharacterManager.IsMovementBlocked = true;
	}

	void ReleasePlayer(){
		Singleton.Instance.CharacterManager.IsMovementBlocked = false;
	}
    #endregion
    #endregion
}
