/*
 * Freezes the character. Entering sets the movement-blocked flag, gives the animator a near-zero
 * speed input and makes the rigidbody kinematic; exiting reverses each of these. Camera look
 * offsets change only when this is the main character.
 */
using UnityEngine;

/// <summary>
/// isKinematic cant be false in this state
/// </summary>
public class SCharacterStateBlocked : SCharacterState
{
    public SCharacterStateBlocked(SCharacterManager _character_manager_child, SCharacterController _character_controller,
        SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState { get { return SCharacterBaseState.CHARACTER_STATE.BLOCKED; } }

    public override void OnEnterState()
    {
        base.OnEnterState();
        CharacterManager.IsMovementBlocked = true;
        AnimatorManager.SetSpeedInput(.01f);
        if (CharacterManager.IsMainCharacter)
        {
            CameraController.AcceptCamLookDirOffset = false;
        }
        CharacterController.MyRigibody.isKinematic = true;
    }

    public override void OnExitState()
    {
        base.OnExitState();
        CharacterManager.IsMovementBlocked = false;
        if (CharacterManager.IsMainCharacter)
        {
            CameraController.AcceptCamLookDirOffset = true;
        }
        // Exit always leaves the body non-kinematic, even if it was kinematic before this state
        // was entered.
        CharacterController.MyRigibody.isKinematic = false;
    }
}
