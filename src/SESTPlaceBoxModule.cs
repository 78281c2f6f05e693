/*
 * The step where the player pushes the default box into the first helper's bounds. While the text
 * plays the helper is shown and camera aim rotation is off. SetEventListeners then listens to the
 * pull manager's OnPush and to the helper's OnBoxIsInsideBounds. box_correctly_placed keeps the
 * helper's last report, and the first check that finds it true unsubscribes both events, destroys
 * the helper and ends the text. ExitModule then stows the staff, returns the character to NORMAL
 * and locks the default box again.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class SESTPlaceBoxModule : STutorialModuleBase
{
    /// <summary>
    /// Holds the helper's last inside-bounds result; it starts false, so a push before any report
    /// never completes the step.
    /// </summary>
    private bool                          box_correctly_placed;
    public                                  SESTPlaceBoxModule() { }

    public override void                    EnterModule(UnityEngine.Events.UnityAction _callback, GameObject _go)
    {
        Singleton.Instance.EnergyStickTutorialManager.FirstHelperGO.SetActive(true);

        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
                            mask.Add("OnInputButtonADown");
                            mask.Add("OnInputClickDown");
                            mask.Add("OnInputExitDown");
        Singleton.Instance.InputManager.MaskInput(mask);

        Singleton.Instance.CameraController.RemoveCameraAimRotation = true;

        base.EnterModule(_callback, _go);
    }

    public override void                    ModuleLogic()
    {
        base.ModuleLogic();
    }

    public override void                    ExitModule()
    {
        // Hides the staff, drops any held object and forces the NORMAL state, so no object stays
        // held when the next step begins.
        Singleton.Instance.CharacterController.staff.SetActive(false);
        Singleton.Instance.PullManager.LeaveObject();
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);

        Singleton.Instance.CameraController.RemoveCameraAimRotation = false;
        Singleton.Instance.EnergyStickTutorialManager.DefaultBox.GetComponent<SBaseBox>().CanBePulled = false;

        Singleton.Instance.InputManager.EnqueReceiver(Singleton.Instance.EnergyStickTutorialManager.gameObject);

        base.ExitModule();
    }

    public override void                    SetEventListeners()
    {
        base.SetEventListeners();

        Singleton.Instance.InputManager.DequeReceiver();

        Singleton.Instance.PullManager.OnPush.AddListener(ListeningMethod);
        Singleton.Instance.EnergyStickTutorialManager.FirstHelperGO.GetComponent<STutorialBoxHelper>().OnBoxIsInsideBounds.AddListener(CheckPlaceIsCorrect);

        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
                            mask.Add("HorizontalRight");
                            mask.Add("VerticalRight");
                            mask.Add("OnInputTriggerLeftDown");
                            mask.Add("OnInputTriggerLeftUp");
                            mask.Add("OnInputSecondaryClickDown");
                            mask.Add("OnInputSecondaryClickUp");
                            mask.Add("OnInputClickDown");
                            mask.Add("OnInputClickUp");
        Singleton.Instance.InputManager.MaskInput(mask);
    }

    public void                             CheckPlaceIsCorrect(bool _b, bool _is_ghost)
    {
        box_correctly_placed = _b;

        // A ghost report only records the value. For example, (true, true) stores true and waits
        // for the next OnPush, (true, false) completes the step at once, and (false, false) only
        // clears the flag.
        if (_is_ghost == false)
            CheckIfRequirementsMeet();
    }

    public void                             CheckIfRequirementsMeet()
    {
        if (box_correctly_placed == true)
        {
            Singleton.Instance.InputManager.ClearMaskInput();
            List<string> mask = new List<string>();
                                mask.Add("HorizontalRight");
                                mask.Add("VerticalRight");
            Singleton.Instance.InputManager.MaskInput(mask);

            // Both listeners are removed before EndSentences, so later pushes or bounds reports
            // cannot reach EndSentences again.
            Singleton.Instance.PullManager.OnPush.RemoveListener(ListeningMethod);
            Singleton.Instance.EnergyStickTutorialManager.FirstHelperGO.GetComponent<STutorialBoxHelper>().OnBoxIsInsideBounds.RemoveListener(CheckPlaceIsCorrect);

            Singleton.Instance.EnergyStickTutorialManager.FirstHelperGO.GetComponent<STutorialBoxHelper>().DestroyHelper();

            EndSentences();
        }
    }

    public override void                    ListeningMethod()
    {
        CheckIfRequirementsMeet();
    }
}
