/*
 * Implements a hold-to-confirm button. StartLogic subscribes to the release event of the chosen
 * input button and starts a coroutine that grows amount_filled toward 1 each frame. Reaching 1
 * plays a sound, reports to the UI manager outside the main menu, runs the positive callback and
 * closes. Releasing the button first runs the negative callback and closes instead. Close is the
 * shared teardown: it zeroes the fill, removes the release listener, stops the coroutine and
 * clears the character's movement block. Calling StartLogic during a run restarts it from zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Filled a button simulator
/// </summary>
public class SoloFilledButton : MonoBehaviour
{
    /// <summary>
    /// Amount filled value
    /// </summary>
    public float FillAmountButton
    {
        get { return amount_filled; }
    }
    /// <summary>
    /// Except it is being filled true
    /// </summary>
    public bool IsBeingFilled
    {
        get { return is_being_filled; }
    }
    /// <summary>
    /// While false, StartLogic returns at once and any fill already running continues.
    /// </summary>
    private bool can_be_filled = true;
    public bool CanBeFilled
    {
        set { can_be_filled = value; }
        get { return can_be_filled; }
    }

    Image filled_image;
    float amount_filled = 0f;    
    /// <summary>
    /// Fill per second: at 1.75, a fill completes after about 0.57 seconds of holding.
    /// </summary>
    public float speed_fill = 1.75f;
    UnityAction callback_positive;
    UnityAction callback_negative;
    public Vector2 offset_filled;
    bool is_being_filled = false;
    /// <summary>
    /// Remembers which button's release event holds the listener, so ReleaseEvent removes it from
    /// that same event.
    /// </summary>
    BUTTONS button_filled;

    // Use this for initialization
    void Awake()
    {
        SetFilledImage();
        
    }

    /// <summary>
    /// First function intance
    /// </summary>
	void Start ()
	{
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Clear all the logic
    /// </summary>
    public void Clear()
    {
        // Resolves the image again when filled_image is still unset.
        if (filled_image == null)
            SetFilledImage();

        amount_filled = 0f;
        filled_image.fillAmount = amount_filled;
    }

    void SetFilledImage()
    {
        // Includes inactive children and this object itself, and takes the first Image whose type
        // is Filled; that image alone shows the progress.
        Image[] m_imgs = GetComponentsInChildren<Image>(true);
        for (int i = 0; i < m_imgs.Length; i++)
        {
            if(m_imgs[i].type == Image.Type.Filled)
            {
                filled_image = m_imgs[i];
                break;
            }
        }
    }

    /// <summary>
    /// Init fill 
    /// </summary>
    public void StartLogic(UnityAction _callback_positive, UnityAction _callback_negative, BUTTONS _button_filled = BUTTONS.BUTTON_A)
    {
        if (!CanBeFilled)
            return;
        // ReleaseEvent reads button_filled, so it must run before the new button is stored below,
        // or the old listener would stay attached.
        if (is_being_filled)
            ReleaseEvent();
        is_being_filled = true;
        amount_filled = 0f;
        filled_image.fillAmount = amount_filled;
        callback_positive = _callback_positive;
        callback_negative = _callback_negative;
        button_filled = _button_filled;
        // Adds a release listener per start; the listener of a run still in progress was removed
        // above.
        SetEvent(_button_filled);
            
        // Stopping the stored routine keeps a restart from running two fill loops that would each
        // add speed_fill every frame.
        if(rutine != null)
        {
            Debug.Log("Stop previous rutine");
            StopCoroutine(rutine);
        }
        rutine = FillRoutine();
        StartCoroutine(rutine);
    }

    private void SetEvent(BUTTONS _button)
    {
        switch (_button)
        {
            case BUTTONS.BUTTON_A:
                Singleton.Instance.InputManager.button_events.OnButtonAUp.AddListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_B:
                Singleton.Instance.InputManager.button_events.OnButtonBUp.AddListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_X:
                Singleton.Instance.InputManager.button_events.OnButtonXUp.AddListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_Y:
                Singleton.Instance.InputManager.button_events.OnButtonYUp.AddListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_SELECT:
                Singleton.Instance.InputManager.button_events.OnButtonSelectUp.AddListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_CLICK:
                // For the click and number entries, the listener goes on OnButtonClick and
                // OnButtonNum1 to 3 rather than on Up events.
                Singleton.Instance.InputManager.button_events.OnButtonClick.AddListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_NUM_1:
                Singleton.Instance.InputManager.button_events.OnButtonNum1.AddListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_NUM_2:
                Singleton.Instance.InputManager.button_events.OnButtonNum2.AddListener(ButtonReleased);
                break;

             case BUTTONS.BUTTON_NUM_3:
                Singleton.Instance.InputManager.button_events.OnButtonNum3.AddListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_TWEET:
                Singleton.Instance.InputManager.button_events.OnButtonTweetUp.AddListener(ButtonReleased);
                break;
        }
    }

    private void ReleaseEvent()
    {
        switch (button_filled)
        {
            case BUTTONS.BUTTON_A:
                Singleton.Instance.InputManager.button_events.OnButtonAUp.RemoveListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_B:
                Singleton.Instance.InputManager.button_events.OnButtonBUp.RemoveListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_X:
                Singleton.Instance.InputManager.button_events.OnButtonXUp.RemoveListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_Y:
                Singleton.Instance.InputManager.button_events.OnButtonYUp.RemoveListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_SELECT:
                Singleton.Instance.InputManager.button_events.OnButtonSelectUp.RemoveListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_CLICK:
                Singleton.Instance.InputManager.button_events.OnButtonClick.RemoveListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_NUM_1:
                Singleton.Instance.InputManager.button_events.OnButtonNum1.RemoveListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_NUM_2:
                Singleton.Instance.InputManager.button_events.OnButtonNum2.RemoveListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_NUM_3:
                Singleton.Instance.InputManager.button_events.OnButtonNum3.RemoveListener(ButtonReleased);
                break;

            case BUTTONS.BUTTON_TWEET:
                Singleton.Instance.InputManager.button_events.OnButtonTweetUp.RemoveListener(ButtonReleased);
                break;
        }
    }

    IEnumerator rutine;
    IEnumerator FillRoutine()
    {
        while (true)
        {
            amount_filled += speed_fill * Time.deltaTime;
            if (amount_filled >= 1f)
            {
                amount_filled = 1f;
                filled_image.fillAmount = amount_filled;
                // In the main menu, the sound is posted on the main menu manager and the UI
                // manager is not told; elsewhere, it is posted on the character.
                if (!Singleton.Instance.IsInMainMenu)
                {
                    AkSoundEngine.PostEvent("EFillButton", Singleton.Instance.CharacterController.gameObject);
                    Singleton.Instance.UI_Manager.FilledIsCompleted(this);
                }
                else
                {
                    AkSoundEngine.PostEvent("EFillButton", SMainMenuSingleton.Instance.MainMenuManager.gameObject);
                }
                if (callback_positive != null)
                    callback_positive();
                // Close stops all coroutines, including this one, but the rest of this step still
                // runs, so the write below sets the image to the reset value 0 before the final
                // yield.
                Close();
            }
            filled_image.fillAmount = amount_filled;
            yield return null;
        }
    }

    /// <summary>
    /// Set on the negative callback and close the logic
    /// </summary>
    public void ButtonReleased()
    {
        // Reached through the release listener added in StartLogic, so letting go before the fill
        // completes takes the negative path.
        if (callback_negative != null)
            callback_negative();
        Close();
    }

    /// <summary>
    /// Close the logic
    /// </summary>
    public void Close()
    {
        // The guard makes Close a no-op when nothing is filling, so repeated calls do not remove
        // listeners or unblock movement twice.
        if (is_being_filled)
        {
            amount_filled = 0f;
            filled_image.fillAmount = amount_filled;
            ReleaseEvent();
            StopAllCoroutines();
            is_being_filled = false;
            if(rutine!=null)
                StopCoroutine(rutine);
            // Movement is unblocked on every close, whether the fill finished or was released.
            Singleton.Instance.CharacterManager.IsMovementBlocked = false;
            rutine = null;
        }
    }
}
