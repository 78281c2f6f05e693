/*
 * Runs a meditation ghost event: interacting walks the character to a mark, then CharacterSitDown
 * blocks movement, takes input focus and blends in a seated meditation pose. After a half-second
 * guard, moving the left stick past half deflection or pressing B or cancel starts
 * PrepareForStandUp, which lowers the pose and, 2.2 seconds later, fades the layer and calls
 * BackToNormal. BackToNormal restores colliders, gravity and camera seeking and gives input focus
 * back before the base logic runs.
 */
using System.Collections;
using UnityEngine;

public class SMeditationEvent : SGhostEvent {

    /// <summary>
    /// Blocks standing up until WaitToCanStand has run, and is cleared again as soon as a stand-up
    /// starts so it can only start once.
    /// </summary>
    private bool can_leave;
    
    public override void Start(){
        ghost_animation_name = "Meditation";
        base.Start();

    }

    public override void Update(){
        // Stick input is read only while this object holds input focus, which it gains in
        // CharacterSitDown through EnqueReceiver.
        if(Singleton.Instance.InputManager.GetGOFocused() == gameObject){
            Vector3 direction = new Vector3(Singleton.Instance.InputManager.GetAxisValue("HorizontalLeft"), 0, Singleton.Instance.InputManager.GetAxisValue("VerticalLeft"));
            // The stick vector must exceed 0.5 in length: (0.3, 0.4) gives exactly 0.5 and is
            // ignored, (0.4, 0.4) gives about 0.57 and stands the character up.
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
    }

    void CharacterSitDown(){

        // Only when is_completed_data evaluates false is it marked completed and the achievement
        // manager told of a ghost interaction.
        if (!object_data.is_completed_data){
            object_data.is_completed_data.is_completed = true;
            SAchievementsManager.Instance.InteractWithGhost();

        }

        Singleton.Instance.InputManager.EnqueReceiver(gameObject);
        // Reset before the wait starts so input that arrives during the first 0.5 seconds cannot
        // stand the character up.
        can_leave = false;
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        Singleton.Instance.CharacterManager.SetCharacterColliders(false);
        Singleton.Instance.CharacterController.UseGravity(false);
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Meditation"], 1.0f, 0.5f);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.meditation_bool, true);
        StartCoroutine(WaitToCanStand(0.5f));
        // Posts a Wwise sound event on this object once the character is seated.
        AkSoundEngine.PostEvent("EWifeMeditation", this.gameObject);
    }

    /// <summary>
    /// The B button and cancel both lead to the same guarded stand-up.
    /// </summary>
    void OnInputButtonBDown(){
        PrepareForStandUp();
    }
    void OnInputCancelDown(){
        PrepareForStandUp();
    }

    private void PrepareForStandUp(){
        if (can_leave){
            can_leave = false;
            // Clearing the meditation bool starts the stand-up animation; the 2.2 second wait
            // gives it time to play before the layer is faded out.
            Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.meditation_bool, false);
            StartCoroutine(StandingUp(2.2f));
        }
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
    IEnumerator StandingUp(float waitTime){
        yield return new WaitForSeconds(waitTime);
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Meditation"], 0.0f, 0.25f);
        BackToNormal();
    }
}
