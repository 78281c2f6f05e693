/*
 * Character state that hands movement to a scripted instruction source. Entering blocks player
 * movement, each physics step moves and turns the character to raw position and rotation values,
 * and exiting unblocks movement again.
 */
using UnityEngine;

public class SCharacterStateScript : SCharacterState
{

    public SCharacterStateScript(SCharacterManager _character_manager_child, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    { }

    public override CHARACTER_STATE MyState
    {
        get
        {
            return CHARACTER_STATE.SCRIPT;
        }
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        CharacterManager.IsMovementBlocked = true;
    }

    public override void StateFixedUpdate()
    {
        base.StateFixedUpdate();
		// The main character follows the character instruction system and any other character
		// follows the mirror one, so this single state class serves both.
		if (CharacterManager.IsMainCharacter)
		{
			CharacterController.RawMove (Singleton.Instance.CharacterInstructionSystem.RawPos);
			CharacterController.RawLook (Singleton.Instance.CharacterInstructionSystem.RawRot);
		}
		else
		{
			CharacterController.RawMove (Singleton.Instance.MirrorInstructionSystem.RawPos);
			CharacterController.RawLook (Singleton.Instance.MirrorInstructionSystem.RawRot);
		}
    }

    public override void OnExitState()
    {
        base.OnExitState();
        CharacterManager.IsMovementBlocked = false;
    }

}
