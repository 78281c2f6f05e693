/*
 * A guitar step completed by the guitar manager's OnGuitarModePlay event. SetEventListeners
 * releases the manager as input receiver and subscribes. ListeningMethod unsubscribes first, so
 * only the first event ends the text. ExitModule enqueues the manager again before the base class
 * dequeues it.
 */
using UnityEngine;
using UnityEngine.Events;

public class SGTReadyToPlayGuitarModule : STutorialModuleBase
{
    public						SGTReadyToPlayGuitarModule() { }

    public override void 		EnterModule(UnityEngine.Events.UnityAction _callback, GameObject _go)
    {
        
        base.EnterModule(_callback, _go);
    }
    public override void 		ModuleLogic()
    {
        base.ModuleLogic();
    }
    public override void 		ExitModule()
    {
        Singleton.Instance.InputManager.EnqueReceiver(my_tutorial_manager);
        base.ExitModule();
    }
    public override void 		SetEventListeners()
    {
        Singleton.Instance.InputManager.DequeReceiver();
        Singleton.Instance.GuitarManager.OnGuitarModePlay.AddListener(ListeningMethod);

        base.SetEventListeners();
    }
    public override void 		ListeningMethod()
    {
        Singleton.Instance.GuitarManager.OnGuitarModePlay.RemoveListener(ListeningMethod);
        base.ListeningMethod();
    }
}
