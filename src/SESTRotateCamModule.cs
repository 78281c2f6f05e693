/*
 * The step that ends once the player turns the camera so the second helper is in view.
 * SetEventListeners leaves only the right-stick axes in the mask, subscribes to the manager's
 * OnBoxIsVisible and starts its visibility coroutine. That event ends the text, and ExitModule
 * unsubscribes and re-enqueues the manager as input receiver.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class SESTRotateCamModule : STutorialModuleBase
{
    public                          SESTRotateCamModule() { }

    public override void            EnterModule(UnityEngine.Events.UnityAction _callback, GameObject _go)
    {
        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
                            mask.Add("OnInputButtonADown");
        Singleton.Instance.InputManager.MaskInput(mask);

        base.EnterModule(_callback, _go);
    }
    public override void            ModuleLogic()
    {
        base.ModuleLogic();
    }
    public override void            ExitModule()
    {
        Singleton.Instance.EnergyStickTutorialManager.OnBoxIsVisible.RemoveListener(ListeningMethod);
        Singleton.Instance.InputManager.EnqueReceiver(Singleton.Instance.EnergyStickTutorialManager.gameObject);               
        base.ExitModule();
    }
    public override void            SetEventListeners()
    {
        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
                            mask.Add("HorizontalRight");
                            mask.Add("VerticalRight");
        Singleton.Instance.InputManager.MaskInput(mask);

        Singleton.Instance.InputManager.DequeReceiver();

        base.SetEventListeners();
        // The subscription is made before the routine starts. The routine raises OnBoxIsVisible
        // once and then finishes, so each start gives at most one call.
        Singleton.Instance.EnergyStickTutorialManager.OnBoxIsVisible.AddListener(ListeningMethod);
        Singleton.Instance.EnergyStickTutorialManager.StartBoxVisibilityRoutine();
    }
    public override void            ListeningMethod()
    {
        base.ListeningMethod();
    }
}
