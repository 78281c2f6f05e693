/*
 * Base for main-menu screens: EnterModule subscribes RefreshInput to input changes and EXitModule
 * removes it, so overrides that call both bases keep them paired; PreviousModule asks the new-game
 * flow to step back.
 */
using UnityEngine;

public class SBasicMainMenuModule : MonoBehaviour {

	protected bool is_fully_showed = false;

	protected void ModuleShowed ()
	{
		is_fully_showed = true;
	}

	public virtual void EnterModule ()
	{
		Singleton.Instance.InputManager.OnInputChange.AddListener(RefreshInput);
	}

	public virtual void EXitModule ()
	{
		Singleton.Instance.InputManager.OnInputChange.RemoveListener(RefreshInput);
	}
	public virtual void RefreshInput ()
	{
			
	}

	public virtual void OnInputCancelDown ()
	{
	}

	public virtual void OnInputExitDown ()
	{

	}

	public virtual void PreviousModule ()
	{

		SMainMenuSingleton.Instance.MainMenuNewGameLogic.GoToPreviousModule();
	}
}
