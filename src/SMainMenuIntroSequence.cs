/*
 * Runs the intro as one step of the new-game flow and ends it by loading the scene. Entering
 * starts the intro manager, registers this object for input and for the intro-finished event, and
 * fades in the skip button. The scene loads through the manager's LoadScene, either when the
 * finished event fires or when the player skips.
 */
using UnityEngine;
using UnityEngine.Events;

public class SMainMenuIntroSequence : SBasicMainMenuModule
{
    // Intro Behavior Logic
    [SerializeField]
    private SMainMenuIntroManager intro_manager;

    // Intro Panel UI 
    private bool has_skip = false;
    
    public GameObject panel_skip_button = null;
    private SoloFilledButton button_skip;

    /// <summary>
    /// The skip button component is looked up once here, and the A-button handler relies on it.
    /// </summary>
    private void Awake()
    {
        //Get Solo Filled Button
        if (panel_skip_button != null)
        {
            button_skip = panel_skip_button.GetComponentInChildren<SoloFilledButton>();
        }
    }

    public override void EnterModule()
    {
        base.EnterModule();
        intro_manager.StartIntro();
        Singleton.Instance.InputManager.EnqueReceiver(gameObject);

        //Add listeners
        intro_manager.OnIntroFinished.AddListener(IntroIsFinished);

        //Skip Button UI
        ShowSkipButton();
    }

    public override void EXitModule()
    {
        base.EXitModule();
        SMainMenuSingleton.Instance.MainMenuManager.LoadScene();
    }

    #region Skip Button Methods

    public void ShowSkipButton()
    {
        panel_skip_button.GetComponent<AlphaTweens>().FromAlphatoTarget(0, 1, 1, 0, null);
    }

    #endregion

    public void IntroIsFinished()
    {
        EXitModule();
    }

    #region Input Methods

    /// <summary>
    /// Until a skip has happened, A hands the skip button its logic with SkipIntro as the callback.
    /// </summary>
    public void OnInputButtonADown()
    {
        if (!has_skip)
        {
            button_skip.StartLogic(SkipIntro,null, BUTTONS.BUTTON_A);
        }
    }

    public void OnInputSkipIntroDown()
    {
        SkipIntro();
    }

    private void SkipIntro()
    {
        has_skip = true;
        SMainMenuSingleton.Instance.MainMenuManager.LoadScene();
    }

    #endregion
}
