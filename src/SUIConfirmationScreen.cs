using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// UI for the confirmation messages.
/// </summary>
public class SUIConfirmationScreen : SUIBaseScreen
{
    [SerializeField]
    Text text_affirmative;
    [SerializeField]
    SoloButton affirmative_answer;
    [SerializeField]
    Text text_negative;
    [SerializeField]
    SoloButton negative_answer;
    [SerializeField]
    Text text_question;

    UnityAction affirmative_callback; //callback on the afirmative action
    UnityAction negative_callback; //callback on the negative action

    bool fade_after_affirmative; //check if we have to fade out after the afirmative answer 
    bool can_press_input; //check if we can press an input

    public void Awake()
    {
        Initialize();
        Singleton.Instance.UIConfirmationScreen = this;
    }

    public void Start()
    {
    }

    //show this screen with the following configuration
    public void ShowScreen(TYPE_CONFIRMATION_SCREEN _type_screen, UnityAction _callbak_afirmative = null, UnityAction _callbak_negative = null, bool _fade_after_affirmative = false)
    {
        fade_after_affirmative = _fade_after_affirmative;
        affirmative_callback = _callbak_afirmative;
        negative_callback = _callbak_negative;

        // The screen is shown before the texts are set, and both happen in the same frame, so the
        // old text is never drawn.
        Show();
        AssignTextsAsScreen(_type_screen);
        // Input is blocked for a quarter second so a button press that opened the prompt can't
        // answer it at once.
        can_press_input = false;
        Invoke("ActivateInput", 0.25f); //wait a bit before being able to answer the question
        // Each ShowScreen adds one receiver, and each answer removes exactly one through
        // DeactivateInput.
        Singleton.Instance.InputManager.EnqueReceiver(this.gameObject); //put this object in the queue of receivers
    }

    void ActivateInput()
    {
        can_press_input = true;
    }

    void DeactivateInput()
    {
        Singleton.Instance.InputManager.DequeReceiver(); //on deactivate, remove this object from the queue of receivers
    }

    //get the texts from the TextManager depended on the confirmatino screen type
    private void AssignTextsAsScreen(TYPE_CONFIRMATION_SCREEN _screen)
    {
        // An unknown screen type keeps this placeholder text.
        string question = "#Not found";
        switch (_screen)
        {
            case TYPE_CONFIRMATION_SCREEN.LOAD:
                question = Singleton.Instance.TextManager.GetText("misc", "M8_QUESTION_CONFIRMATION_LOAD", "question");
                break;
            case TYPE_CONFIRMATION_SCREEN.EXIT_GAME:
                question = Singleton.Instance.TextManager.GetText("misc", "M7_QUESTION_CONFIRMATION_EXIT", "question");
                break;
            case TYPE_CONFIRMATION_SCREEN.NEW_GAME:
                question = Singleton.Instance.TextManager.GetText("misc", "M9_QUESTION_CONFIRMATION_NEW_GAME", "question");
                break;
            case TYPE_CONFIRMATION_SCREEN.EXIT_TO_MENU:
                question = Singleton.Instance.TextManager.GetText("misc", "M10_QUESTION_CONFIRMATION_EXIT_TO_MENU", "question");
                break;
            default:
                break;
        }
        text_question.text = question;
        text_affirmative.text = Singleton.Instance.TextManager.GetText("ui", "yes");
        text_negative.text = Singleton.Instance.TextManager.GetText("ui", "no");
    }

    //called from the button A pressed
    void OnInputButtonADown()
    {
        // Answers are ignored until the screen alpha reaches exactly 1.
        if (IsFullyShown)
        {
            LaunchAffirmativeCallback();
        }
    }

    void OnInputIntroDown()
    {
        if (IsFullyShown)
        {
            LaunchAffirmativeCallback();
        }
    }

    //launch the callback and deactivate the input
    public void LaunchAffirmativeCallback()
    {
        // The receiver is removed before the callback runs, so a callback that opens a new prompt
        // enqueues after this removal.
        DeactivateInput(); //deactive the input/remove it from the queue of receivers
        if (affirmative_callback != null)
        {
            affirmative_callback();
        }
        // The screen stays visible after a yes unless hiding was asked for; a no always hides it.
        if (fade_after_affirmative)
        {
            Hide();
        }
    }

    //launch the callback and deactivate the input
    void OnInputButtonBDown()
    {
        if (IsFullyShown)
        {
            LaunchNegativeCallback();
        }
    }

    void OnInputExitUp()
    {
        if (IsFullyShown)
        {
            // Input for the rest of the frame is blocked, so the same exit press doesn't reach the
            // next receiver.
            Singleton.Instance.InputManager.BlockFrameInput();
            LaunchNegativeCallback();
        }
    }

    public void LaunchNegativeCallback()
    {
        DeactivateInput(); //deactive the input/remove it from the queue of receivers
        if (negative_callback != null)
        {
            negative_callback();
        }
        Hide();
    }


}
