/*
 * The first guitar step, completed when the guitar manager raises OnGuitarShowed. Its listener is
 * removed on the first call, before the text is ended. ExitModule restores the receiver that
 * SetEventListeners released, before base.ExitModule dequeues it.
 */
using UnityEngine;
using UnityEngine.Events;

public class SGTTakeOutGuitarModule : STutorialModuleBase
{
    public						SGTTakeOutGuitarModule() { }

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
        Singleton.Instance.GuitarManager.OnGuitarShowed.AddListener(ListeningMethod);

        base.SetEventListeners();
    }
    public override void 		ListeningMethod()
    {
        Singleton.Instance.GuitarManager.OnGuitarShowed.RemoveListener(ListeningMethod);
        base.ListeningMethod();
    }
}
