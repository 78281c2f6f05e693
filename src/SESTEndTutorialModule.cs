/*
 * The last energy-stick step. When its text reaches its final event it exits at once: it hands
 * control back, lets every island box be pulled again, shows the UI and autosaves.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class SESTEndTutorialModule : STutorialModuleBase
{

    public                      SESTEndTutorialModule() { }
    public override void        EnterModule(UnityEngine.Events.UnityAction _callback, GameObject _go)
    {
        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
                            mask.Add("OnInputButtonADown");
                            mask.Add("OnInputClickDown");
        Singleton.Instance.InputManager.MaskInput(mask);
        base.EnterModule(_callback, _go);
    }
    public override void        ModuleLogic()
    {
        Singleton.Instance.UITutorialText.ActivateTutorialLastSentenceHasEvent(text_list, SetEventListeners);
    }
    public override void        ExitModule()
    {
        Singleton.Instance.InputManager.ClearMaskInput();
        // Undoes the restriction the aim step set up in its EnterModule, so every collected island
        // box can be pulled again.
        Singleton.Instance.EnergyStickTutorialManager.ChangeBoxesBeAbleToBePulled(true);
        base.ExitModule();
        Singleton.Instance.UI_Manager.ShowAllUI();
        Singleton.Instance.SaveManager.Autosave(true);
    }
    public override void        SetEventListeners()
    {
        base.SetEventListeners();
        // ExitModule runs right away on the next line. After 3.0 seconds ListeningMethod reaches
        // EndSentences, whose override passes null, so the text closes without a second ExitModule
        // call.
        my_tutorial_manager.GetComponent<SEnergyStickTutorial>().TutorialWaitSeconds(ListeningMethod, 3.0f);
        ExitModule();
    }

    public override void        ListeningMethod()
    {
        base.ListeningMethod();
    }

    public override void        EndSentences()
    {
        Singleton.Instance.UITutorialText.EndSpecialTutorialTextFinalEvent(null);
    }
}
