/*
 * The step where the player pushes the wind box into the second helper's bounds. Unlike the
 * default-box step, the helper's reports only update box_correctly_placed, and the check runs only
 * on the pull manager's OnPush. A push that finds the flag true unsubscribes, locks the wind box,
 * destroys the helper and ends the text. ExitModule then restores camera aim rotation and the
 * input receiver.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class SESTPlaceWindBoxModule : STutorialModuleBase
{
    /// <summary>
    /// The latest report from the second helper; it stays false until one arrives.
    /// </summary>
    private bool                      box_correctly_placed;
    public                              SESTPlaceWindBoxModule() { }

    public override void                EnterModule(UnityEngine.Events.UnityAction _callback, GameObject _go)
    {
        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
                            mask.Add("OnInputButtonADown");
        Singleton.Instance.InputManager.MaskInput(mask);

        Singleton.Instance.CameraController.RemoveCameraAimRotation = true;

        base.EnterModule(_callback, _go);
    }
    public override void                ModuleLogic()
    {
        base.ModuleLogic();
    }
    public override void                ExitModule()
    {
        Singleton.Instance.CameraController.RemoveCameraAimRotation = false;
        Singleton.Instance.PullManager.OnPush.RemoveListener(ListeningMethod);

        Singleton.Instance.InputManager.EnqueReceiver(Singleton.Instance.EnergyStickTutorialManager.gameObject);
        base.ExitModule();
    }
    public override void                SetEventListeners()
    {
        base.SetEventListeners();

        Singleton.Instance.InputManager.DequeReceiver();

        Singleton.Instance.PullManager.OnPush.AddListener(ListeningMethod);
        Singleton.Instance.EnergyStickTutorialManager.SecondHelperGO.GetComponent<STutorialBoxHelper>().OnBoxIsInsideBounds.AddListener(CheckPlaceIsCorrect);

        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
                            mask.Add("HorizontalRight");
                            mask.Add("VerticalRight");
                            mask.Add("OnInputTriggerLeftDown");
                            mask.Add("OnInputTriggerLeftUp");
        Singleton.Instance.InputManager.MaskInput(mask);
    }

    public void                         CheckPlaceIsCorrect(bool _b, bool _is_ghost)
    {
        // _is_ghost is not read here, so a ghost report of true still lets the next push complete
        // the step.
        box_correctly_placed = _b;
    }

    public void                         CheckIfRequirementsMeet()
    {
        if (box_correctly_placed == true)
        {
            Singleton.Instance.PullManager.OnPush.RemoveListener(ListeningMethod);
            // Locks the wind box once it is in place, before the text ends.
            Singleton.Instance.EnergyStickTutorialManager.WindBox.GetComponent<SBaseBox>().CanBePulled = false;

            Singleton.Instance.EnergyStickTutorialManager.SecondHelperGO.GetComponent<STutorialBoxHelper>().OnBoxIsInsideBounds.RemoveListener(CheckPlaceIsCorrect);
            Singleton.Instance.EnergyStickTutorialManager.SecondHelperGO.GetComponent<STutorialBoxHelper>().DestroyHelper();

            EndSentences();
        }
    }

    public override void                ListeningMethod()
    {
        CheckIfRequirementsMeet();
    }
}
