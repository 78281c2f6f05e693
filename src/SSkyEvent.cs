/*
 * Runs a sky-watching ghost event: after walking to a mark, CharacterSitDown seats the character
 * in a Sky pose, takes input focus and starts a pointing cycle. WaitForPoint and Point call each
 * other, so the character first points after 2 seconds and then alternates pointing and lowering
 * the arm every 5 seconds. Stick input past half deflection, B or cancel only count once
 * time_before_can_stand has passed; PrepareForStandUp then clears the sky pose, lowers the arm and
 * calls BackToNormal after transition_to_stand.
 */
using System.Collections;
using UnityEngine;

public class SSkyEvent : SGhostEvent {

    private enum SKYSTATES {
        IDLE=0,
        POINTING,
        POINTING_IDLE,
        POINTING_INVERT
    }

    private bool can_leave;
    /// <summary>
    /// Used both as the blend time for bringing in the Sky layer and as the delay before the arm is
    /// lowered when standing up.
    /// </summary>
    private float transition_time = 0.75f;
    /// <summary>
    /// Seconds between clearing the sky bool and fading the layer out and restoring the character.
    /// </summary>
    private float transition_to_stand = 2.5f;
    private float time_before_can_stand = 2.2f;

    public override void Start(){
        ghost_animation_name = "Sky";
        base.Start();

    }

    public override void Update(){
        if(Singleton.Instance.InputManager.GetGOFocused() == gameObject){
            Vector3 direction = new Vector3(Singleton.Instance.InputManager.GetAxisValue("HorizontalLeft"), 0, Singleton.Instance.InputManager.GetAxisValue("VerticalLeft"));
            if(direction.magnitude > 0.5f){
                PrepareForStandUp();
            }
        }
    }

    public override void InteractWithPlayer(SCharacterManager _character){
        base.InteractWithPlayer(_character);
        Singleton.Instance.CharacterInstructionSystem.MoveTo(char_init_trans.position, 2.0f, 0.0f);
        Singleton.Instance.CharacterInstructionSystem.LookAt(char_init_trans.position + char_init_trans.forward, 0.45f, 0.0f);
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(CharacterSitDown, 0.0f);
        Singleton.Instance.CameraController.BackSeekingEnabled = false;
        // Cleared here, before the walk, so no input can end the event until WaitToCanStand sets
        // it again.
        can_leave = false;
    }

    void CharacterSitDown(){

        // Only when is_completed_data evaluates false is it marked completed and the achievement
        // manager told of a ghost interaction.
        if (!object_data.is_completed_data){
            object_data.is_completed_data.is_completed = true;
            SAchievementsManager.Instance.InteractWithGhost();

        }
        Singleton.Instance.InputManager.EnqueReceiver(gameObject);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        Singleton.Instance.CharacterManager.SetCharacterColliders(false);
        Singleton.Instance.CharacterController.UseGravity(false);
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Sky"], 1.0f, transition_time);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sky_bool, true);
        StartCoroutine(WaitToCanStand(time_before_can_stand));
        // Starts the pointing cycle: point at 2 s, lower at 7 s, point again at 12 s, and so on.
        StartCoroutine(WaitForPoint(2.0f, true));
    }

    /// <summary>
    /// Each branch sets the pointing bool and schedules the opposite call, which is what keeps the
    /// pointing going.
    /// </summary>
    void Point(bool _value){
        if (_value){
            Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sky_point_bool, true);
            StartCoroutine(WaitForPoint(5.0f, false));
        }
        else{
            Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sky_point_bool, false);
            StartCoroutine(WaitForPoint(5.0f, true));
        }
    }

    void OnInputButtonBDown(){
        PrepareForStandUp();
    }
    void OnInputCancelDown(){
        PrepareForStandUp();
    }

    private void PrepareForStandUp(){
        if (can_leave){
            can_leave = false;
            // Both routines start together: the arm is lowered after 0.75 seconds while the full
            // stand-up finishes after 2.5.
            StartCoroutine(StandingUp(transition_to_stand));
            StartCoroutine(WaitForPoint(transition_time, false));
        }
    }

    IEnumerator StandingUp(float waitTime){
        // The sky bool is cleared before the wait, so the stand-up animation plays during the 2.5
        // seconds rather than after them.
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sky_bool, false);
        yield return new WaitForSeconds(waitTime);
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Sky"], 0.0f, 0.25f);
        BackToNormal();
    }

    public override void BackToNormal(){
        Singleton.Instance.CharacterManager.SetCharacterColliders(true);
        Singleton.Instance.CharacterController.UseGravity(true);
        Singleton.Instance.CameraController.BackSeekingEnabled = true;
        // Gives back the input focus taken in CharacterSitDown.
        Singleton.Instance.InputManager.DequeReceiver();
        base.BackToNormal();
    }

    IEnumerator WaitToCanStand(float waitTime){
        yield return new WaitForSeconds(waitTime);
        can_leave = true;
    }

    private IEnumerator WaitForPoint(float _wait_time, bool _value){
        yield return new WaitForSeconds(_wait_time);
        Point(_value);
    }
}
