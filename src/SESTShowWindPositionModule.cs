/*
 * The step that shows where the wind box should go. After the text it activates the second helper.
 * If the manager has an SCameraTemplePuzzleBehaviour, it hands that the wind box and helper as
 * focus targets, with ListeningMethod as the last callback. Without that component,
 * ListeningMethod is called directly. It never releases or re-enqueues an input receiver, so the
 * base class pair alone keeps the count balanced.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class SESTShowWindPositionModule : STutorialModuleBase
{
    public                          SESTShowWindPositionModule() { }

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
        base.ExitModule();
    }
    public override void            SetEventListeners()
    {
        base.SetEventListeners();

        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
        // An empty list, so after ClearMaskInput no input names are left in the mask.
        Singleton.Instance.InputManager.MaskInput(mask);

        Singleton.Instance.EnergyStickTutorialManager.SecondHelperGO.SetActive(true);

        List<GameObject> focs = new List<GameObject>();
                         focs.Add(Singleton.Instance.EnergyStickTutorialManager.WindBox);
                         focs.Add(Singleton.Instance.EnergyStickTutorialManager.SecondHelperGO);

        if (Singleton.Instance.EnergyStickTutorialManager.GetComponent<SCameraTemplePuzzleBehaviour>() != null)
        {
            Singleton.Instance.EnergyStickTutorialManager.GetComponent<SCameraTemplePuzzleBehaviour>().CalculatePosSpecialBehaviour(focs, null, null, ListeningMethod);
        }
        else
        {
            ListeningMethod();
        }
    }
    public override void            ListeningMethod()
    {
        base.ListeningMethod();
    }
}
