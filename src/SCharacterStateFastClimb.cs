/*
 * Lifts the character onto a low ledge along a straight line, then returns it to NORMAL.
 * OnEnterState starts CharacterUp with a duration from CalculateClimbTime and turns off colliders
 * and gravity so nothing blocks or pulls the move; OnExitState turns both back on. The coroutine,
 * not input, ends the state by switching to NORMAL once its time is up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

/// <summary>
/// Climb state.
/// </summary>
public class SCharacterStateFastClimb : SCharacterState
{
    IEnumerator actual_countdown;
    SLevelDetector level_detector;

    public SCharacterStateFastClimb(
        SCharacterManager _character_manager_child,
        SCharacterController _character_controller,
        SAnimatorManager _animator_manager,
        SCameraController _camera_controller) : base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
        // The local shadows the field, and the field is only assigned when the component is found,
        // otherwise it stays null.
        SLevelDetector  level_detector = CharacterController.GetComponent<SLevelDetector>();
        if( level_detector != null )
            this.level_detector = level_detector;
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState
    {
        get
        {
            return SCharacterBaseState.CHARACTER_STATE.FASTCLIMB;
        }
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        Singleton.Instance.CoroutineLauncher.StartTGCoroutine( CharacterUp( CalculateClimbTime() ) );
        CharacterManager.SetCharacterColliders( false );
        CharacterController.UseGravity( false );
    }

    public override void StateUpdate()
    {
        CharacterController.UpdateForwardVector();
    }

    public override void OnExitState()
    {
        CharacterManager.SetCharacterColliders( true );
        CharacterController.UseGravity( true );
    }

    float CalculateClimbTime()
    {
        float a = 0.2f;
        float b = 6.0f;
        float c = CharacterController.LevelDetector.low_a2;
        float d = CharacterController.LevelDetector.low_b2;

        // Speed is the camera-relative input magnitude times the controller speed; for example,
        // full input (1) at sprint speed 6.0 gives 6.0, the same as the second x value below.
        float curr_speed = Singleton.Instance.CameraController.GetCameraRelativeDirection( CharacterManager ).magnitude * CharacterController.Speed;

        float result = 0.0f;
        result = TGScriptUtils.LinearFormula( new Vector2( a, c), new Vector2( b, d ), curr_speed );
        return result;
    }

    IEnumerator CharacterUp( float _up_time )
    {
        yield return new WaitForFixedUpdate();

        float current_time = 0.0f;
        Vector3 start_pos = CharacterController.transform.position;

        Vector3 final_pos = level_detector.FinalAnimPos2;

        while(true)
        {
            current_time += Time.deltaTime;
            float perc = current_time / _up_time;
            // Vector3.Lerp clamps perc to 0..1, so the frame that overshoots _up_time still lands
            // exactly on final_pos; for example, _up_time 0.5 with 0.2 s frames gives 0.4, 0.8,
            // then 1.2, which is clamped to 1.
            CharacterController.SetPosition(Vector3.Lerp( start_pos, final_pos, perc ) );
            if ( current_time >= _up_time )
            {
                // The state ends itself here, and OnExitState then restores colliders and gravity.
                CharacterManager.ChangeToState( SCharacterBaseState.CHARACTER_STATE.NORMAL );
                break;
            }
            yield return null;
        }
    }
}
