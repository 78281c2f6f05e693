/*
 * Makes mouse hover behave like keyboard or gamepad selection: entering a Selectable selects it
 * and plays a UI sound, and leaving it clears the selection. Both handlers do nothing unless the
 * singleton's InputManager exists and reports mouse input.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SFixOverProblem : EventTrigger{

    public override void OnPointerEnter(PointerEventData data)
    {
        if (Singleton.Instance.InputManager != null)
        {
            if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.MOUSE)
            {
                Selectable sel = GetComponent<Selectable>();

                // Skipping a control that is already selected or not interactable keeps the sound
                // from replaying when the pointer re-enters the selected control.
                if (EventSystem.current.currentSelectedGameObject != gameObject && sel.interactable)
                {
                    sel.Select();

                    // EMenuButtonChangeDown plays in the main menu when the pause UI is not shown,
                    // and in the inventory state when the pause UI is not shown; every other case,
                    // including any open pause menu, plays EUIButtonDown.
                    if (Singleton.Instance.IsInMainMenu)
                    {
                        if (Singleton.Instance.IsShowingPauseMenuUI)
                        {
                            AkSoundEngine.PostEvent("EUIButtonDown", this.gameObject);
                        }
                        else
                         {
                            AkSoundEngine.PostEvent("EMenuButtonChangeDown", this.gameObject);
                         }
                    }
                    else
                    {
                        if (Singleton.Instance.IsShowingPauseMenuUI)
                        {
                            AkSoundEngine.PostEvent("EUIButtonDown", this.gameObject);
                        }
                        else if (Singleton.Instance.StateMachine.actual_state == GAME_STATE.INVENTORY)
                        {
                            AkSoundEngine.PostEvent("EMenuButtonChangeDown", this.gameObject);
                        }
                        else
                        {
                            AkSoundEngine.PostEvent("EUIButtonDown", this.gameObject);
                        }
                    }
                    
                }
            }
        }

    }

    public override void OnPointerExit(PointerEventData data)
    {
        if (Singleton.Instance.InputManager != null)
        {
            if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.MOUSE)
            {
                Selectable sel = GetComponent<Selectable>();

                // Clears only its own selection, so a control chosen elsewhere stays selected when
                // the pointer leaves this one.
                if (EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }
    }
}
