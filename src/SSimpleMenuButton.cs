/*
 * A general menu button whose Click behavior is chosen by type_button. Loading, leaving to the
 * menu and quitting go through a confirmation screen with a callback, while graphics, game-option
 * and controller actions call their managers directly. The apply actions also replay an
 * "ApplyAnimation" trigger on a child Animator when one exists. Leaving to the menu fades out
 * first, then loads scene 0 and stops all sound. At start the child label is lowercased and any
 * '#' is removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SSimpleMenuButton : SBaseMenuItem
{
    [SerializeField]
    protected TYPE_SIMPLE_BUTTON type_button;

    protected Button linked_button;

    public override void Awake()
    {
        base.Awake();
        linked_button = GetComponent<Button>();
    }

    public override void Start()
    {
        base.Start();
        Text text_button = GetComponentInChildren<Text>();
        if(text_button != null)
        {
            text_button.text = text_button.text.ToLower();
            text_button.text = text_button.text.Replace("#", string.Empty);
        }
    }

    public override void Click()
    {
        switch (type_button)
        {
            case TYPE_SIMPLE_BUTTON.SAVE:
                break;
            case TYPE_SIMPLE_BUTTON.LOAD:
                Singleton.Instance.UIConfirmationScreen.ShowScreen(TYPE_CONFIRMATION_SCREEN.LOAD,Singleton.Instance.SaveManager.DoLoadFromMenu);
            break;
            case TYPE_SIMPLE_BUTTON.EXIT_MENU:
                Singleton.Instance.UIConfirmationScreen.ShowScreen(TYPE_CONFIRMATION_SCREEN.EXIT_TO_MENU, ExitMenuAfterFade);
                break;
            case TYPE_SIMPLE_BUTTON.APPLY_GRAPHICS:
                Singleton.Instance.OptionsManager.ApplyGraphicOptions();
				Animator anim = GetComponentInChildren<Animator>();
				if(anim != null)
				{
					// Resetting before setting clears a trigger still pending from an earlier
					// click, so each click queues one play.
					anim.ResetTrigger ("ApplyAnimation");
					anim.SetTrigger ("ApplyAnimation");
				}
                // The analytics event reports the quality level as text and reads it after the
                // options were applied.
                Singleton.Instance.AnalyticsManager.SendCustomEvent("QualityGraphicsApplied", new Dictionary<string, object> { { "Quality", Singleton.Instance.OptionsManager.OptionsData.GraphicOptions.GetQualitySettings().ToString() } });
            break;
            case TYPE_SIMPLE_BUTTON.RESET_GRAPHICS:
                Singleton.Instance.OptionsManager.ResetGraphicOptionsAsDefault();
            break;
            case TYPE_SIMPLE_BUTTON.CONTROL_LAYOUT:
				// The controller layout receives HideControlLayout as its callback, and the pause
				// menu then shows its layout view.
				Singleton.Instance.UIControllerLayout.ShowControllerUI(false,Singleton.Instance.PauseMenuManager.PauseMenuUI.HideControlLayout);
				Singleton.Instance.PauseMenuManager.PauseMenuUI.ShowControlLayout();
                break;
            case TYPE_SIMPLE_BUTTON.EXIT_APPLICATION:
                Singleton.Instance.UIConfirmationScreen.ShowScreen(TYPE_CONFIRMATION_SCREEN.EXIT_GAME, ExitApplication);
            break;
            case TYPE_SIMPLE_BUTTON.RESET_GAME_OPTIONS:
                Singleton.Instance.OptionsManager.ResetGameOptionsAsDefault();
                break;
            case TYPE_SIMPLE_BUTTON.APPLY_CUSTOM_CONTROLLER:
                Singleton.Instance.InputManager.SetCustomConfigurationControllerAsActual();
				Animator animator = GetComponentInChildren<Animator>();
				if(animator != null)
				{
					animator.ResetTrigger ("ApplyAnimation");
					animator.SetTrigger ("ApplyAnimation");
				}
                break;
            case TYPE_SIMPLE_BUTTON.RUN_CONTROLLER_CONFIGURATOR:
                Singleton.Instance.InputManager.BlockFrameInput();
                Singleton.Instance.InputManager.ControllerConfigurator.StartConfiguration();
                break;
            case TYPE_SIMPLE_BUTTON.RESET_CONTROLLER_CONFIGURATION:
                Singleton.Instance.InputManager.ControllerConfigurator.ResetConfiguration();
                break;

        }
    }

    private void ExitApplication()
    {
        Application.Quit();
    }

	private void ExitMenuAfterFade()
	{
        // The scene change is handed to the fade manager as a callback instead of running here.
        Singleton.Instance.UIFadeManager.FadeOut(0, 1, ExitToMenu, BASIC_COLORS.BLACK);

	}

	private void ExitToMenu()
    {
		// Loads the scene at build index 0, then stops every sound through AkSoundEngine.
		SceneManager.LoadScene (0);
		AkSoundEngine.StopAll();
	}
}
