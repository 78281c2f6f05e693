/*
 * Holds the character still during the intro. Entry blocks movement, and exit unblocks it and also
 * re-enables camera orbiting and back seeking, which this class does not disable itself.
 */
using UnityEngine;

/// <summary>
/// Intro state.
/// </summary>
public class SCharacterStateIntro : SCharacterState
{
    public SCharacterStateIntro(
        SCharacterManager _character_manager_child,
        SCharacterController _character_controller,
        SAnimatorManager _animator_manager,
        SCameraController _camera_controller) : base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState
    {
        get
        {
            return SCharacterBaseState.CHARACTER_STATE.INTRO;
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
    }

    public override void OnExitState()
    {
        base.OnExitState();
        CharacterManager.IsMovementBlocked = false;
        // These camera settings are restored here so that normal camera control is on once the
        // intro ends.
        CameraController.BlockOrbit = false;
        CameraController.BackSeekingEnabled = true;
    }

}
