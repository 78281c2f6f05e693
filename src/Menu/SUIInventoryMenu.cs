/*
 * Runs a tabbed inventory menu whose screens are IInventoryScreen components taken from the
 * GameObjects in list_screensGO. OpenMenu pushes this object as an input receiver, follows
 * input-type changes, shows the root and the first tab, and hides the other UI; CloseMenu undoes
 * each of those steps. Every tab change closes the current screen, updates actual_menu, recolours
 * the headers and then makes the new screen appear. actual_menu is the shared index that all of
 * these methods read.
 */
using Inventory;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Menu
{
	public class SUIInventoryMenu : MonoBehaviour
	{
		public GameObject MenuUI;

		public List<GameObject> list_screensGO = new List<GameObject>();
		/// <summary>
		/// Built in Awake, in the same order as list_screensGO, so index i refers to the same
		/// screen in both lists.
		/// </summary>
		private List<IInventoryScreen> list_screens = new List<IInventoryScreen>();
		/// <summary>
		/// Index of the visible screen in list_screens; MoveThroughMenu keeps it in [0, Count-1].
		/// </summary>
		private int actual_menu;

		public AudioClip sound_over;
		public AudioClip sound_accept;
		public AudioClip sound_tabs;
		public AudioClip sound_cant;

		private Text tab_name;
		private GameObject headers_titles;

		private ObjectGrid object_grid;
		private ObjectDisplay object_display;

		private bool is_opened;

		public ObjectGrid ObjectGrid
		{
			get
			{
				return this.object_grid;
			}
			set
			{
				object_grid = value;
			}
		}
		public ObjectDisplay ObjectDisplay
		{
			get
			{
				return this.object_display;
			}
			set
			{
				object_display = value;
			}
		}

		public IInventoryScreen ActualScreen
		{
			get
			{ 
				return list_screens[actual_menu]; 
			}
		}
		[SerializeField]
		private SDisplayUI display_UI;
		public SDisplayUI DisplayUI
		{
			get
			{
				return this.display_UI;
			}
		}
		// Events

		public UnityEngine.Events.UnityEvent OnInventoryOpen = new UnityEngine.Events.UnityEvent();
		public UnityEngine.Events.UnityEvent OnInventoryClose = new UnityEngine.Events.UnityEvent();

		 #region Unity Core
		private void Awake()
		{
			Singleton.Instance.InventoryMenu = this;
			// With the root active, each screen is shown once and then hidden, so all of them
			// start hidden; the root itself ends inactive until OpenMenu.
			MenuUI.SetActive(true);
			headers_titles = GameObject.FindGameObjectWithTag("HeaderTitles");
			for (int i = 0; i < list_screensGO.Count; i++)
			{
				 list_screens.Add(list_screensGO[i].GetComponent<IInventoryScreen>());
				 list_screens[i].ShowUI(true);


			}
			for (int i = 0; i < list_screensGO.Count; i++)
			{
				list_screens[i].ShowUI(false);


			}
			MenuUI.SetActive(false);

		}
		private void Update() { }
		#endregion
		#region Menus
		/// <summary>
		/// Does nothing when already on _index; otherwise the index is used as given, without
		/// wrapping.
		/// </summary>
		public void MoveToSpecificTab(int _index)
		{
			if (actual_menu != _index)
			{


				list_screens[actual_menu].CloseInInventory();
				actual_menu = _index;
				RefreshTitle();
				list_screens[actual_menu].AppearInInventory();

			}
		}
		/// <summary>
		/// Wrapping is a single step, which suits the -1 and +1 moves used here: with three
		/// screens, -1 from index 0 gives 2, and +1 from index 2 gives 0.
		/// </summary>
		public void MoveThroughMenu(int _move)
		{
			AkSoundEngine.PostEvent("EMenuButtonChangeDown", gameObject);

			list_screens[actual_menu].CloseInInventory();
			actual_menu += _move;
			if (actual_menu < 0)
			{
				actual_menu = list_screens.Count - 1;

			}
			else if (actual_menu > list_screens.Count - 1)
			{
				actual_menu = 0;

			}
			RefreshTitle();
			list_screens[actual_menu].AppearInInventory();
		}

		/// <summary>
		/// Reacts only to mouse clicks; gamepad and keyboard tab changes come through the OnInput
		/// handlers below.
		/// </summary>
		public void ClickOnLeftTab()
		{
			if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.MOUSE)
			{
				this.MoveThroughMenu(-1);
			}
		}
		public void ClickOnRightTab()
		{
			if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.MOUSE)
			{
				this.MoveThroughMenu(1);
			}
		}

		/// <summary>
		/// Header child i is matched with screen i: the active one is drawn opaque white and the
		/// rest black at 0.8 alpha. Nothing happens if no object carried the HeaderTitles tag in
		/// Awake.
		/// </summary>
		public void RefreshTitle()
		{
			if (headers_titles != null)
			{
				for (int i = 0; i < headers_titles.transform.childCount; i++)
				{
					if (i == actual_menu)
					{
						headers_titles.transform.GetChild(i).GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f, 1f);
					}
					else
					{
						headers_titles.transform.GetChild(i).GetComponentInChildren<Image>().color = new Color(0f, 0f, 0f, 0.8f);
					}
				}
			}
		}

		/// <summary>
		/// Out-of-range indices wrap by recursion; with three screens, -1 gives 2, 4 gives 1, and
		/// -4 goes to -1 and then to 2.
		/// </summary>
		public IInventoryScreen GetScreenAtIndex(int _index)
		{
			if (_index >= 0 && _index < list_screens.Count)
			{
				return list_screens[_index];
			}
			else if (_index < 0)
			{
				return GetScreenAtIndex(list_screens.Count - (-_index));
			}
			else
			{
				return GetScreenAtIndex(_index - list_screens.Count);
			}
		}

		/// <summary>
		/// Toggles the whole menu root, not only the titles.
		/// </summary>
		public void ShowTitle(bool _show)
		{
			MenuUI.SetActive(_show);
		}
		#endregion

		#region Open And Close Inventory
		public void OpenMenu()
		{
			
			if (OnInventoryOpen != null)
				OnInventoryOpen.Invoke();


			is_opened = true;
            // Paired with DequeReceiver in CloseMenu, so opens and closes must stay balanced.
            Singleton.Instance.InputManager.EnqueReceiver(this.gameObject);
            Singleton.Instance.InputManager.OnInputChange.AddListener(RefreshInput);

            // Applies the cursor and camera settings for the current input at once instead of
            // waiting for a change event.
            RefreshInput();

            MenuUI.SetActive(true);
			// Always opens on the first tab; OpenMenuAtIndex moves to its index after this call.
			actual_menu = 0;
			RefreshTitle();
			list_screens[actual_menu].AppearInInventory();

			Singleton.Instance.UI_Manager.ForceShowUI(false);

		}

		/// <summary>
		/// Mouse input shows the cursor and blocks camera orbit; any other input hides the cursor
		/// and frees the orbit. Does nothing while the menu is closed.
		/// </summary>
		void RefreshInput()
		{
			if(!is_opened)
			{
				return;
			}

			if(Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.MOUSE )
			{
				Singleton.Instance.CursorManager.CursorActive = true;
				Singleton.Instance.CameraController.BlockOrbit = true;
			}
			else
			{
				Singleton.Instance.CursorManager.CursorActive = false;
				Singleton.Instance.CameraController.BlockOrbit = false;
			}
		}
		/// <summary>
		/// OpenMenu has already shown tab 0; MoveToSpecificTab then closes it and shows _index, or
		/// leaves it in place when _index is 0.
		/// </summary>
		public void OpenMenuAtIndex(int _index)
		{
			OpenMenu();
			MoveToSpecificTab(_index);
		}
		public void CloseMenu()
		{
			
			if (OnInventoryClose != null)
				OnInventoryClose.Invoke();


            is_opened = false;
            Singleton.Instance.InputManager.OnInputChange.RemoveListener(RefreshInput);
            Singleton.Instance.InputManager.DequeReceiver();

			// Only the screen at actual_menu is closed, since it is the only one made to appear.
			list_screens[actual_menu].CloseInInventory();

			MenuUI.SetActive(false);
			Singleton.Instance.UI_Manager.ForceShowUI(true);
            // Cursor and orbit are reset whatever the input type, ending what RefreshInput set.
            Singleton.Instance.CursorManager.CursorActive = false;
            Singleton.Instance.CameraController.BlockOrbit = false;


        }
		#endregion
		#region UI Behavior
		/// <summary>
		/// Forwards to the visible screen, which decides whether navigation may go past its edge in
		/// _dir.
		/// </summary>
		public void ReachFinal(DIRECTIONS _dir, out bool _can_continue)
		{
			list_screens[actual_menu].ReachFinal(_dir, out _can_continue);
		}

		public void ChangeToGrid(TYPE_OBJECT_INVENTORY _type)
		{
			list_screens[actual_menu].ChangeToGrid(_type);
		}
		#endregion
		#region Events

		/// <summary>
		/// Both the button-up and the tab-down events step through the tabs.
		/// </summary>
		public void OnInputLeftButtonUp()
		{
			MoveThroughMenu(-1);
		}

		public void OnInputRightButtonUp()
		{
			MoveThroughMenu(1);
		}

		public void OnInputInventoryLeftTabDown()
		{
			MoveThroughMenu(-1);
		}

		public void OnInputInventoryRightTabDown()
		{
			MoveThroughMenu(1);
		}

        public void OnInputAcceptUp()
        {

        }
        /// <summary>
        /// Start, Y and B all only request the NORMAL game state.
        /// </summary>
        public void OnInputStartUp()
		{
			Singleton.Instance.StateMachine.ChangeState(GAME_STATE.NORMAL);
		
		}
		public void OnInputButtonYUp()
		{
			Singleton.Instance.StateMachine.ChangeState(GAME_STATE.NORMAL);
		}


        public void OnInputButtonBUp()
        {
			Singleton.Instance.StateMachine.ChangeState(GAME_STATE.NORMAL);
        }
        public void OnInputExitUp()
        {
            
        }
        #endregion
    }
}
