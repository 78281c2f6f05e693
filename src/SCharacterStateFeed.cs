/*
 * Puts the character into the feeding animation. Entry blocks movement on both the character
 * manager and the camera, clears left-stick input, sets a near-zero speed input, blends the
 * FeedAnimal layer in over 0.25 and sets the feed flag. Exit releases both blocks and fades the
 * layer out over 0.25.
 */
using UnityEngine;

/// <summary>
/// Feed state.
/// </summary>
public class SCharacterStateFeed : SCharacterState
{
    public SCharacterStateFeed(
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
            return SCharacterBaseState.CHARACTER_STATE.FEED;
        }
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        CharacterManager.IsMovementBlocked = true;
        CameraController.BlockCharMovement = true;
        CameraController.ResetLeftInput();
        AnimatorManager.SetSpeedInput(0.01f);
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["FeedAnimal"], 1.0f, 0.25f);
        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.feed_animal_bool, true);
    }

    public override void OnExitState()
    {
        base.OnExitState();
        CharacterManager.IsMovementBlocked = false;
        CameraController.BlockCharMovement = false;
        AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["FeedAnimal"], 0.0f, 0.25f);
    }
}
