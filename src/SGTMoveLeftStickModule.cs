/*
 * A guitar step that ends when the guitar manager raises OnGuitarChordSelected. ListeningMethod
 * removes its listener before ending the text, so a second chord selection does nothing.
 * ExitModule re-enqueues the manager so that base.ExitModule's dequeue leaves the receiver count
 * balanced.
 */
using UnityEngine;
using UnityEngine.Events;

public class SGTMoveLeftStickModule : STutorialModuleBase
{
    public                      SGTMoveLeftStickModule() { }

    public override void        EnterModule(UnityEngine.Events.UnityAction _callback, GameObject _go)
    {
        
        base.EnterModule(_callback, _go);
    }
    public override void        ModuleLogic()
    {
        base.ModuleLogic();
    }
    public override void        ExitModule()
    {
        Singleton.Instance.InputManager.EnqueReceiver(my_tutorial_manager);
        base.ExitModule();
    }
    public override void        SetEventListeners()
    {
        Singleton.Instance.InputManager.DequeReceiver();
        Singleton.Instance.GuitarManager.OnGuitarChordSelected.AddListener(ListeningMethod);

        base.SetEventListeners();
    }
    public override void        ListeningMethod()
    {
        Singleton.Instance.GuitarManager.OnGuitarChordSelected.RemoveListener(ListeningMethod);
        base.ListeningMethod();
    }
}
