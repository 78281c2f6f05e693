/*
 * Character state for talking with the guardians. Entry raises the Guardians animator layer, sets
 * the talking flag, blocks movement, resets speed and input, and turns off rigidbody gravity. Exit
 * lowers the layer, clears the flag, unblocks movement and sends a small speed input to the
 * animator.
 */
using UnityEngine;

public class SCharacterStateTalkGuardians : SCharacterState
{
	public SCharacterStateTalkGuardians(SCharacterManager _character_manager, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller) :
	base(_character_manager, _character_controller, _animator_manager, _camera_controller)
	{ }


	/// <summary>
	/// Propertie to get the state number of the character state for the inputs
	/// </summary>
	public override CHARACTER_STATE MyState
	{
		get
		{
			return CHARACTER_STATE.TALKING_GUARDIANS;
		}
	}

	public override void OnEnterState ()
	{
		base.OnEnterState ();
		AnimatorManager.SetLayerWeight (AnimatorManager.AnimatorHashId.dic_animator_layers ["Guardians"], 1.0f, 0.2f);
		AnimatorManager.SetBool (AnimatorManager.AnimatorHashId.talking_guardians, true);
		CharacterManager.IsMovementBlocked = true;
		// Speed and input are cleared through the singleton's character manager, not through this
		// state's CharacterManager reference.
		Singleton.Instance.CharacterManager.ResetCharacterSpeed();
		Singleton.Instance.CharacterManager.ResetInput();
        CharacterController.MyRigibody.useGravity = false;
	}

	public override void OnExitState ()
	{
		base.OnExitState ();
		CharacterManager.IsMovementBlocked = false;
		AnimatorManager.SetLayerWeight (AnimatorManager.AnimatorHashId.dic_animator_layers ["Guardians"], 0.0f, 0.2f);
		AnimatorManager.SetBool (AnimatorManager.AnimatorHashId.talking_guardians, false);
		AnimatorManager.SetSpeedInput (0.01f);
        CharacterController.MyRigibody.useGravity = false;
	}

	public override void StateUpdate ()
	{
		base.StateUpdate ();
	}

}
