/*
 * Menu step for naming the boat: EnterModule shows the name UI and queues this object as input
 * receiver. Confirming writes the name and advances once the UI has hidden, and cancelling hides
 * it and returns; is_answered and canceling let only the first of the two act.
 */
using UnityEngine;

public class SBoatNameModule : SBasicMainMenuModule {

	private SUICustomizeBoatManager boat_ui;

	[SerializeField]
	private SSetBoatName boat_name_setter;

	private bool is_answered = false;

	private bool canceling = false;

	void Start () {
		boat_ui = Singleton.Instance.UICustomizeBoat;
	}

	public override void EnterModule ()
	{
		is_answered = false;
		canceling = false;

		base.EnterModule ();

		boat_ui.ShowCustomBoatNameUI(ModuleShowed);
		Singleton.Instance.InputManager.EnqueReceiver(gameObject);
	}

	/// <summary>
	/// Releasing the receiver and moving on wait for the hide callback, so input stays with this
	/// module until the UI is gone.
	/// </summary>
	public override void EXitModule ()
	{
		boat_ui.HideCustomBoaNametUI(UIBoatHideFinished);
		base.EXitModule ();
	}

	private void UIBoatHideFinished ()
	{
		Singleton.Instance.InputManager.DequeReceiver();
		SMainMenuSingleton.Instance.MainMenuNewGameLogic.GoNextModule();
	}



	public void OnInputButtonADown ()
	{
		LogicToNext ();
	}

	public void OnInputIntroDown ()
	{
		LogicToNext();
	}

	public override void OnInputExitDown ()
	{
		BackInput();
	}

	public override void OnInputCancelDown ()
	{
		BackInput();
	}

	private void BackInput ()
	{
		if (!canceling && !is_answered)
		{
			boat_ui.HideCustomBoaNametUI(ReturnToPrevious);
			canceling = true;
		}
	}

	private void ReturnToPrevious ()
	{
		Singleton.Instance.InputManager.DequeReceiver();
		PreviousModule();
	}

	private void LogicToNext ()
	{
		if (is_answered || canceling)
		{
			return;
		}
		is_answered = true;
		boat_name_setter.SetNameOnBoat();
		EXitModule ();
	}

}
