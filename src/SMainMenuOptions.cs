/*
 * Registers itself in SMainMenuSingleton and shows or hides the options container; hiding also
 * returns the menu manager to its default state.
 */
using UnityEngine;

public class SMainMenuOptions : MonoBehaviour {

    [SerializeField]
    SUIScreenContainer options_UI;

    public SUIScreenContainer OptionsUI
    {
        get
        {
            return options_UI;
        }
    }

    void Awake()
    {
        SMainMenuSingleton.Instance.MainMenuOptions = this;
    }

    public void ShowOptions()
    {
        options_UI.ShowContainer();
    }

    public void HideOptions()
    {
        options_UI.HideContainer();

        // Without this call the menu would stay without an active screen after the options close.
        SMainMenuSingleton.Instance.MainMenuManager.ChangeToState(SMainMenuManager.MAIN_MENU_STATE.DEFAULT);
    }
}
