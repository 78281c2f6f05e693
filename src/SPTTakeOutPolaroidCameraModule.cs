/*
 * Tutorial step that ends when the character enters the polaroid state. SetEventListeners pops the
 * input receiver and subscribes to OnEnterPolaroidState. The handler unsubscribes, clears the
 * input mask and then calls the base.
 */
using UnityEngine.Events;
using UnityEngine;

public class SPTTakeOutPolaroidCameraModule : STutorialModuleBase {
	
	private SCharacterStatePolaroid polaroid_state;
	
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
		Singleton.Instance.InputManager.DequeReceiver ();
		// The state is kept in a field so that ListeningMethod unsubscribes from the same object
		// it subscribed to.
		polaroid_state = Singleton.Instance.CharacterManager.DicCharStates [SCharacterBaseState.CHARACTER_STATE.POLAROID] as SCharacterStatePolaroid;
		polaroid_state.OnEnterPolaroidState.AddListener(ListeningMethod);
		base.SetEventListeners();
	}
	
	
	public override void ListeningMethod(){
		polaroid_state.OnEnterPolaroidState.RemoveListener(ListeningMethod);
		Singleton.Instance.InputManager.ClearMaskInput ();
		base.ListeningMethod ();	
	}
}
