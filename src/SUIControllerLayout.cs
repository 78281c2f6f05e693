/*
 * Shows the controller-layout overlay, opened by ShowControllerUI in one of two modes. The intro
 * mode fades in with the slower value 1, without the background image, and takes no input focus.
 * The normal mode uses 0.25, shows the background, blocks character input and joins the input
 * queue; there, B, exit, cancel and start fade it out. Close hides the canvas, releases input in
 * the normal mode and runs the stored callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SUIControllerLayout : SUIBaseScreen
{
    private bool from_intro;
    private bool can_press_a;
    private UnityAction callback;

    [SerializeField] private Image img_bg;


    void Awake()
    {
        Initialize();
        ActivateAndDeactivateCanvas();
    }

    private void Start()
    {
        Singleton.Instance.UIControllerLayout = this;
    }

    private void Update()
    {

    }

    public void ShowControllerUI(bool _from_intro = false, UnityAction _callback_on_close = null)
    {
        canvas_go.SetActive(true);
        from_intro = _from_intro;
        // The callback is stored and run once the fade-out completes in Close.
        callback = _callback_on_close;

        if (from_intro)
        {
            GetComponentInChildren<AlphaTweens>().FromAlphatoTarget(0f, 1f, 1f, 0f);
            img_bg.gameObject.SetActive(false);
        }  else
        {
            can_press_a = true;
            GetComponentInChildren<AlphaTweens>().FromAlphatoTarget(0f, 1f, 0.25f, 0f);
            img_bg.gameObject.SetActive(true);
        }


        // from_intro is read again in Close, so the mode given to the most recent ShowControllerUI
        // decides whether the receiver is dequeued and input unblocked.
        if(!from_intro)
        {
            Singleton.Instance.CharacterManager.IsInputBlocked = true;
            Singleton.Instance.CharacterManager.ResetInput();
            Singleton.Instance.InputManager.EnqueReceiver(this.gameObject);
        }
        
    }

    private void FadeOut()
    {
        // Close is passed as the tween's completion callback, so the canvas stays up until the
        // fade finishes.
        if (from_intro)
            GetComponentInChildren<AlphaTweens>().FromAlphatoTarget(1f, 0f, 1f, 0f, Close);
        else
            GetComponentInChildren<AlphaTweens>().FromAlphatoTarget(1f, 0f, 0.25f, 0f, Close);

    }

    private void Close()
    {
        canvas_go.gameObject.SetActive(false);
        if (!from_intro)
        {
            Singleton.Instance.InputManager.DequeReceiver();
            Singleton.Instance.CharacterManager.IsInputBlocked = false;
        }
        // Runs in both modes, after the canvas is hidden.
        if (callback != null)
            callback();
    }

    public void OnInputButtonADown()
    {
        if (from_intro && can_press_a)
        {
            FadeOut();
            can_press_a = false;
        }
    }

    public void OnInputButtonBDown()
    {
        CloseAndFade();
    }

    public void OnInputExitDown()
    {
        CloseAndFade();
    }

    public void OnInputCancelKeyboardDown()
    {
        CloseAndFade();
    }

    public void OnInputStartDown()
    {
        CloseAndFade();
    }

    public void CloseAndFade()
    {
        // In intro mode, B, exit, cancel and start all leave the overlay open.
        if (!from_intro)
            FadeOut();
    }


}
