/*
 * Lets the player sit on a bench and stand up again. Interacting shows a hold-to-fill button. When
 * it completes, the character walks to the "AnimInitTrans" anchor, is snapped into the sitting
 * pose, and this object is enqueued as input receiver. After that, a stick push or a handled
 * button calls WalkOut, which walks the character out; FinishReset then hands control back.
 * actual_state gates the input, and ChangeStateAfterSeconds keeps one delayed state change at a
 * time, with INTERLUDE in between. ForcePlayerToBeSit seats the player here without the walk-in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class SBasicBench : IOBasicObject
{
    /// <summary>
    /// Only SIT lets input walk the player out, and WAITING_ANSWER accepts the Y/Num1 answer.
    /// INTERLUDE ignores input until the pending coroutine sets the next state. STARFALL is not
    /// handled by this class's input methods.
    /// </summary>
    public enum BENCH_STATES { WAITING_ANSWER, SIT, INTERLUDE, STARFALL }
    [SerializeField] protected Transform init_anim_position;
    protected SGhostCharacter wife_ghost; // Ghost only to be shown under certain circumstances
    protected IslandGenerator island_parent;
    /// <summary>
    /// Set when an exit starts and cleared in FinishReset, so input repeated every frame while the
    /// stick is held does not restart the exit move.
    /// </summary>
    protected bool walkout_once;
    protected BENCH_STATES actual_state = BENCH_STATES.WAITING_ANSWER;
    /// <summary>
    /// Checked first in WalkOut and set by AllowWalkOut at the end of each sit-down. The forced
    /// placement clears it again and sets it back 3 seconds later.
    /// </summary>
    private bool is_allow_to_walk_out;
    protected SUIBasicQuestion ui_questions;
    protected bool has_selected_answer;
    private IEnumerator rutine_change_state;
    
    bool player_set_to_start_here; //For starting the game in this bench 
    public override TYPE_UI_INTERACT TypeInteractUI
    {
        get { return TYPE_UI_INTERACT.RESET_ISLAND; }
    }
    public virtual bool HasToShowGhost
    {
        get { return false; }
    }
    /// <summary>
    /// Applied as soon as the player interacts. The base value SIT allows walking out right after
    /// sitting, while an override returning WAITING_ANSWER opens the Y/Num1 answer path.
    /// </summary>
    public virtual BENCH_STATES StateAfterSit
    {
        get { return BENCH_STATES.SIT; }
    }
    public virtual bool CanSave
    {
        get { return true; }
    }
    /// <summary>
    /// Sitting needs a child named "AnimInitTrans" under the parent, because SetPlayerToSit,
    /// CharacterSitDown and WalkOut all read the position of init_anim_position.
    /// </summary>
    public override void Start()
    {
        island_parent = TGScriptUtils.GetParentIsland(transform);
        init_anim_position = TGScriptUtils.GetFirstTransformInChildsByName(transform.parent, "AnimInitTrans");
        SetUILinked();

        base.Start();
    }
    /// <summary>
    /// Acts only while this bench holds input focus and is in SIT. Left-stick axes of (0.4, 0.4)
    /// give a magnitude of about 0.57, above 0.5, and stand the player up. Axes of (0.3, 0.3) give
    /// about 0.42 and do not.
    /// </summary>
    public override void Update()
    {
        if (Singleton.Instance.InputManager.GetGOFocused() == gameObject)
        {
            if (actual_state == BENCH_STATES.SIT)
            {
                Vector3 direction_move= new Vector3(Singleton.Instance.InputManager.GetAxisValue("HorizontalLeft"), 0f, Singleton.Instance.InputManager.GetAxisValue("VerticalLeft"));
                if (direction_move.magnitude > 0.5f)
                {
                    WalkOut();
                }
            }
        }
    }
    public virtual void SetUILinked()
    {
        ui_questions = Singleton.Instance.UIBenchQuestions;
    }
    /// <summary>
    /// The fill button calls SequenceInstructionsSitPlayer on completion or FillCanceled on cancel.
    /// World interaction stays stopped until FillCanceled runs, or until WalkOut after sitting. The
    /// state is set here, before the sit has happened, and the answer flag is cleared for a fresh
    /// answer.
    /// </summary>
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        BlockPlayerInFilledButton();
        Singleton.Instance.UI_Manager.ShowFilledButton(
            SequenceInstructionsSitPlayer, 
            FillCanceled);
        actual_state = StateAfterSit;
        has_selected_answer = false;
        Singleton.Instance.WorldInteraction.StopWorldInteraction();
    }
    private void FillCanceled()
    {
        Singleton.Instance.WorldInteraction.StartWorldInteraction();
        ReleasePlayerInFilledButton();
    }

    protected virtual void SequenceInstructionsSitPlayer()
    {
        ReleasePlayerInFilledButton();
        SetPlayerToSit(Singleton.Instance.CharacterManager);
    }
    /// <summary>
    /// Turns off interaction and the "reset_bench_01" collider, which FinishReset turns back on. It
    /// then queues a 2-second move to the anchor and a 0.5-second turn toward its forward
    /// direction, with NormalSitDown run when those finish.
    /// </summary>
    void SetPlayerToSit(SCharacterManager _character)
    {
        CanInteract = false;
        ((Collider)TGScriptUtils.GetFirstTransformInChildsByName(transform.parent, "reset_bench_01").GetComponent<BoxCollider>()).enabled = false;
        Singleton.Instance.CharacterInstructionSystem.MoveTo(init_anim_position.position, 2f);
        Singleton.Instance.CharacterInstructionSystem.LookAt(init_anim_position.position + init_anim_position.forward, 0.5f);
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(NormalSitDown);
        HideUI();
    }
    private void NormalSitDown()
    {
        CharacterSitDown();
    }
    /// <summary>
    /// Snaps the character to the anchor with gravity and colliders off and state BLOCKED, raises
    /// the "Reset" layer and sets the sit flag, and then registers this object for input.
    /// ResetAnims and FinishReset reverse the pose, physics and input changes. It ends by enabling
    /// walk-out.
    /// </summary>
    protected virtual void CharacterSitDown(bool _from_force = false)
    {
        
        if (HasToShowGhost)
        {
            CreateGhost();
        }
       
        Singleton.Instance.AnimatorManager.SetSpeedInput(0.01f);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        Singleton.Instance.CharacterManager.SetCharacterColliders(false);
        Singleton.Instance.CharacterController.UseGravity(false);
        Singleton.Instance.CharacterController.SetPosition(init_anim_position.position);
        Singleton.Instance.CharacterController.SetRotation(init_anim_position.rotation);
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Reset"], 1f, 1f);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_bool, true);
        Singleton.Instance.InputManager.EnqueReceiver(gameObject);
        AllowWalkOut();
    }
    /// <summary>
    /// Any LoverGender other than MALE or FEMALE yields a NONBINARY ghost. The ghost moves to the
    /// first child tagged "PosGhost" if one exists, and otherwise stays at the bench position. It
    /// is then parented to the bench and shown in its mirrored sitting pose.
    /// </summary>
    protected void CreateGhost()
    {
        if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE)
        {
            wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.MALE, transform.position);

        }
        else if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.FEMALE)
        {
            wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.FEMALE, transform.position);
        }
        else
        {
            wife_ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.NONBINARY, transform.position);
        }

        Transform _parking_trans= TGScriptUtils.GetFirstTransformInChildsByTag(transform.parent, "PosGhost");

        if (_parking_trans != null)
        {
            wife_ghost.transform.rotation =_parking_trans.rotation;
            wife_ghost.transform.position =_parking_trans.position;
                            
        }
        
        
        wife_ghost.IgnoreGhostInEventSpeechBubble = true;
        wife_ghost.transform.SetParent(transform);

        wife_ghost.GhostAnimator.SetBool("Mirror", true);
        wife_ghost.GhostAnimator.SetBool("SSitReset", true);
        wife_ghost.Show();


        // Unhooks itself from OnAllIslandsLoaded so that, when it was registered there, the ghost
        // is generated only once.
        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.RemoveListener(CreateGhost);


    }
    /// <summary>
    /// Stops any earlier pending change, so only the latest target is applied. For example, a call
    /// with (SIT, 2) followed one second later by a call with (SIT, 0.1) reaches SIT 0.1 seconds
    /// after the second call.
    /// </summary>
    protected void ChangeStateAfterSeconds(BENCH_STATES _new_state, float _seconds)
    {
        actual_state = BENCH_STATES.INTERLUDE;
        if (rutine_change_state != null)
        {
            StopCoroutine(rutine_change_state);
        }
        rutine_change_state = RutineChangeStateAfterSeconds(_new_state, _seconds);
        StartCoroutine(rutine_change_state);
    }
    IEnumerator RutineChangeStateAfterSeconds(BENCH_STATES _state, float _seconds)
    {
        yield return new WaitForSeconds(_seconds);
        actual_state = _state;
    }

    public virtual void OnInputButtonADown()
    {
        if (actual_state == BENCH_STATES.SIT)
        {
            WalkOut();
        }
    }
    public virtual void OnInputClickDown()
    {
        if (actual_state == BENCH_STATES.SIT)
        {
            WalkOut();
        }
    }
    private void OnInputUseDown()
    {
        if (actual_state == BENCH_STATES.SIT)
        {
            WalkOut();
        }
    }
    /// <summary>
    /// While an answer is awaited, it blocks movement and hands the Y button to the negative answer
    /// button, with SitAnswer and ReleasePlayer as its callbacks.
    /// </summary>
    public virtual void OnInputButtonYDown()
    {
        if (actual_state == BENCH_STATES.SIT)
        {
            WalkOut();
        }
        else if (
            (actual_state == BENCH_STATES.WAITING_ANSWER) && !has_selected_answer)
        {
            BlockPlayer();
            ui_questions.ButtonNegative.StartLogic(SitAnswer, ReleasePlayer, BUTTONS.BUTTON_Y);
        }

    }
    public virtual void OnInputNum1Down()
    {
        if (actual_state == BENCH_STATES.SIT)
        {
            WalkOut();
        }
        else if (
            (actual_state == BENCH_STATES.WAITING_ANSWER) && !has_selected_answer)
        {
            BlockPlayer();
            ui_questions.ButtonNegative.StartLogic(SitAnswer, ReleasePlayer, BUTTONS.BUTTON_NUM_1);
        }
    }

    public void OnInputButtonBDown()
    {
        if (actual_state == BENCH_STATES.SIT)
        {
            WalkOut();
        }
    }
    public void OnInputCancelKeyboardDown()
    {
        if (actual_state == BENCH_STATES.SIT)
        {
            WalkOut();
        }
    }
    /// <summary>
    /// The flag check ignores any repeated callback. It holds INTERLUDE for 2 seconds before SIT
    /// and hides the question panel.
    /// </summary>
    void SitAnswer()
    {
        if (has_selected_answer)
        {
            return;
        }
        has_selected_answer = true;
        ChangeStateAfterSeconds(BENCH_STATES.SIT, 2f);
        AfterAnswerHideQuestions();
    }


    protected void AfterAnswerHideQuestions()
    {
        ui_questions.Hide();
    }
    /// <summary>
    /// Does nothing before AllowWalkOut has run or while an exit is in progress. Otherwise it drops
    /// the sit animation, walks the character to half a unit in front of the anchor with
    /// FinishReset queued, hides the ghost and re-enables interaction.
    /// </summary>
    protected void WalkOut()
    {
        if (!is_allow_to_walk_out)
        {
            return;
        }


        if (!walkout_once)
        {
            ResetAnims();
            Singleton.Instance.CharacterController.ResetCurrent();
            Singleton.Instance.CharacterInstructionSystem.MoveTo(init_anim_position.position + (init_anim_position.forward / 2f), 2f);
            Singleton.Instance.CharacterInstructionSystem.StartExecutions(FinishReset);
            walkout_once = true;
            if (wife_ghost != null)
            {
                wife_ghost.Hide();
            }
            CanInteract = true;

            Singleton.Instance.WorldInteraction.StartWorldInteraction();
            Singleton.Instance.WorldInteraction.ForceRefresh(true);

            Singleton.Instance.CharacterManager.CanResetPlayer = true;


        }

    }

    public virtual void ResetAnims()
    {
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Reset"], 0f, 0.5f);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_bool, false);
    }
    /// <summary>
    /// Runs after the exit move and restores the collider, camera, character state, colliders and
    /// gravity. It also releases input focus and clears walkout_once so the next sit can be left.
    /// </summary>
    protected virtual void FinishReset()
    {
        ((Collider)TGScriptUtils.GetFirstTransformInChildsByName(transform.parent, "reset_bench_01").GetComponent<BoxCollider>()).enabled = true;
        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        Singleton.Instance.CharacterManager.SetCharacterColliders(true);
        Singleton.Instance.CharacterController.UseGravity(true);
        Singleton.Instance.InputManager.DequeReceiver();
        walkout_once = false;
    }


    /// <summary>
    /// Stored as interactable even when the bench is saved while occupied, with CanInteract false.
    /// </summary>
    public override void SaveElement()
    {
        object_data.can_interact_data.can_interact = true;
        base.SaveElement();
    }

    /// <summary>
    /// Runs at most once per bench and defers to OnChangeToNormal unless _inmediatly is set. On the
    /// immediate path, placement runs before player_set_to_start_here is set, so the camera angle
    /// at its end is applied only on the deferred path.
    /// </summary>
    public void ForcePlayerToBeSit(bool _inmediatly = false)
    {
        if (!player_set_to_start_here)
        {
            //Start in this bench
            if (!_inmediatly)
            {
                Singleton.Instance.StateMachine.OnChangeToNormal.AddListener((PlaceAfterChangeToNormalStateMachine));
            }
            else
            {
                PlaceAfterChangeToNormalStateMachine();
            }
            player_set_to_start_here = true;
        }
    }
    void PlaceAfterChangeToNormalStateMachine()
    {
        CanInteract = false;
        Singleton.Instance.WorldInteraction.StopWorldInteraction();
        HideUI();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
        ((Collider)TGScriptUtils.GetFirstTransformInChildsByName(transform.parent, "reset_bench_01").GetComponent<BoxCollider>()).enabled = false;
        CharacterSitDown(true);
        ChangeStateAfterSeconds(BENCH_STATES.SIT, 0.1f);
        ui_questions.Hide();
        Singleton.Instance.CharacterManager.CanResetPlayer = false;
        // Must come after CharacterSitDown, which enables walk-out; this keeps the player seated
        // for at least 3 seconds. Invoke finds AllowWalkOut by name, so renaming that method
        // breaks this call.
        is_allow_to_walk_out = false;
        Invoke("AllowWalkOut", 3f);


        // Removed so that a later OnChangeToNormal does not place the player again.
        Singleton.Instance.StateMachine.OnChangeToNormal.RemoveListener(PlaceAfterChangeToNormalStateMachine);


        if (player_set_to_start_here)
        {
            Singleton.Instance.CameraController.CustomCameraAngleAfterFramEnd(78);
        }
    }
    protected void AllowWalkOut()
    {
        is_allow_to_walk_out =true;
    }

    protected void BlockPlayer()
    {
        Singleton.Instance.CharacterManager.IsMovementBlocked = true;
    }
    protected void ReleasePlayer()
    {
        Singleton.Instance.CharacterManager.IsMovementBlocked = false;
    }

}
