/*
 * The base for tutorial steps. EnterModule enqueues the manager as input receiver, stores the
 * next-step callback and shows text_list, passing SetEventListeners to the text UI.
 * ListeningMethod ends the text with ExitModule as the final event. ExitModule dequeues the
 * receiver and runs the callback.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

[System.Serializable]
public class STutorialModuleBase
{
    public  string              subkey = string.Empty;
    public List<string>         text_list = new List<string>();

    protected   UnityAction     next_module_callback;
    protected   GameObject      my_tutorial_manager;

    public                      STutorialModuleBase() { }
    public virtual void         EnterModule(UnityAction _callback, GameObject _go)
    {
        my_tutorial_manager = _go;
        Singleton.Instance.InputManager.EnqueReceiver(my_tutorial_manager);
        SetTextList();

        // Stored before ModuleLogic, so the callback is already set if the step reaches
        // ExitModule.
        next_module_callback = _callback;

        ModuleLogic();
    }

    public virtual void         ModuleLogic()
    {

        Singleton.Instance.UITutorialText.ActivateTutorialLastSentenceHasEvent(text_list, SetEventListeners);

    }

    public virtual void         ExitModule()
    {
        Singleton.Instance.InputManager.DequeReceiver();
        // Throws NullReferenceException if EnterModule never ran, because next_module_callback is
        // still null.
        next_module_callback.Invoke();
    }

    public virtual void         SetEventListeners() { }

    private void                SetTextList()
    {

    }

    public virtual void         ListeningMethod()
    {
        EndSentences();
    }

    public virtual void         EndSentences()
    {
        Singleton.Instance.UITutorialText.EndSpecialTutorialTextFinalEvent(ExitModule);
    }
}
