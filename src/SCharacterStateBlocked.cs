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
        character_manager.IsMovementBlocked = true;
        // A small non-zero speed input leaves the locomotion blend near idle.
        animator_manager.SetSpeedInput(.01f);
        if (character_manager.IsMainCharacter)
        {
            camera_controller.AcceptCamLookDirOffset = false;
        }
        // Kinematic keeps physics from moving the body while movement input is blocked; exit turns
        // it back off.
        character_controller.MyRigibody.isKinematic = true;
    }

    public override void OnExitState()
    {
        base.OnExitState();
        character_manager.IsMovementBlocked = false;
        if (character_manager.IsMainCharacter)
        {
            camera_controller.AcceptCamLookDirOffset = true;
        }
        character_controller.MyRigibody.isKinematic = false;
    }
}
