/*
 * Runs the paper-document tab of the inventory. Awake finds a container component and a display
 * component on the base class's container and display objects, so it must run before
 * AppearInInventory. The screen switches between a list view and a full-screen view held by
 * UIDocuments on the singleton. is_showing_full_screen decides where input goes: while it is set,
 * back, exit and cancel only hide the full-screen view, tab changes are ignored, and left/right
 * step through documents. Otherwise input falls through to the base class.
 */
using UnityEngine;

public class DocumentsObjectsScreen : Menu.BasicInventoryScreen
{
    private SDocumentsObjectsContainer container_logic;
    private SDocumentsObjectsDisplay display_logic;
    /// <summary>
    /// Set only by ShowFullScreen; cleared by back, exit, cancel, the full-screen toggle and
    /// CloseInInventory.
    /// </summary>
    private bool is_showing_full_screen;
    [SerializeField] private GameObject go_full_screen;

    public SDocumentsObjectsDisplay DisplayDocuments { get { return display_logic; } }

    void Awake()
    {
        // Both components must sit on the container and display objects assigned in the inspector;
        // if either GetComponent returns null, the SetScreen call after it throws.
        container_logic = container.GetComponent<SDocumentsObjectsContainer>();
        display_logic = display.GetComponent<SDocumentsObjectsDisplay>();
        container_logic.SetScreen(this);
        display_logic.SetScreen(this);
        display_logic.Initialize();
    }

    void Start()
    {

        // Done in Start because UIDocuments is assigned in that component's Awake; it lets
        // ClickLeftArrow and ClickRightArrow forward to this screen.
        Singleton.Instance.UIDocuments.documents_screen = this;
    }

    void Update()
    {

    }

    public override void AppearInInventory()
    {
        base.AppearInInventory();
        if (container_logic != null)
        {
            
        }
            
        if (display_logic != null)
            display_logic.SetDisplay();

        // Hides the shared inventory background while this tab is open; CloseInInventory turns it
        // back on.
        Singleton.Instance.InventoryMenu.DisplayUI.SetVisibleBG(false);
    }

    public override void CloseInInventory()
    {
        // Hides the full-screen viewer before the base closes, so leaving the tab from full-screen
        // leaves no viewer on screen.
        Singleton.Instance.UIDocuments.Hide();
        Singleton.Instance.InventoryMenu.DisplayUI.SetVisibleBG(true);
        is_showing_full_screen = false;
        base.CloseInInventory();
    }

    //Show the Documents selected
    public void ShowObject(Inventory.InventorySlot _slot, bool _is_first, bool _is_last)
    {
        // Always updates the container's document, but redraws the full-screen viewer only when it
        // is already open. The first/last flags become UIDocuments' arrow flags, so on the first
        // document the left arrow is hidden.
        container_logic.ShowDocument(_slot);
        if(is_showing_full_screen)
        {
            // Shows the display's selected object, not the slot passed in.
            Singleton.Instance.UIDocuments.ShowObject(display_logic.GetSelectedObject().ObjectInside, _is_first, _is_last);
            AkSoundEngine.PostEvent("EDocumentCamp", Singleton.Instance.CharacterController.gameObject);
        }
        
    }

    //Set the img UI of the FullScreen
    public void MakeVisibleImgFullScreen(bool _value)
    {
        if (go_full_screen != null)
            go_full_screen.SetActive(_value);
    }

    public void Hide()
    {
        container_logic.ShowDocument(false, null);
    }

    public override void OnInputDownDown()
    {
        // Moves the display selection first; the base then plays the move sound and moves
        // actual_grid if one is set.
        display_logic.Move(DIRECTIONS.DOWN);
        base.OnInputDownDown();
    }

    public override void OnInputUpDown()
    {
        display_logic.Move(DIRECTIONS.UP);
        base.OnInputUpDown();
    }

    public override void OnInputButtonAUp()
    {
        // Releasing A enters full screen even if it is already open.
        ShowFullScreen();
        base.OnInputButtonAUp();
    }

    /// <summary>
    /// The full-screen key toggles: it hides the viewer if open, otherwise opens it.
    /// </summary>
    public override void OnInputDocumentsFullScreenDown()
    {
        if (is_showing_full_screen)
        {
            Singleton.Instance.UIDocuments.Hide();
            is_showing_full_screen = false;
        }
        else
        {
            ShowFullScreen();
        }
        base.OnInputDocumentsFullScreenDown();
    }
    public void ShowFullScreen()
    {
        is_showing_full_screen = true;
        display_logic.ShowSelectedAtFullScreen();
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

    public override void OnInputExitUp()
    {
        if (is_showing_full_screen)
        {
            Singleton.Instance.UIDocuments.Hide();
            is_showing_full_screen = false;
        }
        else
        {
            // Blocks further input this frame and then runs the base B behaviour, which sets the
            // game state to NORMAL; it skips this class's own B override.
            Singleton.Instance.InputManager.BlockFrameInput();
            base.OnInputButtonBUp();
        }
    }
    //Change  the Game State
    public override void OnInputButtonBUp()
    {
        if (is_showing_full_screen)
        {
            Singleton.Instance.UIDocuments.Hide();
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
            Singleton.Instance.UIDocuments.Hide();
            is_showing_full_screen = false;
        }
        else
        {
            base.OnInputCancelKeyboardUp();
        }
    }

    /// <summary>
    /// Acts only in full screen and skips the base, so there is no move sound or grid move. Left
    /// maps to UP (previous) and right to DOWN (next).
    /// </summary>
    public override void OnInputLeftDown()
    {
        if(is_showing_full_screen)
        {
            display_logic.Move(DIRECTIONS.UP);
        }
    }
    public override void OnInputRightDown()
    {
        if (is_showing_full_screen)
        {
            display_logic.Move(DIRECTIONS.DOWN);
        }
    }

}
