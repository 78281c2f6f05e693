/*
 * Runs the loading screen. ShowCanvas(true) makes it visible and subscribes to any-button input.
 * LoadingFinished swaps the loading text and image for a press-a-button prompt. The first button
 * press after that fades everything out and changes the game state. An INTRO target turns into
 * NORMAL when the saved intro is done; otherwise the intro sentences start once the fade finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// UI that appears always when we load a game characters or the game level.
/// </summary>
public class SUILoadingScreenManager : SUIBaseScreen
{
    [SerializeField]
    Text text_loading;
    [SerializeField]
    Image image_loading;
    [SerializeField]
    Text text_press_button;
    bool is_loading_finished;

    [SerializeField]
    GAME_STATE game_state_after_loading; //game state that we will launch after loading

    bool button_pressed_after_load;

    public void SetGameStateFromEditor(GAME_STATE _state_to_start)
    {
        game_state_after_loading = _state_to_start;
    }

    void Awake()
    {
        Singleton.Instance.LoadingScreenManager = this;
        Initialize();
    }

    void Start()
    {
        ActivateAndDeactivateCanvas();
        text_press_button.gameObject.SetActive(false);
    }

    public void AnyButtonPressed()
    {
        // Both conditions must hold. Nothing here resets button_pressed_after_load, so the state
        // change happens at most once per instance.
        if (is_loading_finished && !button_pressed_after_load)
        {
            Debug.Log("AnyButtonPressed");
            button_pressed_after_load = true;
            ShowCanvas(false);
            if (game_state_after_loading == GAME_STATE.INTRO)
            {
                if (Singleton.Instance.SaveManager.GeneralSaveData.intro_done) //if the intro is done, change to normal state
                {
                    // FadeOutFinished reads the same field later, so after this change it does not
                    // start the intro sentences.
                    game_state_after_loading = GAME_STATE.NORMAL;
                }

                if (Singleton.Instance.ActualArchipelago.TypeArchipelago == TYPE_ARCHIPELAGO.INQUISITION)
                {
                    // This camera call is made only on the INTRO path and for the INQUISITION
                    // archipelago, whether or not the intro was already done.
                    Singleton.Instance.CameraController.CustomCameraAngleAfterFramEnd(78f);
                }
            }
            Singleton.Instance.StateMachine.ChangeState(game_state_after_loading);
            // Removing the listener keeps later presses from reaching this method.
            Singleton.Instance.InputManager.button_events.OnAnyButtonPressed.RemoveListener(AnyButtonPressed);
        }
    }

    public void LoadingFinished()
    {
        is_loading_finished = true;
        if (text_loading != null)
            text_loading.gameObject.SetActive(false);

        if (image_loading != null)
            image_loading.gameObject.SetActive(false);

        if (text_press_button != null)
        {
            text_press_button.gameObject.SetActive(true);
            text_press_button.GetComponent<AlphaTweens>().FromAlphatoTarget(0, 1, 1, 0);
        }
    }

    public void ShowCanvas(bool _value)
    {
        if (_value)
        {
            // A listener is added on every ShowCanvas(true) call and removed only in
            // AnyButtonPressed.
            Singleton.Instance.InputManager.button_events.OnAnyButtonPressed.AddListener(AnyButtonPressed);
            canvas_go.SetActive(true);
            GetComponentInChildren<CanvasGroup>().alpha = 1;
            Singleton.Instance.UIControllerLayout.ShowControllerUI(true);
        }
        else
        {
            // Blinking is turned off before the prompt is faded out.
            text_press_button.GetComponent<AlphaTweens>().blink = false;
            text_press_button.GetComponent<AlphaTweens>().AlphaToTarget(0, 0.75f, 0);
            // The canvas object stays active until FadeOutFinished runs at the end of this fade.
            alpha_fade.AlphaToTarget(0, 1, 1, FadeOutFinished);
            Singleton.Instance.UIControllerLayout.HideFading();
        }
    }

    void FadeOutFinished()
    {
        canvas_go.SetActive(false);

        if (game_state_after_loading == GAME_STATE.INTRO)
        {
            Debug.Log("intro manager start sentences in UILoading");
            Singleton.Instance.IntroManager.StartSentences(); //start intro the text inside the intro manager
        }
    }
}
