using UnityEngine;

/// <summary>
/// State for pushing a block (IOBlockerMechanicLauncher with SpuzzleRotateAdvanced). The launcher
/// parents the character to the block's handle, so the character stays put and the block carries it
/// as it turns; the puzzle reads the stick and sets the push animations itself.
/// </summary>
public class SCharacterStatePush : SCharacterState
{
    public SCharacterStatePush(SCharacterManager _character_manager_child, SCharacterController _character_controller,
        SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState { get { return SCharacterBaseState.CHARACTER_STATE.PUSH; } }

    public override void OnEnterState()
    {
        base.OnEnterState();
        // Kinematic so physics leaves the body where the handle carries it; released on exit.
        CharacterController.MyRigibody.isKinematic = true;
    }

    /// <summary>
    /// The puzzle stops updating once the push is cancelled, so the push animations are cleared here,
    /// and the body goes back under its character from the handle.
    /// </summary>
    public override void OnExitState()
    {
        base.OnExitState();
        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.push_bool, false);
        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.push_backward_bool, false);
        CharacterController.transform.parent = CharacterManager.transform;
        CharacterController.MyRigibody.isKinematic = false;
    }
}
