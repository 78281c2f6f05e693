/*
 * Runs the photo tab of the inventory and drives a full-screen viewer held by UIPolaroids on the
 * singleton. is_showing_full_screen gates input: back, exit and cancel close full screen first,
 * tab changes are blocked in full screen, and up/down move the container only in list view. X or
 * the keyboard tweet key hand the current polaroid to the tweet manager. AppearInInventory loads
 * photos and hides the shared background; CloseInInventory clears the flag, restores the
 * background and hides the viewer.
 */
using UnityEngine;

public class SPolaroidScreen : Menu.BasicInventoryScreen
{
    private SPolaroidsContainer polaroid_container;
    private SPolaroidDisplay polaroid_display;
    private bool is_showing_full_screen;
    [SerializeField] private GameObject go_full_screen;

    public bool IsShowingFullScreen { get { return is_showing_full_screen; } }

    void Awake() {
        polaroid_container = container.GetComponent<SPolaroidsContainer>();
        // Taken from the container object, the same one polaroid_container comes from.
        polaroid_display = container.GetComponent<SPolaroidDisplay>();
        // The container is initialized before it is given this screen.
        polaroid_container.Initialize();
        polaroid_container.SetScreen(this);
    }

    void Start()
    {
        // Registered in Start so UIPolaroids' arrow clicks can forward to OnInputLeftDown and
        // OnInputRightDown here.
        Singleton.Instance.UIPolaroids.polaroids_screen = this;
    }

    public void MakeVisibleFullScreen(bool _value)
    {
        if (go_full_screen != null)
            go_full_screen.SetActive(_value);
    }

    public override void AppearInInventory()
    {
        base.AppearInInventory();
        

        polaroid_container.SetPhotos();
        Singleton.Instance.InventoryMenu.DisplayUI.SetVisibleBG(false);
    }

    public override void CloseInInventory()
    {
        base.CloseInInventory();
        is_showing_full_screen = false;
        Singleton.Instance.InventoryMenu.DisplayUI.SetVisibleBG(true);
        
        Singleton.Instance.UIPolaroids.Hide();
    }

    public override void OnInputInventoryLeftTabDown()
    {
        if (!is_showing_full_screen)
            base.OnInputInventoryLeftTabDown();
    }

    public override void OnInputInventoryRightTabDown()
    {
        if (!is_showing_full_screen)
            base.OnInputInventoryRightTabDown();
    }

    public override void OnInputButtonBUp()
    {
        if (is_showing_full_screen)
        {
            Singleton.Instance.UIPolaroids.Hide();
            is_showing_full_screen = false;
        }
        else
        {
            base.OnInputButtonBUp();
        }
        
    }

    public override void OnInputCancelKeyboardUp()
    {
        if (is_showing_full_screen)
        {
            Singleton.Instance.UIPolaroids.Hide();
            is_showing_full_screen = false;
        }
        else
        {
            base.OnInputCancelKeyboardUp();
        }
    }

    public override void OnInputExitUp()
    {
        if (is_showing_full_screen)
        {
            Singleton.Instance.UIPolaroids.Hide();
            is_showing_full_screen = false;
        }
        else
        {
            Singleton.Instance.InputManager.BlockFrameInput();
            base.OnInputButtonBUp();
        }

    }

    public override void OnInputDownDown()
    {
        // In full screen the container is left alone, but the base still plays the move sound.
        if(!is_showing_full_screen)
            polaroid_container.Move(DIRECTIONS.DOWN);
        base.OnInputDownDown();
    }

    public override void OnInputUpDown()
    {
        if (!is_showing_full_screen)
            polaroid_container.Move(DIRECTIONS.UP);        
        base.OnInputUpDown();
    }

    public override void OnInputLeftDown()
    {        
        // Left and right move the container in both views, then the base plays the sound.
        polaroid_container.Move(DIRECTIONS.LEFT);
        base.OnInputLeftDown();
    }

    public override void OnInputRightDown()
    {            
        polaroid_container.Move(DIRECTIONS.RIGHT);
        base.OnInputRightDown();
    }

    public override void OnInputButtonADown()
    {
        base.OnInputButtonAUp();
        // Opens full screen only from the list view; pressing A again while it is open does
        // nothing here.
        if (!is_showing_full_screen)
        {
            ShowPolaroidScreen();
        }
    }

    public override void OnInputButtonXDown()
    {
        base.OnInputButtonXDown();
        // X tweets only in full screen and only when a tweet button is assigned; the keyboard key
        // below skips the full-screen check.
        if(is_showing_full_screen && Singleton.Instance.UIPolaroids.ButtonTweet != null)
        {
            Singleton.Instance.TweetManager.TweetButton(TweetPolaroid, Singleton.Instance.UIPolaroids.ButtonTweet);
        }
    }

    public override void OnInputKeyboardTweetDown()
    {
        if (Singleton.Instance.UIPolaroids.ButtonTweet != null)
        {
            Singleton.Instance.TweetManager.TweetButton(TweetPolaroid, Singleton.Instance.UIPolaroids.ButtonTweet);
        }
    }

    public override void OnInputDocumentsFullScreenDown()
    {
        // Always opens full screen; unlike the document tab, this key does not toggle.
        ShowPolaroidScreen();
        base.OnInputDocumentsFullScreenDown();
    }

    /// <summary>
    /// Shows whatever polaroid the container has current; the overload below shows the given
    /// button's polaroid instead.
    /// </summary>
    public void ShowPolaroidScreen()
    {
        is_showing_full_screen = true;
        polaroid_container.ShowPolaroidScreen();
    }

    public void ShowPolaroidScreen(SPolaroidButton _polaroid_button)
    {
        is_showing_full_screen = true;
        polaroid_container.ShowPolaroidScreen(_polaroid_button);
    }

    public void TweetPolaroid()
    {
        // Passed as the callback to TweetButton. It stores the container's current polaroid on the
        // tweet manager before the authorization flow starts.
        Singleton.Instance.TweetManager.PolaroidToTweet = polaroid_container.GetActualPolaroid();
        Singleton.Instance.UITwitterManager.StartTweetAuthorizationLogic(false, null);
    }

}
