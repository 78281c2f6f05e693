/*
 * Handles the logo screen. Entering it fades in from white, and only when that fade ends does it
 * become the input receiver and listen for any keyboard button. The first button, click or key
 * fades the logo panel out; when that fade ends, the receiver is dequeued, the menu switches to
 * its default state and the key listener is removed.
 */
using UnityEngine;
using UnityEngine.Events;

public class SMainMenuLogoLogic : MonoBehaviour
{
    [SerializeField]
    GameObject panel_logo;

    AlphaTweens panel_alpha;

    /// <summary>
    /// Set by the first input, so later presses during or after the fade start no second fade or
    /// state change.
    /// </summary>
    bool is_iteraction_done;

    // Use this for initialization
    void Start()
    {
        if (panel_logo != null)
        {
            panel_alpha = panel_logo.GetComponent<AlphaTweens>();
        }
    }

    public void EnterStateLogo() {
        // AllowInputs is the completion callback, so no input is accepted until the fade-in has
        // finished.
        Singleton.Instance.UIFadeManager.FadeIn(1, 2, AllowInputs, BASIC_COLORS.WHITE);
    }

    void AllowInputs() {
        Singleton.Instance.InputManager.EnqueReceiver(this.gameObject);
        Singleton.Instance.InputManager.button_events.OnAnyButtonPressed.AddListener(AnyKeyboardButtonPressed);
    }

    public void OnInputButtonADown()
    {
        FadeOutLogo();
    }

    public void OnInputButtonBDown()
    {
        FadeOutLogo();
    }

    public void OnInputButtonYDown()
    {
        FadeOutLogo();
    }

    public void OnInputButtonXDown()
    {
        FadeOutLogo();
    }

    public void OnInputClickDown()
    {
        FadeOutLogo();
    }

    void AnyKeyboardButtonPressed() {
        FadeOutLogo();
    }

    void FadeOutLogo()
    {

        if (!is_iteraction_done)
        {
            is_iteraction_done = true;
            panel_alpha.FromAlphatoTarget(1, 0, 1, 0.2f, FadeOutLogoFinished);
        }
    }

    private void FadeOutLogoFinished()
    {
        // This dequeue pairs with the enqueue in AllowInputs.
        Singleton.Instance.InputManager.DequeReceiver();
        SMainMenuSingleton.Instance.MainMenuManager.ChangeToState(SMainMenuManager.MAIN_MENU_STATE.DEFAULT);

        Singleton.Instance.InputManager.button_events.OnAnyButtonPressed.RemoveListener(AnyKeyboardButtonPressed);
    }
}
