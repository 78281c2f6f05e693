/*
 * A default character state in which every hook is empty except cancel input. ButtonB and
 * KeyboardCancel unequip the equipped object.
 */
using UnityEngine;

public class SCharacterState : SCharacterBaseState {
	
	public SCharacterState(SCharacterManager _character_manager, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller):
		base(_character_manager, _character_controller, _animator_manager, _camera_controller) {

	}

	public override void OnEnterState () {
	}
	
	public override void StateUpdate() {
	}

	public override void StateFixedUpdate() {
	}

	public override void OnExitState () {
	}

	/// <summary>
	/// Declared virtual here, not as an override, so subclasses can replace this no-op.
	/// </summary>
	public virtual void CallBack () {
	}

	#region InputControlls
	public override void ButtonA () {
	}

	public override void ButtonX () {
	}

	public override void ButtonY () {
	}

	public override void ButtonB () {
		// Unequipping happens only when something is equipped, so cancel with empty hands does
		// nothing. KeyboardCancel repeats this for keyboard input.
		if (inventory_equipment.ObjectEquipped != null) {
			inventory_equipment.UnEquippObject ();
		}
	}

	public override void LeftButton () {
	}

	public override void RightButton () {
	}

	public override void LeftTriggerDown () {
	}

	public override void LeftTriggerUp () {
	}

	public override void RightTriggerDown() {
	}

	public override void RightTriggerUp() {
	}

	public override void ButtonSelect () {
	}

	public override void LeftPadDown () {
	}
	#endregion

	#region keyboard_inputs

	public override void KeyboardCancel () {
		if (inventory_equipment.ObjectEquipped != null) {
			inventory_equipment.UnEquippObject ();
		}
	}
	#endregion
}
