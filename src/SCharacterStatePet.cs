/*
 * Holds the character in place while petting an animal. Entry blends the Animal layer in over 0.2
 * and blocks movement, and exit unblocks movement and blends the layer out over the same 0.2.
 */
using UnityEngine;

/// <summary>
/// Pet state.
/// </summary>
public class SCharacterStatePet : SCharacterState
{
    public SCharacterStatePet(SCharacterManager _character_manager, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller) : base(_character_manager, _character_controller, _animator_manager, _camera_controller)
    {
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState
    {
        get
        {
            return SCharacterBaseState.CHARACTER_STATE.PETANIMAL;
        }
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Animal"], 1.0f, 0.2f);
        // Only the character manager's block is set; unlike FEED, the camera's movement block is
        // left alone.
        CharacterManager.IsMovementBlocked = true;
    }

    public override void OnExitState()
    {
        base.OnExitState();
        CharacterManager.IsMovementBlocked = false;
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Animal"], 0.0f, 0.2f);
    }

    public override void StateUpdate()
    {
        base.StateUpdate();
    }

}
