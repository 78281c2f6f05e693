/*
 * Climbs a water ladder in two phases. The ladder manager's ClimbLadder event starts parallel
 * coroutines that move and turn the character to a point offset from the ladder, over the
 * manager's lerp_time. When the move ends, gravity and colliders switch off, root motion and the
 * ClimbWaterLadder layer play the climb, and a timer switches to NORMAL. OnExitState undoes the
 * physics, input and animator changes.
 */
using System.Collections;
using UnityEngine;

public class SCharacterStateClimbLadder : SCharacterState
{
    IEnumerator actual_countdown;

    public SCharacterStateClimbLadder(SCharacterManager _character_manager_child, SCharacterController _character_controller,
        SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
        // Stays subscribed for the life of the state object, so StartClimb runs every time the
        // event fires, with no check of the current state.
        Singleton.Instance.WaterLadderManager.ClimbLadder.AddListener(StartClimb);
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState { get { return SCharacterBaseState.CHARACTER_STATE.CLIMB_LADDER; } }

    public void StartClimb(IOWaterLadder _io_ladder)
    {
        // The offset is the ladder's up axis times horizontal_offset plus its forward axis times
        // vertical_offset, using the manager's field names as given.
        Vector3 offset = _io_ladder.transform.up * Singleton.Instance.WaterLadderManager.horizontal_offset +
            _io_ladder.transform.forward * Singleton.Instance.WaterLadderManager.vertical_offset;
        Singleton.Instance.CoroutineLauncher.StartCoroutine(LerpToInitPosition(_io_ladder, _io_ladder.transform.position + offset));
        Singleton.Instance.CoroutineLauncher.StartCoroutine(LerpRotation(_io_ladder));
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        CharacterController.ResetAnimationSpeed();
        Singleton.Instance.SwimTutorial.HideTutorialDelayed();
    }

    public override void OnExitState()
    {
        // Reverses the setup done at the end of LerpToInitPosition, then refreshes world
        // interaction.
        AnimatorManager.SetRootMotion(false);
        CharacterManager.SetCharacterColliders(true);
        CharacterController.ResetSpeed();
        CharacterManager.IsMovementBlocked = false;
        CharacterController.UseGravity(true);

        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.climb_ladder_bool, false);
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["ClimbWaterLadder"], 0f, .25f);

        Singleton.Instance.WorldInteraction.ForceRefresh(true);
    }

    /// <summary>
    /// Adds up frame time until it reaches _animation_time, then switches to NORMAL.
    /// </summary>
    IEnumerator AnimationCoroutine(float _animation_time)
    {
        float current_time = 0;
        while (true)
        {
            current_time += Time.deltaTime;
            if (current_time >= _animation_time)
            {
                CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
                break;
            }

            yield return null;
        }
    }

    IEnumerator LerpToInitPosition(IOWaterLadder _io_ladder, Vector3 _final_pos)
    {
        float lerp_time = Singleton.Instance.WaterLadderManager.lerp_time;
        float current_time = 0;
        Vector3 start_pos = CharacterController.transform.position;
        Vector3 target_pos = _final_pos;
        while (true)
        {
            current_time += Time.deltaTime;
            float t = current_time / lerp_time;
            CharacterController.SetPosition(Vector3.Lerp(start_pos, target_pos, t));

            if (current_time >= lerp_time)
            {
                // Physics and animation switch over only once the character is in place; during
                // the approach, gravity and colliders stay on.
                CharacterController.SetPosition(target_pos);
                CharacterController.UseGravity(false);
                AnimatorManager.SetRootMotion(true);
                CharacterManager.SetCharacterColliders(false);
                CharacterManager.IsMovementBlocked = true;
                AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.climb_ladder_bool, true);
                AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["ClimbWaterLadder"], 1f, .25f);

                // The climb lasts the SClimbLadder2 clip length divided by 1.35; a 2.7 s clip
                // gives 2 s.
                Singleton.Instance.CoroutineLauncher.StartCoroutine(AnimationCoroutine(
                AnimatorManager.GetClipLength("SClimbLadder2") * 1f / 1.35f));

                AkSoundEngine.PostEvent("EClimbLadder", CharacterController.gameObject);
                break;
            }

            yield return null;
        }
    }
    IEnumerator LerpRotation(IOWaterLadder _io_ladder)
    {
        float lerp_time = Singleton.Instance.WaterLadderManager.lerp_time;
        float current_time = 0;
        float height_dif = _io_ladder.transform.position.y - CharacterController.transform.position.y;
        Vector3 ladder_same_height = _io_ladder.transform.position - new Vector3(0, height_dif, 0);
        Quaternion start_rot = CharacterController.transform.rotation;
        // Faces away from the ladder's up axis. Both coroutines use the same lerp_time and frame
        // times, so position and rotation finish on the same frame.
        Quaternion target_rot = Quaternion.LookRotation(-_io_ladder.transform.up);
        while (true)
        {
            current_time += Time.deltaTime;
            float t = current_time / lerp_time;
            CharacterController.transform.rotation = Quaternion.Lerp(start_rot, target_rot, t);

            if (current_time >= lerp_time)
            {
                CharacterController.transform.rotation = target_rot;
                break;
            }

            yield return null;
        }
    }
}
