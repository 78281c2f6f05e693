/*
 * The step where the player aims at the wind box; it finishes when the pull manager raises
 * OnAttract. It follows the same enter, listen, end and exit path as the default-box aim step. It
 * turns RemoveCameraAimRotation on in EnterModule, so the flag is already set while the text
 * plays. It switches on pulling for the wind box alone and leaves every other box as it is.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class SESTAimWindBoxModule : STutorialModuleBase
{
    public                      SESTAimWindBoxModule() { }

    public override void        EnterModule(UnityEngine.Events.UnityAction _callback, GameObject _go)
    {
        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
                            mask.Add("OnInputButtonADown");
        Singleton.Instance.InputManager.MaskInput(mask);

        Singleton.Instance.CameraController.RemoveCameraAimRotation = true;

        base.EnterModule(_callback, _go);
    }
    public override void        ModuleLogic()
    {
        base.ModuleLogic();
    }
    public override void        ExitModule()
    {
        Singleton.Instance.CameraController.RemoveCameraAimRotation = false;
        Singleton.Instance.PullManager.OnAttract.RemoveListener(ListeningMethod);
        Singleton.Instance.InputManager.EnqueReceiver(Singleton.Instance.EnergyStickTutorialManager.gameObject);

        base.ExitModule();
    }
    public override void        SetEventListeners()
    {
        // Only the wind box is made pullable here; no other box's CanBePulled value is touched.
        Singleton.Instance.EnergyStickTutorialManager.WindBox.GetComponent<SBaseBox>().CanBePulled = true;
        Singleton.Instance.InputManager.DequeReceiver();

        base.SetEventListeners();
        Singleton.Instance.PullManager.OnAttract.AddListener(ListeningMethod);

        // The mask is replaced after subscribing and holds while the step waits for OnAttract;
        // ListeningMethod later reduces it to the two right-stick axes.
        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
                            mask.Add("HorizontalRight");
                            mask.Add("VerticalRight");
                            mask.Add("OnInputTriggerLeftDown");
                            mask.Add("OnInputTriggerLeftUp");
        Singleton.Instance.InputManager.MaskInput(mask);
    }
    public override void        ListeningMethod()
    {
        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
                            mask.Add("HorizontalRight");
                            mask.Add("VerticalRight");
        Singleton.Instance.InputManager.MaskInput(mask);

        base.ListeningMethod();
    }
}
