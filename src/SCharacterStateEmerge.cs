/*
 * Holds the character in place during an emerge action. Entering blends in the RotateRudderAction
 * layer over 0.2 s and makes the rigidbody kinematic; exiting blends the layer out and restores
 * physics.
 */
using UnityEngine;

public class SCharacterStateEmerge : SCharacterState
{
    Transform character_trans;

    public SCharacterStateEmerge(SCharacterManager _character_manager_child, SCharacterController _character_controller,
        SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
    }

    /// <summary>
    /// Reports BLOCKED as its state value, so checks against CHARACTER_STATE.BLOCKED also match
    /// this state.
    /// </summary>
    public override SCharacterBaseState.CHARACTER_STATE MyState { get { return SCharacterBaseState.CHARACTER_STATE.BLOCKED; } }

    public override void OnEnterState()
    {
        base.OnEnterState();
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["RotateRudderAction"], 1f, .2f);
        CharacterController.MyRigibody.isKinematic = true;
    }

    public override void OnExitState()
    {
        base.OnExitState();
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["RotateRudderAction"], 0f, .2f);
        CharacterController.MyRigibody.isKinematic = false;
    }

    public override void StateUpdate()
    {
        base.StateUpdate();
    }
}
