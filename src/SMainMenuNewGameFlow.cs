/*
 * Drives the new-game menu as an ordered list of modules, entering one at a time and loading the
 * scene after the last. Modules call GoNextModule or GoToPreviousModule when they finish hiding.
 * index_actual_module is the shared cursor that ClickOnAnswer and GetCurrentModule read to route
 * clicks and back presses to the module on screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class SMainMenuNewGameFlow : MonoBehaviour
{
    bool game_starting = false;

    public enum MAIN_MENU_STATE
    {
        QA_GENDER = 0,
        QA_LOVER = 1,
        SETNAME =2,
        QA_BRANCH = 3,
        CAMERAANIMATION = 4,
        SENTENCES = 5,
        APPEARENCE = 6,
        DISCLAIMER = 7
    }

    bool skipping_intro = false;
    MAIN_MENU_STATE current_intro_state;
    int index_actual_module = 0;

    // Back button UI
    [SerializeField]
    private SUIMainMenuBackButton back_button;
    public SUIMainMenuBackButton BackButtonUI => back_button;

    public float fade_duration = 1f;
    [SerializeField]
    private List<SBasicMainMenuModule> list_modules_menu = new List<SBasicMainMenuModule>();

    private void Awake()
    {
        SMainMenuSingleton.Instance.MainMenuNewGameLogic = this;
    }

    void Start()
    {
        Singleton.Instance.UIIntro.MainMenuController = this;

        // The serialized list is replaced by the child modules in hierarchy order, skipping
        // inactive ones, so child order defines the flow order.
        list_modules_menu.Clear();
        list_modules_menu.AddRange(GetComponentsInChildren<SBasicMainMenuModule>());
    }

    #region Manager Methods

    public void StartNewGameFlow()
    {
        list_modules_menu[0].EnterModule();
    }

    /// <summary>
    /// Past the end, the scene loads instead. With three modules, index 2 gives 3 &lt; 3, which is
    /// false, so LoadScene runs and the index stays at 2.
    /// </summary>
    public void GoNextModule()
    {
        if (index_actual_module + 1 < list_modules_menu.Count)
        {
            index_actual_module += 1;
            list_modules_menu[index_actual_module].EnterModule();
        }
        else
        {
            SMainMenuSingleton.Instance.MainMenuManager.LoadScene();
        }
    }

    /// <summary>
    /// At the first module this does nothing.
    /// </summary>
    public void GoToPreviousModule()
    {
        if (index_actual_module - 1 >= 0)
        {
            index_actual_module -= 1;
            list_modules_menu[index_actual_module].EnterModule();
        }
    }

    #endregion

    #region UI Update Methods

    public void ChangeIntroState(MAIN_MENU_STATE _state)
    {
        current_intro_state = _state;
    }
    #endregion

    #region Input Methods

    /// <summary>
    /// Only question modules and character-selection modules take click answers; other module types
    /// ignore them.
    /// </summary>
    public void ClickOnAnswer(int _index)
    {
        if (list_modules_menu[index_actual_module] is SMainMenuQuestionsModule)
        {
            SMainMenuQuestionsModule module = (SMainMenuQuestionsModule)list_modules_menu[index_actual_module];
            module.ReceiveAnswersFromClick(_index);
        }

        if (list_modules_menu[index_actual_module] is SMainMenuSelectCharacterModule)
        {
            SMainMenuSelectCharacterModule module = (SMainMenuSelectCharacterModule)list_modules_menu[index_actual_module];
            module.ReceiveAnswersFromClick(_index);
        }
    }
    #endregion

    #region Getter Methods

    public SBasicMainMenuModule GetCurrentModule()
    {
        return list_modules_menu[index_actual_module];
    }

    #endregion
}
