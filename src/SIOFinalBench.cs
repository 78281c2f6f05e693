/*
 * Runs the final bench of the game. Starting to sit queues the mirrored character to walk to the
 * reflected sit spot, and sitting down freezes it there, glides the character camera to a fixed
 * pose and, after a pause, shows the final-decision questions. Input is ignored until can_answer
 * is set a few seconds after the questions appear. A positive answer plays a timed get-closer
 * sequence for both characters, completes the mirror puzzle and flags the last island as loading.
 * A negative answer glides the camera back to the pose saved at sit-down and walks the player out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SIOFinalBench : SBasicBench
{
    private SMirrorManager mirror_manager;
    /// <summary>
    /// Sit spot reflected through the mirror with the real height kept; computed when the sit
    /// sequence starts and reused to place the mirrored character at sit-down and as its walk-away
    /// target when leaving.
    /// </summary>
    private Vector3 init_anim_mirrored;
    private GameObject main_camera;
    /// <summary>
    /// Target pose for the sit-down camera glide, and the pose copied every frame while
    /// debug_pos_cam is on.
    /// </summary>
    [SerializeField] private Transform transform_pos_camera;
    [SerializeField] private float lerp_time_camera = 1f;
    /// <summary>
    /// Pause between the end of the sit-down glide and the questions being shown.
    /// </summary>
    [SerializeField] private float delay_time_show_ui = 1f;
    private Vector3 pos_camera_from;
    private Quaternion rot_camera_from;
    /// <summary>
    /// Cleared each time the sit sequence starts and set only by LetPlayerAnswer; every answer
    /// handler returns early while it is false.
    /// </summary>
    private bool can_answer; // Compensate that we want to show UI with a small delay, if not, answer is registered before
    /// <summary>
    /// When on, Update snaps the character camera to transform_pos_camera every frame, overriding
    /// any glide in progress.
    /// </summary>
    [SerializeField] private bool debug_pos_cam;

    /// <summary>
    /// Sitting here leads straight to waiting for an answer, the only state in which the handlers
    /// open the confirm buttons.
    /// </summary>
    public override BENCH_STATES StateAfterSit
    {
        get
        {
            return BENCH_STATES.WAITING_ANSWER;
        }
    }

    public override bool HasToShowGhost
    {
        get
        {
            return false;
        }
    }

    protected override bool CanInteractWithMirror => false;

    public override bool CanSave
    {
        get
        {
            return false;
        }
    }

    public override void Start()
    {
        // The character camera is cached here and used by every camera glide and by the debug snap
        // in Update.
        mirror_manager = Singleton.Instance.MirrorManager;

        main_camera = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.CHARACTER_CAM).gameObject;
        base.Start();
    }

    public override void SetUILinked()
    {
        // This bench shows the shared final-decision questions rather than the base bench's UI.
        ui_questions = Singleton.Instance.UIFinalDecisionBench;
    }

    public override void Update()
    {
        if (debug_pos_cam)
        {
            main_camera.transform.position = transform_pos_camera.position;
            main_camera.transform.rotation = transform_pos_camera.rotation;
        }

        base.Update();
    }

    protected override void SequenceInstructionsSitPlayer()
    {
        // Mirror syncing stays off for the whole stay on this bench and is switched back on only
        // in FinishReset.
        Singleton.Instance.MirrorManager.HasToSyncronize = false;

        // Calc mirror pos
        init_anim_mirrored = mirror_manager.TransformPointToMirroredPoint(init_anim_position.position);
        // Only x and z come from the mirrored point; y is taken from the real sit spot, e.g. a
        // mirrored point (4, -2, 7) and a sit spot at height 1 give (4, 1, 7).
        Vector3 new_init = init_anim_mirrored;
        new_init.y = init_anim_position.position.y;
        init_anim_mirrored = new_init;

        // The move and the look-at are only queued here and run once StartExecutions is called;
        // the look target is one unit along the sit spot's forward from the mirrored point.
        Singleton.Instance.MirrorInstructionSystem.MoveTo(init_anim_mirrored, 2f);
        Singleton.Instance.MirrorInstructionSystem.LookAt(init_anim_mirrored + init_anim_position.forward, 0.5f);
        Singleton.Instance.MirrorInstructionSystem.StartExecutions();

        // Reset on every sit, so an answer pressed during the glide or while the questions come up
        // is ignored until LetPlayerAnswer runs.
        can_answer = false;

        base.SequenceInstructionsSitPlayer();
    }

    protected override void CharacterSitDown(bool _from_force = false)
    {
        // The mirrored character is put into its sitting setup before the base sit-down runs.
        SetMirrorToSitAnims();

        base.CharacterSitDown(_from_force);

        Singleton.Instance.MirrorManager.CanDoCoupleAnimations = false;

        // The camera stays blocked with orbit locked while the question is open; the leave path
        // restores both, while the positive path unlocks only the orbit.
        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.BLOCKED);
        Singleton.Instance.CameraController.BlockOrbit = true;

        // Force position of mirrored character-clone in case one player is mirrored
        Singleton.Instance.MirrorManager.MirrorCharacter.CharacterController.SetPosition(init_anim_mirrored);
        Singleton.Instance.MirrorManager.MirrorCharacter.CharacterController.SetRotation(init_anim_position.rotation);

        // Save camera pos and rot
        pos_camera_from = main_camera.transform.position;
        rot_camera_from = main_camera.transform.rotation;

        // With the defaults the glide takes 1 s, then 1 s of delay, then the questions appear and
        // 2.75 s later input is accepted, about 4.75 s after sitting.
        StartCoroutine(MoveCameraToTransform(transform_pos_camera.position, transform_pos_camera.rotation, lerp_time_camera, ShowUIQuestionAfterCameraMovement, delay_time_show_ui));

        AkSoundEngine.PostEvent("ESitFinalBench", this.gameObject);

        Debug.Log("Sit final bench");
    }

    private void ShowUIQuestionAfterCameraMovement()
    {
        ui_questions.Show();
        Invoke(nameof(LetPlayerAnswer), 2.75f);
    }

    private void LetPlayerAnswer()
    {
        can_answer = true;
    }

    /// <summary>
    /// Eases the character camera from its current pose to _pos and _rot over _time seconds, then
    /// waits _delay_callback seconds and calls _callback if one was given. The start pose is read
    /// when the coroutine begins.
    /// </summary>
    private IEnumerator MoveCameraToTransform(Vector3 _pos, Quaternion _rot, float _time = 1f, UnityAction _callback = null, float _delay_callback = 0f)
    {
        Vector3 initial_cam_pos = main_camera.transform.position;
        Quaternion initial_cam_rotation = main_camera.transform.rotation;

        float actual_time = 0f;

        while (true)
        {
            actual_time += Time.deltaTime;

            float t = actual_time / _time;
            // Smootherstep 6t^5 - 15t^4 + 10t^3, which starts and ends with zero speed; t = 0.5
            // gives 0.125 * (0.5 * (3 - 15) + 10) = 0.5.
            t = t * t * t * (t * (6f * t - 15f) + 10f);
            // Once actual_time passes _time, t rises above 1, and Unity's Slerp clamps it to 1, so
            // the last frame lands on the target. Vector3.Slerp treats the two points as
            // directions from the origin and blends their lengths linearly.
            main_camera.transform.position = Vector3.Slerp(initial_cam_pos, _pos, t);
            main_camera.transform.rotation = Quaternion.Slerp(initial_cam_rotation, _rot, t);

            yield return null;

            // The check comes after the yield, so the frame that reaches or passes _time is
            // applied before the loop ends.
            if (actual_time >= _time)
                break;
        }

        // The callback runs only after both the glide and this pause, e.g. 1 s + 1 s for the
        // sit-down glide.
        yield return new WaitForSeconds(_delay_callback);

        if (_callback != null)
            _callback();
    }

    private void SetMirrorToSitAnims()
    {
        SCharacterManager mirror_character = Singleton.Instance.MirrorManager.MirrorCharacter;
 
        // The mirrored character is frozen in place, with a blocked state, colliders and gravity
        // off and its rotation matched to the sit spot, before its sit animation starts.
        mirror_character.CharacterController.AnimatorManager.SetSpeedInput(0.01f);
        mirror_character.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        mirror_character.SetCharacterColliders(false);
        mirror_character.CharacterController.UseGravity(false);
        mirror_character.CharacterController.SetRotation(init_anim_position.rotation);

        // The Reset layer is raised while the mirrored sit flag is set; ResetAnims lowers it back
        // to 0.
        mirror_character.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Reset"], 1f, 1f);
        mirror_character.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_mirrored_bool, true);

        // Three seconds after the sit setup the mirrored character switches to its looking pose;
        // AnimationGetCloser sets the same flag again at its end.
        Invoke(nameof(FirstMirrorLook), 3f);
    }

    private void FirstMirrorLook()
    {
        SCharacterManager mirror_character = Singleton.Instance.MirrorManager.MirrorCharacter;
        mirror_character.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_mirror_looking, true);
    }

    /// <summary>
    /// Undoes the mirrored sit setup by lowering the Reset layer and clearing, on the mirrored
    /// character, the sit flag and the player-looking flag, then runs the base reset.
    /// </summary>
    public override void ResetAnims()
    {
        SCharacterManager mirror_character = Singleton.Instance.MirrorManager.MirrorCharacter;

        mirror_character.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Reset"], 0f, 0.5f);
        mirror_character.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_mirrored_bool, false);
        mirror_character.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_player_looking, false);

        base.ResetAnims();
    }

    private void DoFinalLogicInBench()
    {
        // Shared with LeaveBench, so whichever answer is confirmed first wins and every later
        // confirm returns here.
        if (has_selected_answer)
            return;

        has_selected_answer = true;

        ReleasePlayer();

        Debug.Log("Final action before The End");

        AfterAnswerHideQuestions();

        // Do GO TO CHARACTER
        StartCoroutine(AnimationGetCloser());

        // Interaction for unlock achivement without save  
        if (GetComponent<SUnlockAchievementBase>() != null)
            GetComponent<SUnlockAchievementBase>().UnlockAchievement();

        // Mirror find player
        Singleton.Instance.MirrorManager.MirrorReachedFinal();

        AkSoundEngine.PostEvent("EFinalBench", this.gameObject);

        Singleton.Instance.AudioManager.SetActualArchipelagoState("MusicIsland_INQUISITION_FINAL_BENCH");

        // Tells the portal manager that the last island is the one loading next.
        Singleton.Instance.PortalManager.IsLoadingLastIsland = true;

        Singleton.Instance.AnalyticsManager.SendCustomEvent("FinalCompleted", new System.Collections.Generic.Dictionary<string, object>{ { "Final", "Bench" } });
    }

    private IEnumerator AnimationGetCloser()
    {
        // The timeline is about 13.1 s in total: barrier fade, wait 1.25 s, player looks, wait 2.5
        // s, mirror approaches, wait 3.167 s, player approaches, wait 3.167 s, both look ahead,
        // wait 3 s, then AnimGettingCloserFinished.
        Singleton.Instance.MirrorManager.ActualMirrorPuzzle.FadeOutBarrier();

        yield return new WaitForSeconds(1.25f);

        // Root motion is off while the player only turns to look, so the look animation does not
        // move the character.
        Singleton.Instance.CharacterController.AnimatorManager.SetRootMotion(false);
        Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_player_looking, true);

        yield return new WaitForSeconds(2.5f);

        SCharacterManager mirror_character = Singleton.Instance.MirrorManager.MirrorCharacter;
     
        // Root motion on lets the get-closer animation move the mirrored character; any pending
        // trigger is cleared before it is set again.
        mirror_character.CharacterController.AnimatorManager.SetRootMotion(true);
        mirror_character.CharacterController.AnimatorManager.GetComponent<Animator>().ResetTrigger(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_mirror_getting_closer);
        mirror_character.CharacterController.AnimatorManager.SetSpecificTrigger(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_mirror_getting_closer);

        yield return new WaitForSeconds(3.167f);

        // The player follows the same order: root motion on, looking flag cleared, trigger cleared
        // and then set.
        Singleton.Instance.CharacterController.AnimatorManager.SetRootMotion(true);
        Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_player_looking, false);
        Singleton.Instance.CharacterController.AnimatorManager.GetComponent<Animator>().ResetTrigger(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_player_getting_closer);
        Singleton.Instance.CharacterController.AnimatorManager.SetSpecificTrigger(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_player_getting_closer);
        yield return new WaitForSeconds(3.167f);

        // End - Looking camera to front
        mirror_character.CharacterController.AnimatorManager.SetRootMotion(false);
        // Both characters end with root motion off and their looking flags set, so they stay where
        // the approach animations left them.
        mirror_character.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_mirror_looking, true);

        Singleton.Instance.CharacterController.AnimatorManager.SetRootMotion(false);
        Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_player_looking, true);

        yield return new WaitForSeconds(3f);

        // End
        AnimGettingCloserFinished();
    }

    private void AnimGettingCloserFinished()
    {
        // Camera movement
        Vector3 pos_cam = main_camera.transform.position + (main_camera.transform.forward * -1f) * 20f;
        // Pulls the camera 20 units straight back along its own view direction over 6 s, keeping
        // its rotation; no callback follows.
        StartCoroutine(MoveCameraToTransform(pos_cam, main_camera.transform.rotation, 6f));


        // Mateix codi que en les variants de les mirall
        GetComponentInParent<SMirrorPuzzle>().PuzzleCompleted();

        // Orbit is unlocked, but the camera state stays BLOCKED as set at sit-down.
        Singleton.Instance.CameraController.BlockOrbit = false;

        Singleton.Instance.InputManager.DequeReceiver();
    }

    private void LeaveBench()
    {
        // Same guard as DoFinalLogicInBench.
        if (has_selected_answer)
            return;

        has_selected_answer = true;

        ReleasePlayer();

        // The questions are hidden before the 1 s glide back to the saved pose, and the walk-out
        // waits for that glide plus 0.25 s.
        AfterAnswerHideQuestions();

        // Camera movement
        StartCoroutine(MoveCameraToTransform(pos_camera_from, rot_camera_from, 1f, LogicLeaveAfterCamTransition, 0.25f));
    }

    private void LogicLeaveAfterCamTransition()
    {
        // The player walks out only once the camera is back at its pre-sit pose.
        AllowWalkOut();
        WalkOut();

        // Mirrored manager
        Singleton.Instance.MirrorInstructionSystem.MoveTo(init_anim_mirrored + init_anim_position.forward / 2, 2f);
        // The mirrored character is sent half a unit along the sit spot's forward from its
        // mirrored point.
        Singleton.Instance.MirrorInstructionSystem.StartExecutions();

        Singleton.Instance.MirrorManager.CanDoCoupleAnimations = true;

        // Restores the camera state, the orbit and the couple animations that were switched off at
        // sit-down.
        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);
        Singleton.Instance.CameraController.BlockOrbit = false;
    }

    protected override void FinishReset()
    {
        // The mirrored character leaves the BLOCKED state set in SetMirrorToSitAnims.
        Singleton.Instance.MirrorManager.MirrorCharacter.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);

        // Re-enable in pot -> If player is in pot, work as its supposed to
        // But if player already exit, should also not work as its position is already updated
        // But if player is sat in other benches the mirrorize is repeated every time (we don't want it)
        Singleton.Instance.MirrorManager.HasToSyncronize = true;

        base.FinishReset();
    }

    /// <summary>
    /// X and Num2 use the negative button and lead to LeaveBench, while Num1 and Y use the positive
    /// button and lead to DoFinalLogicInBench. In the SIT state any of them walks out.
    /// </summary>
    public void OnInputButtonXDown()
    {
        if (!can_answer)
            return;

        if (actual_state == BENCH_STATES.SIT)
        {
            WalkOut();
        }
        else if (actual_state == BENCH_STATES.WAITING_ANSWER)
        {
            // ReleasePlayer is the cancel callback, and LeaveBench releases the player itself on
            // confirm.
            BlockPlayer();
            ui_questions.ButtonNegative.StartLogic(LeaveBench, ReleasePlayer, BUTTONS.BUTTON_X);
        }
    }

    public void OnInputNum2Down()
    {
        if (!can_answer)
            return;

        if (actual_state == BENCH_STATES.SIT)
        {
            WalkOut();
        }
        else if (actual_state == BENCH_STATES.WAITING_ANSWER)
        {
            BlockPlayer();
            ui_questions.ButtonNegative.StartLogic(LeaveBench, ReleasePlayer, BUTTONS.BUTTON_NUM_2);
        }
    }

    public override void OnInputNum1Down()
    {
        if (!can_answer)
            return;

        if (actual_state == BENCH_STATES.SIT)
        {
            WalkOut();
        }
        else if (actual_state == BENCH_STATES.WAITING_ANSWER)
        {
            BlockPlayer();
            ui_questions.ButtonPositive.StartLogic(DoFinalLogicInBench, ReleasePlayer, BUTTONS.BUTTON_NUM_1);
        }
    }

    public override void OnInputButtonYDown()
    {
        if (!can_answer)
            return;

        if (actual_state == BENCH_STATES.SIT)
        {
            WalkOut();
        }
        else if (actual_state == BENCH_STATES.WAITING_ANSWER)
        {
            BlockPlayer();
            ui_questions.ButtonPositive.StartLogic(DoFinalLogicInBench, ReleasePlayer, BUTTONS.BUTTON_Y);
        }
    }
}
