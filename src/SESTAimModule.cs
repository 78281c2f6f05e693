/*
 * The step where the player aims at a box; it finishes when the pull manager raises OnAttract.
 * EnterModule lets only the default box be pulled and sets the input mask while the text plays.
 * SetEventListeners is passed to the text UI by the base class. It swaps the mask, turns on
 * RemoveCameraAimRotation, releases one input receiver and subscribes to OnAttract.
 * ListeningMethod then narrows the mask and ends the text, which leads to ExitModule clearing the
 * camera flag and the subscription.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class SESTAimModule : STutorialModuleBase
{
    public                          SESTAimModule() { }

    public override void            EnterModule(UnityEngine.Events.UnityAction _callback, GameObject _go)
    {
        //Change all boxes to not be pulled and only enable the one that the player needs
        Singleton.Instance.EnergyStickTutorialManager.ChangeBoxesBeAbleToBePulled(false);
        // This runs after the blanket disable, so this one box ends up pullable; reversing the two
        // calls would leave every island box locked.
        Singleton.Instance.EnergyStickTutorialManager.DefaultBox.GetComponent<SBaseBox>().CanBePulled = true;

        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
                            mask.Add("OnInputButtonADown");
                            mask.Add("HorizontalRight");
                            mask.Add("VerticalRight");
                            mask.Add("OnInputClickDown");
        Singleton.Instance.InputManager.MaskInput(mask);

        base.EnterModule(_callback, _go);
    }
    public override void            ModuleLogic()
    {
        base.ModuleLogic();
    }
    public override void            ExitModule()
    {
        Singleton.Instance.CameraController.RemoveCameraAimRotation = false;
        Singleton.Instance.PullManager.OnAttract.RemoveListener(ListeningMethod);

        Singleton.Instance.InputManager.EnqueReceiver(Singleton.Instance.EnergyStickTutorialManager.gameObject);

        base.ExitModule();
    }
    public override void            SetEventListeners()
    {
        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
                            mask.Add("HorizontalRight");
                            mask.Add("VerticalRight");
                            mask.Add("OnInputTriggerLeftDown");
                            mask.Add("OnInputTriggerLeftUp");
                            mask.Add("OnInputSecondaryClickDown");
                            mask.Add("OnInputSecondaryClickUp");
                            mask.Add("OnInputPauseDown");
                            mask.Add("OnInputClickDown");
        Singleton.Instance.InputManager.MaskInput(mask);

        Singleton.Instance.CameraController.RemoveCameraAimRotation = true;
        // This pairs with the EnqueReceiver in ExitModule, so the receiver count is back where
        // EnterModule left it before base.ExitModule dequeues its own entry.
        Singleton.Instance.InputManager.DequeReceiver();
        base.SetEventListeners();
        Singleton.Instance.PullManager.OnAttract.AddListener(ListeningMethod);
    }
    public override void            ListeningMethod()
    {
        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
                            // The mask is reduced to the two right-stick axes before
                            // base.ListeningMethod ends the text.
                            mask.Add("HorizontalRight");
                            mask.Add("VerticalRight");
        Singleton.Instance.InputManager.MaskInput(mask);

        base.ListeningMethod();
    }
}
