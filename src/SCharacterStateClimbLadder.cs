using System.Collections;
using UnityEngine;

public class SCharacterStateClimbLadder : SCharacterState
{
    IEnumerator actual_countdown;

    public SCharacterStateClimbLadder(SCharacterManager _character_manager_child, SCharacterController _character_controller,
        SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
        // Climbing starts from the ladder manager event, not from entering the state; the move and
        // turn take lerp_time.
        Singleton.Instance.WaterLadderManager.ClimbLadder.AddListener(StartClimb);
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState { get { return SCharacterBaseState.CHARACTER_STATE.CLIMB_LADDER; } }

    public void StartClimb(IOWaterLadder _io_ladder)
    {
        Vector3 offset = _io_ladder.transform.up * Singleton.Instance.WaterLadderManager.horizontal_offset +
            _io_ladder.transform.forward * Singleton.Instance.WaterLadderManager.vertical_offset;
        Singleton.Instance.CoroutineLauncher.StartCoroutine(LerpToInitPosition(_io_ladder, _io_ladder.transform.position + offset));
        Singleton.Instance.CoroutineLauncher.StartCoroutine(LerpRotation(_io_ladder));
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        character_controller.ResetAnimationSpeed();
        Singleton.Instance.SwimTutorial.HideTutorialDelayed();
    }

    public override void OnExitState()
    {
        animator_manager.SetRootMotion(false);
        character_manager.SetCharacterColliders(true);
        character_controller.ResetSpeed();
        character_manager.IsMovementBlocked = false;
        character_controller.UseGravity(true);

        animator_manager.SetBool(animator_manager.AnimatorHashId.climb_ladder_bool, false);
        animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers["ClimbWaterLadder"], 0f, .25f);

        Singleton.Instance.WorldInteraction.ForceRefresh(true);
    }

    IEnumerator AnimationCoroutine(float _animation_time)
    {
        float current_time = 0;
        while (true)
        {
            current_time += Time.deltaTime;
            if (current_time >= _animation_time)
            {
                character_manager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
                break;
            }

            yield return null;
        }
    }

    IEnumerator LerpToInitPosition(IOWaterLadder _io_ladder, Vector3 _final_pos)
    {
        float lerp_time = Singleton.Instance.WaterLadderManager.lerp_time;
        float current_time = 0;
        Vector3 start_pos = character_controller.transform.position;
        Vector3 target_pos = _final_pos;
        while (true)
        {
            current_time += Time.deltaTime;
            float t = current_time / lerp_time;
            // Gravity and colliders stay on until the slide finishes; they switch off together
            // with root motion at the end.
            character_controller.SetPosition(Vector3.Lerp(start_pos, target_pos, t));

            if (current_time >= lerp_time)
            {
                character_controller.SetPosition(target_pos);
                character_controller.UseGravity(false);
                animator_manager.SetRootMotion(true);
                character_manager.SetCharacterColliders(false);
                character_manager.IsMovementBlocked = true;
                animator_manager.SetBool(animator_manager.AnimatorHashId.climb_ladder_bool, true);
                animator_manager.SetLayerWeight(animator_manager.AnimatorHashId.dic_animator_layers["ClimbWaterLadder"], 1f, .25f);

                // Leaves the ladder to normal state after 1/1.35 of the ladder clip.
                Singleton.Instance.CoroutineLauncher.StartCoroutine(AnimationCoroutine(
                animator_manager.GetClipLength("SClimbLadder2") * 1f / 1.35f));

                AkSoundEngine.PostEvent("EClimbLadder", character_controller.gameObject);
                break;
            }

            yield return null;
        }
    }
    IEnumerator LerpRotation(IOWaterLadder _io_ladder)
    {
        float lerp_time = Singleton.Instance.WaterLadderManager.lerp_time;
        float current_time = 0;
        float height_dif = _io_ladder.transform.position.y - character_controller.transform.position.y;
        Vector3 ladder_same_height = _io_ladder.transform.position - new Vector3(0, height_dif, 0);
        Quaternion start_rot = character_controller.transform.rotation;
        // The character faces against the ladder's up axis.
        Quaternion target_rot = Quaternion.LookRotation(-_io_ladder.transform.up);
        while (true)
        {
            current_time += Time.deltaTime;
            float t = current_time / lerp_time;
            character_controller.transform.rotation = Quaternion.Lerp(start_rot, target_rot, t);

            if (current_time >= lerp_time)
            {
                character_controller.transform.rotation = target_rot;
                break;
            }

            yield return null;
        }
    }
}
