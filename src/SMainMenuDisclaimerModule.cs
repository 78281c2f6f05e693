using UnityEngine;
using System.Collections;

public class SMainMenuDisclaimerModule : SBasicMainMenuModule {
	
	// The type of the UI we want to show, and the one associated within the Logic and the Music.
			[SerializeField]
			private SMainMenuNewGameFlow.MAIN_MENU_STATE my_type;
			
	// A controller that hold all the required references for this UI.
			[SerializeField]
			private SUIDisclaimerController ui_disclaimer_controller;
			
	// A timer for the UI to show before disappearing.
			private IEnumerator timer_routine;
			private bool timer_started = false;
	
	// A skip way for the user to get to the Menu earlier.
			private bool skipped = false;
	
	// Inner logic for the canceling.
			private bool canceling = false;

	// A reference to how much should the timer count on showing.
			[SerializeField]
			private float time_showing_disclamer = 5f;

	private bool can_press_button = false;

		/// <summary>
		/// Input is refused until the show animation ends and StartTimer runs.
		/// </summary>
		public override void EnterModule ()
	{
		can_press_button = false;
	
		timer_started = false;
		skipped = false;
		canceling = false;

		base.EnterModule();
			
		Singleton.Instance.InputManager.EnqueReceiver(gameObject);

		ui_disclaimer_controller.ShowUI(StartTimer);
	
		ui_disclaimer_controller.CanvasLinked.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
	}
	
	/// <summary>
	/// Reached from both the timer and Skip through the HideUI callback.
	/// </summary>
	public override void EXitModule ()
	{	
		base.EXitModule();

		DisclaimerHidden();

		if (timer_routine != null)
		{
			StopCoroutine(timer_routine);
		}
		
		ui_disclaimer_controller.CanvasLinked.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
	}

	

		private void DisclaimerHidden ()
		{
			Singleton.Instance.InputManager.DequeReceiver();
			SMainMenuSingleton.Instance.MainMenuNewGameLogic.GoNextModule();
		}
	

	private void StartTimer ()
	{
		can_press_button = true;
		// StartTimer may be called more than once; only the first call per entry starts the timer.
		if (!timer_started)
		{
			timer_started = true;
			if (timer_routine != null)
			{
				StopCoroutine(timer_routine);
			}
			timer_routine = TimerSentence();
			StartCoroutine(timer_routine);
		}
	}
	
	/// <summary>
	/// Counts with Time.time, so a time scale of zero pauses the countdown.
	/// </summary>
	private IEnumerator TimerSentence ()
	{
		float time_started = Time.time;
		
		while (true)
		{
			yield return null;

			if (Time.time >= time_started + time_showing_disclamer)
			{
				ui_disclaimer_controller.HideUI(EXitModule);
				break;
			}
		}
	}

	public void OnInputButtonADown ()
	{
		if (!can_press_button)
		{
			return;
		}
		
		Skip();
	}

	public void OnInputClickDown ()
	{
		if (!can_press_button)
		{
			return;
		}
		Skip();
	}

	private void Skip ()
	{
		// Skip acts only once, and stops the timer so HideUI is not requested a second time.
		if (!skipped)
		{
			ui_disclaimer_controller.HideUI(EXitModule);
			skipped = true;
			if (timer_routine != null)
			{
				StopCoroutine(timer_routine);
			}
		}
	}
/// <summary>
/// Going back also stops the timer and input so the disclaimer cannot advance afterwards.
/// </summary>
public override void PreviousModule ()
	{
		if (timer_routine != null)
		{
			StopCoroutine(timer_routine);
		}
		
		ui_disclaimer_controller.CanvasLinked.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
		Singleton.Instance.InputManager.DequeReceiver();
		base.PreviousModule ();
	}
}
