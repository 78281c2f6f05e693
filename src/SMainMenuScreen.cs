/*
 * Main menu button list with pad and keyboard navigation. Start collects the active child
 * selectors in hierarchy order, and EnterMainMenuScreen makes this object the input receiver,
 * shows the UI and sets up mouse or pad mode. Up and down inputs move a highlight index;
 * confirming or clicking a selector exits the screen, and once the UI has faded out the manager
 * enters the selected button's state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SMainMenuScreen : MonoBehaviour {

    /// <summary>
    /// Index into list_selectors; Move's bounds checks keep it within 0 to Count - 1.
    /// </summary>
    int index_selected;

    List<SMainMenuScreenSelector> list_selectors = new List<SMainMenuScreenSelector>();

    GraphicRaycaster raycaster;

    /// <summary>
    /// False from exit until the next enter, so navigation and mouse raycasts stay off while the UI
    /// fades out.
    /// </summary>
    bool can_move = true;

    void Awake() {
        SMainMenuSingleton.Instance.MainMenuScreen = this;
    }

    // Use this for initialization
    void Start () {
        list_selectors.Clear();

        // Inactive children are included, then entries whose IsActive is false are dropped, such
        // as a continue button with no usable save.
        list_selectors.AddRange(GetComponentsInChildren<SMainMenuScreenSelector>(true));

        // Iterates backward so a removal doesn't shift entries still to be visited.
        for (int i = list_selectors.Count - 1; i >= 0; i--) {
            if (!list_selectors[i].IsActive) {
                list_selectors.Remove(list_selectors[i]);
            }               
        }

        raycaster = GetComponentInChildren<GraphicRaycaster>(true);

        // This listener is never removed; the RefreshInput listener added in EnterMainMenuScreen
        // is managed separately.
        Singleton.Instance.InputManager.OnInputChange.AddListener(InputChanged);

    }

    void InputChanged() {
        // Mouse mode re-enables raycasts only while the screen accepts movement; any other input
        // type turns them off.
        if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.MOUSE) {
            if (can_move) {
                raycaster.enabled = true;
            }
        }
        else {
            raycaster.enabled = false;
        }
    }

    public void EnterMainMenuScreen() {
        can_move = true;

        Singleton.Instance.InputManager.EnqueReceiver(this.gameObject);
        SMainMenuSingleton.Instance.UIMainMenuScreen.ShowUI();


        RefreshInput();

        // Added on each enter and removed on each exit, so it is registered only while the screen
        // is shown.
        Singleton.Instance.InputManager.OnInputChange.AddListener(RefreshInput);
    }

    public void ExitMainMenuScreen() {
        can_move = false;

        Singleton.Instance.InputManager.DequeReceiver();
        // The state change runs in the hide callback, after the fade-out, not right away.
        SMainMenuSingleton.Instance.UIMainMenuScreen.HideUI(ChangeToSelectedState);

        raycaster.enabled = false;

        Singleton.Instance.InputManager.OnInputChange.RemoveListener(RefreshInput);
    }

    /// <summary>
    /// Mouse mode clears the selection and shows the cursor; pad or keyboard mode resets to the
    /// first button and forces its highlight color. Example: with index 2 selected, switching to a
    /// pad unhighlights it and highlights index 0.
    /// </summary>
    void RefreshInput() {
        if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.MOUSE) {
            raycaster.enabled = true;
            list_selectors[index_selected].UnHighlight();
            Singleton.Instance.CursorManager.CursorActive = true;
        }
        else {
            EventSystem.current.SetSelectedGameObject(null);
            raycaster.enabled = false;
            if (index_selected != 0) {
                list_selectors[index_selected].UnHighlight();
            }
            index_selected = 0;
            list_selectors[index_selected].ForceHighlight();
        }             
    }

    public void OnInputDownDown() {
        Move(DIRECTIONS.DOWN);
    }

    public void OnInputUpDown() {
        Move(DIRECTIONS.UP);
    }

    /// <summary>
    /// Example with three selectors: DOWN from index 2 does nothing, since 3 is not below Count,
    /// and UP from 0 does nothing either, so there is no wraparound and no sound.
    /// </summary>
    void Move(DIRECTIONS _dir) {
        if (!can_move) {
            return;
        }

        if (_dir == DIRECTIONS.DOWN) {
            if (index_selected + 1 < list_selectors.Count) {
                index_selected += 1;
                list_selectors[index_selected].Highlight();

                AkSoundEngine.PostEvent("EMenuButtonChangeDown", this.gameObject);
            }
        }
        else if (_dir == DIRECTIONS.UP) {
            if (index_selected - 1 >= 0) {
                index_selected -= 1;
                list_selectors[index_selected].Highlight();

                AkSoundEngine.PostEvent("EMenuButtonChangeUp", this.gameObject);
            }
        }
    }

    public void OnInputButtonADown()
    {
        ExitMainMenuScreen();

        AkSoundEngine.PostEvent("EMenuClick", this.gameObject);
    }

    void OnInputUseDown()
    {
        ExitMainMenuScreen();

        AkSoundEngine.PostEvent("EMenuClick", this.gameObject);
    }

    void ChangeToSelectedState() {
        SMainMenuSingleton.Instance.MainMenuManager.ChangeToState(list_selectors[index_selected].MyType);
    }

    /// <summary>
    /// Matches by state type rather than instance; ExitMainMenuScreen runs for each matching entry,
    /// and the index of the last match is kept.
    /// </summary>
    public void ClickOnSelector(SMainMenuScreenSelector _selector) {
        for (int i = 0; i < list_selectors.Count; i++) {
            if (list_selectors[i].MyType == _selector.MyType) {
                index_selected = i;
                ExitMainMenuScreen();
            }
        }
    }

}
