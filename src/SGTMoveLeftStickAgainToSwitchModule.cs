/*
 * Tutorial step that ends when the guitar reports that a different chord was selected.
 * SetEventListeners pops the input receiver and then subscribes. The handler unsubscribes before
 * calling the base, and ExitModule pushes my_tutorial_manager back.
 */
using UnityEngine;
using UnityEngine.Events;

public class SGTMoveLeftStickAgainToSwitchModule : STutorialModuleBase {

	public override void EnterModule(UnityAction _callback, GameObject _go){
		base.EnterModule (_callback, _go);
	}


	public override void ModuleLogic(){
		base.ModuleLogic ();
    }


	public override void ExitModule(){
		Singleton.Instance.InputManager.EnqueReceiver(my_tutorial_manager);
		base.ExitModule ();
	}


	public override void SetEventListeners(){
        Singleton.Instance.InputManager.DequeReceiver();
        Singleton.Instance.GuitarManager.OnGuitarDifferentChordSelected.AddListener(ListeningMethod);
        base.SetEventListeners();
	}


	public override void ListeningMethod(){
		// The listener is removed first, so later chord changes no longer reach this step.
		Singleton.Instance.GuitarManager.OnGuitarDifferentChordSelected.RemoveListener(ListeningMethod);
		base.ListeningMethod ();	
	}
 }
