/*
 * Stops player-driven movement while the inventory is open. Entry blocks movement on the character
 * manager and camera and resets the shared animator, and exit lifts both blocks.
 */
using UnityEngine;

/// <summary>
/// Inventory state.
/// </summary>
public class SCharacterStateInventory : SCharacterState
{
    public SCharacterStateInventory(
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
            return SCharacterBaseState.CHARACTER_STATE.INVENTORY;
        }
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        CharacterManager.IsMovementBlocked = true;
        CameraController.BlockCharMovement = true;
        // Resets the animator through the singleton rather than through this state's
        // AnimatorManager reference.
        Singleton.Instance.AnimatorManager.ResetAnimator();
    }

    public override void StateFixedUpdate()
    {
        base.StateFixedUpdate();
        // MovePosition still runs every fixed step while input is blocked.
        CharacterController.MovePosition();
    }

    public override void OnExitState()
    {
        base.OnExitState();

        CharacterManager.IsMovementBlocked = false;
        CameraController.BlockCharMovement = false;
    }

}
