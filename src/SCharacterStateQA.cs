/*
 * Blocks all character input while active by setting IsInputBlocked on entry and clearing it on
 * exit, leaving movement flags and animation unchanged.
 */
using UnityEngine;

/// <summary>
/// QA state.
/// </summary>
public class SCharacterStateQA : SCharacterState
{
    public SCharacterStateQA(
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
            return SCharacterBaseState.CHARACTER_STATE.QA;
        }
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        // Uses the input block rather than IsMovementBlocked, which states such as INTRO and
        // INVENTORY set.
        CharacterManager.IsInputBlocked = true;
    }

    public override void OnExitState()
    {
        base.OnExitState();
        CharacterManager.IsInputBlocked = false;
    }


}
