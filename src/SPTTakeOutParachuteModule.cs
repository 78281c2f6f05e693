/*
 * Tutorial step that ends when the character enters the parachute state. SetEventListeners pops
 * the input receiver, takes the state from CharacterManager.DicCharStates and subscribes to
 * OnParachuteStateEnter. The handler also clears the input mask.
 */
using UnityEngine.Events;
using UnityEngine;

public class SPTTakeOutParachuteModule : STutorialModuleBase {
	
	private SCharacterStateParachute parachute_state;
	
	public override void EnterModule(UnityAction _callback, GameObject _go){
		base.EnterModule (_callback, _go);
	}
	
	
	public override void ModuleLogic(){
        base.ModuleLogic();
	}
	
	
	public override void ExitModule(){
		Singleton.Instance.InputManager.EnqueReceiver(my_tutorial_manager);
		base.ExitModule ();
	}
	
	
	public override void SetEventListeners(){
		Singleton.Instance.InputManager.DequeReceiver ();
		// The state is kept in a field so that ListeningMethod removes the listener from the same
		// object it was added to.
		parachute_state = Singleton.Instance.CharacterManager.DicCharStates [SCharacterBaseState.CHARACTER_STATE.PARACHUTE] as SCharacterStateParachute;
		parachute_state.OnParachuteStateEnter.AddListener(ListeningMethod);
		base.SetEventListeners();
	}
	
	
	public override void ListeningMethod(){
		parachute_state.OnParachuteStateEnter.RemoveListener(ListeningMethod);
		Singleton.Instance.InputManager.ClearMaskInput ();
		base.ListeningMethod ();	
	}
}
