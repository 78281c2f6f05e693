/*
 * Provides the base for inventory tabs. On appearing it pushes its GameObject onto the input
 * manager's receiver queue, fires OnAppear, activates display and container, and caches the shared
 * object grid and display from the inventory menu. Closing dequeues the receiver, hides both
 * objects and fires OnClose. Direction presses play a sound and move actual_grid if one is set.
 * Tab and shoulder presses step the inventory menu by +1 or -1. B, Y, start and inventory return
 * the game to the NORMAL state, and pad directions steer the quick bar through object_display.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Menu {
    public class BasicInventoryScreen : MonoBehaviour, IInventoryScreen
    {
        public string ScreenTitle;
        public GameObject display;
        public GameObject container;
        public UnityEvent OnAppear;
        public UnityEvent OnClose;

        /// <summary>
        /// Null until the first AppearInInventory copies these from the inventory menu.
        /// </summary>
        protected Inventory.ObjectGrid object_grid;
        protected Inventory.ObjectDisplay object_display;
        public TYPE_OBJECT_INVENTORY type_screen;

        /// <summary>
        /// The grid that direction input moves. The base never assigns it, so unless a subclass
        /// does, direction presses only play the sound.
        /// </summary>
        protected Inventory.ObjectGrid actual_grid;
        /// <summary>
        /// Subclasses pass this by ref to ButtonsManager.SetButtons.
        /// </summary>
        protected List<ButtonDisplay> list_buttons = new List<ButtonDisplay>();


        // Use this for initialization
        void Awake () {
	
	    }
	
	    void Start () {
	
	    }

        void Update()
        {
        }

        //Return the Screen title
        public string GetTitle()
        {
            return ScreenTitle;
        }

        public void ShowBG(bool _value)
        {
        }

        //Sets this inventory up at Appear on Screen
        public virtual void AppearInInventory()
        {
            // Pairs with DequeReceiver in CloseInInventory; an override that skips the base call
            // would leave the queue unbalanced.
            Singleton.Instance.InputManager.EnqueReceiver(this.gameObject);
            if (OnAppear != null)
                OnAppear.Invoke();

            ShowUI(true);
            // These are cached after OnAppear and ShowUI, so OnAppear listeners still see the
            // previous values, which are null on the first appearance.
            object_grid = Singleton.Instance.InventoryMenu.ObjectGrid;
            object_display = Singleton.Instance.InventoryMenu.ObjectDisplay;
        }

        //When  this screen Close
        public virtual void CloseInInventory()
        {
            Singleton.Instance.InputManager.DequeReceiver();
            ShowUI(false);
            if (OnClose != null)
                OnClose.Invoke();
        }

        public void ShowUI(bool _value)
        {
            if (display != null)
                display.SetActive(_value);
            if (container != null)
                container.SetActive(_value);
        }

        /// INPUT LOGIC

        //Move the grid if there is one
        public virtual void OnInputLeftDown()
        {
            // The sound is posted even when there is no grid to move.
            AkSoundEngine.PostEvent("EMenuButtonChangeDown", this.gameObject );
            if (actual_grid != null)
                actual_grid.Move(DIRECTIONS.LEFT);
        }

        //Move the grid if there is one
        public virtual void OnInputRightDown()
        {
            AkSoundEngine.PostEvent("EMenuButtonChangeDown", this.gameObject);
            if (actual_grid != null)
                actual_grid.Move(DIRECTIONS.RIGHT);

        }

        //Move the grid if there is one
        public virtual void OnInputUpDown()
        {
            AkSoundEngine.PostEvent("EMenuButtonChangeDown", this.gameObject);
            if (actual_grid != null)
                actual_grid.Move(DIRECTIONS.UP);

        }

        //Move the grid if there is one
        public virtual void OnInputDownDown()
        {
            AkSoundEngine.PostEvent("EMenuButtonChangeDown", this.gameObject);
            if (actual_grid != null)
                actual_grid.Move(DIRECTIONS.DOWN);

        }

        //Move to the next Screen
        public void OnInputRightButtonUp()
        {
            // +1 steps to the next tab and -1 to the previous one. These shoulder handlers are not
            // virtual, so full-screen guards in subclasses do not apply to them.
            Singleton.Instance.InventoryMenu.MoveThroughMenu(1);
        }

        //Move to the previous Screen
        public void OnInputLeftButtonUp()
        {
            Singleton.Instance.InventoryMenu.MoveThroughMenu(-1);
        }

        //Move to the previous Screen
        public virtual void OnInputInventoryLeftTabDown()
        {
            Singleton.Instance.InventoryMenu.MoveThroughMenu(-1);
            
        }

        //Move to the next Screen
        public virtual void OnInputInventoryRightTabDown()
        {
            Singleton.Instance.InventoryMenu.MoveThroughMenu(1);
            
        }

        //Change  the Game State
        public void OnInputStartUp()
        {
            // Not virtual, so no subclass can intercept start or inventory; both always return to
            // NORMAL.
            Singleton.Instance.StateMachine.ChangeState(GAME_STATE.NORMAL);
        }


        public virtual void OnInputExitUp()
        {
        }

        public virtual void OnInputDocumentsFullScreenDown()
        {
        }
        public virtual void OnInputKeyboardTweetDown()
        {
        }
        //Change  the Game State
        public void OnInputInventoryDown()
        {
            Singleton.Instance.StateMachine.ChangeState(GAME_STATE.NORMAL);
        }

        //Change  the Game State
        public virtual void OnInputButtonBUp()
        {
            // Virtual so that screens can close their own overlays first and call this to leave.
            Singleton.Instance.StateMachine.ChangeState(GAME_STATE.NORMAL);

        }

        public virtual void OnInputCancelKeyboardUp()
        {
        }

        //Change  the Game State
        public virtual void OnInputButtonYUp()
        {
            Singleton.Instance.StateMachine.ChangeState(GAME_STATE.NORMAL);

        }

        public virtual void OnInputButtonADown()
        {

        }

        public virtual void OnInputButtonAUp()
        {
        }

        public virtual void OnInputButtonXDown()
        {

        }
        public virtual void OnInputButtonXUp()
        {
        }

        //Move the Item Quick bar
        public void OnInputLeftPadDown()
        {
            // Does nothing until AppearInInventory has cached object_display.
            if (object_display != null)
                object_display.SetQuick(DIRECTIONS.LEFT);
        }

        //Move the Item Quick bar
        public void OnInputRightPadDown()
        {
            if (object_display != null)
                object_display.SetQuick(DIRECTIONS.RIGHT);
        }

        //Move the Item Quick bar
        public void OnInputUpPadDown()
        {
            if (object_display != null)
                object_display.SetQuick(DIRECTIONS.UP);
        }

        //Move the Item Quick bar
        public void OnInputDownPadDown()
        {
            if (object_display != null)
                object_display.SetQuick(DIRECTIONS.DOWN);
        }

        /// INPUT LOGIC

        public virtual void ReachFinal(DIRECTIONS _dir, out bool _can_continue)
        {
            // The base always lets navigation continue past the edge.
            _can_continue = true;
        }

        public virtual void ChangeToGrid(TYPE_OBJECT_INVENTORY _type)
        {

        }

        public virtual void OnInputSelectUp()
        {
        }

        public virtual void OnInputSelectDown()
        {
        }
    }

}
