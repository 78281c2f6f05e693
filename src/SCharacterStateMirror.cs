/*
 * Mirror state with no behaviour of its own. Entry and exit only call the base, and the update
 * overrides are empty, so no base update or movement code runs each frame while it is active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

/// <summary>
/// Mirror state.
/// </summary>
public class SCharacterStateMirror : SCharacterState
{
    IEnumerator actual_countdown;
    SLevelDetector level_detector;

    public SCharacterStateMirror(
        SCharacterManager _character_manager_child,
        SCharacterController _character_controller,
        SAnimatorManager _animator_manager,
        SCameraController _camera_controller) : base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
        // Caches the level detector only when the component is found; nothing else in this class
        // reads the field.
        SLevelDetector level_detector = CharacterController.GetComponent<SLevelDetector>();
        if (level_detector != null)
            this.level_detector = level_detector;
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState
    {
        get
        {
            return SCharacterBaseState.CHARACTER_STATE.MIRROR;
        }
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
    }

    public override void StateUpdate()
    {
    }

    public override void StateFixedUpdate()
    {
    }

    public override void OnExitState()
    {
        base.OnExitState();
    }
}
