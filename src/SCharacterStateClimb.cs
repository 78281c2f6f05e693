/*
 * Drives a ledge climb. On entry, a coroutine slides and turns the character toward the detected
 * ledge point, over a time derived from input, speed and distance. Meanwhile the animator plays a
 * LOW or HIGH climb with root motion on, and gravity and colliders off. InvokeCallBack is
 * scheduled at a fraction of the clip length, and CallBack switches to NORMAL. OnExitState
 * restores physics and fades out the Climb layer, instantly if the detector flagged a repentance.
 */
using System.Collections;
using UnityEngine;

public class SCharacterStateClimb : SCharacterState
{
    IEnumerator actual_countdown;
    SLevelDetector level_detector;
    /// <summary>
    /// Helper child object that works out the rotation facing the wall. It is created once in the
    /// constructor and reused for every climb.
    /// </summary>
    public GameObject aux_rot_go;

    public SCharacterStateClimb(SCharacterManager _character_manager_child, SCharacterController _character_controller,
        SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
        SLevelDetector l = CharacterController.GetComponent<SLevelDetector>();
        if (l != null) level_detector = l;

        aux_rot_go = new GameObject();
        aux_rot_go.name = "ClimbAuxGO";
        aux_rot_go.transform.parent = CharacterController.transform;
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState { get { return SCharacterBaseState.CHARACTER_STATE.CLIMB; } }

    public override void OnEnterState()
    {
        base.OnEnterState();
        // The climb time is worked out before StartClimb changes colliders and gravity, from the
        // current input, speed and position.
        Singleton.Instance.CoroutineLauncher.StartTGCoroutine(CharacterUp(CalculateClimbTime()));
        StartClimb();
    }

    void StartClimb()
    {
        AnimatorManager.SetRootMotion(true);
        Climb(level_detector.PLevelDetectedType);
        CharacterManager.SetCharacterColliders(false);
        CharacterManager.IsMovementBlocked = true;
        CharacterController.UseGravity(false);
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Climb"], 1f, .25f);
        AkSoundEngine.PostEvent("EClimb", CharacterController.gameObject);
    }

    public override void StateUpdate()
    {
        CharacterController.UpdateForwardVector();
        level_detector.DetectRepentance();
    }

    public override void OnExitState()
    {
        AnimatorManager.SetRootMotion(false);
        CharacterManager.SetCharacterColliders(true);
        CharacterController.ResetSpeed();
        CharacterManager.IsMovementBlocked = false;
        CharacterController.UseGravity(true);
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
        // A repentance cuts the Climb layer at once and clears the flag for the next climb; a
        // finished climb fades the layer over 0.25 s.
        if (level_detector.Repentance)
        {
            AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Climb"], 0f);
            level_detector.Repentance = false;
        }
        else
        {
            AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Climb"], 0f, .25f);
        }
    }

    /// <summary>
    /// Passes two sets of anchors to TGScriptUtils.LinearFormula. The first input is input
    /// magnitude times Speed, with anchors 0.2 and 6 paired to the detector's high_a2 and high_b2.
    /// The second is the distance to the ledge point, with anchors 0.2 and 1.6 paired to 1 and
    /// high_b2_dist. The second result scales the first. For example, full input (magnitude 1) at
    /// Speed 3 gives the first formula an input of 3.
    /// </summary>
    float CalculateClimbTime()
    {
        float LS1 = .2f, HS1 = 6f, LV1 = CharacterController.LevelDetector.high_a2, HV1 = CharacterController.LevelDetector.high_b2;
        float IN1;
        Vector3 inp = Singleton.Instance.CameraController.GetCameraRelativeDirection(CharacterManager);
        IN1 = inp.magnitude * CharacterController.Speed;
        float resul = 0;
        resul = TGScriptUtils.LinearFormula(new Vector2(LS1, LV1), new Vector2(HS1, HV1), IN1);

        // add offset with distance
        LS1 = .2f; HS1 = 1.6f; LV1 = 1f; HV1 = CharacterController.LevelDetector.high_b2_dist;
        float dist = (level_detector.AnimInitPos - CharacterController.transform.position).magnitude;
        float offset = TGScriptUtils.LinearFormula(new Vector2(LS1, LV1), new Vector2(HS1, HV1), dist);

        resul *= offset;

        return resul;
    }

    public void Climb(SLevelDetector.LevelDetectedType _ldt)
    {
        switch (_ldt)
        {
            case SLevelDetector.LevelDetectedType.LOW:
                AnimatorManager.SetLowClimbTrigger();
                // The callback fires after the clip length divided by 2.5; a 2 s clip gives 0.8 s.
                CharacterManager.Invoke("InvokeCallBack", AnimatorManager.GetClipLength("SClimbLow") * 1f / 2.5f);
                break;
            case SLevelDetector.LevelDetectedType.HIGH:
                AnimatorManager.SetHighClimbTrigger();
                // HIGH uses SClimbFrames divided by 1.57. Any other level type plays no animation
                // and schedules no callback.
                CharacterManager.Invoke("InvokeCallBack", AnimatorManager.GetClipLength("SClimbFrames") / 1.57f);
                break;
        }
    }

    public override void CallBack()
    {
        base.CallBack();
        // Prevents switching to NORMAL a second time.
        if (CharacterManager.ActualState.MyState != SCharacterBaseState.CHARACTER_STATE.NORMAL)
        {
            CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        }
    }

    /// <summary>
    /// Each frame moves only X and Z toward the lerped point and leaves Y to the root-motion
    /// animation. The step is measured from the current position, so any drift is corrected.
    /// Rotation turns to face away from the wall normal. Lerp clamps its factor, so a final frame
    /// past _up_time lands exactly on the target.
    /// </summary>
    IEnumerator CharacterUp(float _up_time)
    {
        float current_time = 0;
        Vector3 start_pos = CharacterController.transform.position;
        Vector3 final_pos = level_detector.AnimInitPos;
        Vector3 xz_vec = Vector3.zero;
        Quaternion init_rot = CharacterController.transform.rotation;
        aux_rot_go.transform.position = final_pos;
        aux_rot_go.transform.LookAt(final_pos - level_detector.WallNormal);
        Quaternion final_rot = aux_rot_go.transform.rotation;

        while (true)
        {
            current_time += Time.deltaTime;
            float perc = current_time / _up_time;
            xz_vec = Vector3.Lerp(start_pos, final_pos, perc) - CharacterController.transform.position;
            xz_vec = new Vector3(xz_vec.x, 0, xz_vec.z);
            CharacterController.transform.position += xz_vec;
            CharacterController.transform.rotation = Quaternion.Lerp(init_rot, final_rot, perc);

            if (current_time >= _up_time)
            {
                // Animation speed is reset when the slide ends, not when the state exits.
                CharacterController.ResetAnimationSpeed();
                break;
            }
            yield return null;
        }
    }
}
