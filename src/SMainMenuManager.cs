/*
 * State machine for the main menu. Awake registers it in SMainMenuSingleton and marks the game as
 * being in the menu; Start enters the logo state, and other components call ChangeToState to reach
 * the default screen, new game, continue, options or exit. New game deletes the save folders and
 * files, asking for confirmation first when a save folder exists, then hands over to the new game
 * flow. Continue flags a load, ramps sound down, fades to black and loads scene 1 asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.IO;

public class SMainMenuManager : MonoBehaviour
{

    public enum MAIN_MENU_STATE
    {
        LOGO            = 0,
        DEFAULT         = 1,
        NEW_GAME        = 2,
        CONTINUE        = 3,
        OPTIONS         = 4,
        EXIT            = 5   
    }

    MAIN_MENU_STATE actual_menu_state;

    [SerializeField]
    SMainMenuLogoLogic logic_logo;

    [SerializeField]
    SMainMenuNewGameFlow new_game_flow;

    SMainMenuScreen main_menu_screen;

    [SerializeField]
    SMainMenuOptions main_menu_options;

    IEnumerator load_scene_rutine;

    void Awake()
    {
        // Registered in Awake so other components can reach the manager from their Start or later.
        SMainMenuSingleton.Instance.MainMenuManager = this;
        Singleton.Instance.IsInMainMenu = true;
        Debug.Log("IsInMainMenu == " + Singleton.Instance.IsInMainMenu);
    }

    // Use this for initialization
    void Start()
    {
        ChangeToState(MAIN_MENU_STATE.LOGO);

        // Fetched after entering LOGO, which does not need it; the DEFAULT state reached later
        // uses it.
        main_menu_screen = SMainMenuSingleton.Instance.MainMenuScreen;

        // Invoke and timed tweens use scaled time, so the scale is set back to normal speed here.
        Time.timeScale = 1;
        // Called by name after 0.2 seconds, so the string must match the method name.
        Invoke("LaunchSoundEventShowMainMenu", 0.2f);
    }

    void LaunchSoundEventShowMainMenu()
    {
        AkSoundEngine.PostEvent("EShowMainMenu", this.gameObject);
    }

    public void ChangeToState(MAIN_MENU_STATE _state_to_change)
    {
        switch (_state_to_change)
        {
            case MAIN_MENU_STATE.LOGO:

                logic_logo.EnterStateLogo();

                break;

            case MAIN_MENU_STATE.DEFAULT:
                main_menu_screen.EnterMainMenuScreen();
                break;

            case MAIN_MENU_STATE.NEW_GAME:
                DoLogicAsNewGame();
                break;

            case MAIN_MENU_STATE.CONTINUE:
                DoLogicAsContinue();
                break;

            case MAIN_MENU_STATE.OPTIONS:

                main_menu_options.ShowOptions();
                break;

            case MAIN_MENU_STATE.EXIT:

                // Confirming quits the application; cancelling returns to the default screen.
                Singleton.Instance.UIConfirmationScreen.ShowScreen(TYPE_CONFIRMATION_SCREEN.EXIT_GAME, ExitApplication, ChangeToMainMenu, false);
                
                break;
        }
    }

    void DoLogicAsNewGame() {

        // An existing save folder means progress would be lost, so the player confirms first;
        // without one the new game starts at once.
        if (Directory.Exists(Application.persistentDataPath + "/SaveData")) {
            Singleton.Instance.UIConfirmationScreen.ShowScreen(TYPE_CONFIRMATION_SCREEN.NEW_GAME, EnterNewGameFromConfirmationScreen, ChangeToMainMenu, true);
        }
        else {
            EnterNewGame();
        }
    }

    void DoLogicAsContinue() {
        Singleton.Instance.HasToLoad = true;
        // Master volume RTPC ramps to 0 over 2500 ms on an exponential curve before the scene
        // loads.
        AkSoundEngine.SetRTPCValue("Master_Vol_Slide", 0, null, 2500, AkCurveInterpolation.AkCurveInterpolation_Exp1);
        Singleton.Instance.SoundIsMutedWhileLoading = true;

        
        LoadScene();
    }

    public void LoadScene()
    {
        Singleton.Instance.IsInMainMenu = false;
        Singleton.Instance.UIFadeManager.FadeOut(0.25f, 1.5f, LoadAfterFade, BASIC_COLORS.BLACK);

        AkSoundEngine.PostEvent("EHideMainMenu", this.gameObject);
    }

    void LoadAfterFade() {
        // Guard keeps a repeated fade callback from starting a second load.
        if (load_scene_rutine == null)
        {
            load_scene_rutine = LoadAsyncLevel(1);
            StartCoroutine(load_scene_rutine);
        }
    }

    IEnumerator LoadAsyncLevel(int levelNumber)
    {
        // Polled once per frame until the load completes; the coroutine does nothing else.
        AsyncOperation operation = SceneManager.LoadSceneAsync(levelNumber);

        while (!operation.isDone)
        {
            yield return null;
        }
    }

    void EnterNewGameFromConfirmationScreen() {
        // Called by name one second after the confirmation.
        Invoke("EnterNewGame", 1);
    }

    /// <summary>
    /// Removes both save folders recursively and both .solo files, so the continue button finds no
    /// save afterwards.
    /// </summary>
    void EnterNewGame() {

        if (Directory.Exists(Application.persistentDataPath + "/SaveData"))
        {
            Directory.Delete(Application.persistentDataPath + "/SaveData", true);
        }

        if (Directory.Exists(Application.persistentDataPath + "/PolaroidData")) {

            Directory.Delete(Application.persistentDataPath + "/PolaroidData", true);

        }

        if (System.IO.File.Exists(Application.persistentDataPath + "/tinfor.solo")) {
            System.IO.File.Delete(Application.persistentDataPath + "/tinfor.solo");
        }

        if (System.IO.File.Exists(Application.persistentDataPath + "/tinfoa.solo"))
        {
            System.IO.File.Delete(Application.persistentDataPath + "/tinfoa.solo");
        }
                

        new_game_flow.StartNewGameFlow();
    }

    void ExitApplication()
    {
        Application.Quit();
    }

    void ChangeToMainMenu()
    {
        ChangeToState(MAIN_MENU_STATE.DEFAULT);
    }
}
