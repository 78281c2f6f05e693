/*
 * Runs a jump-into-water ghost event: while the player is on this island the ghost keeps replaying
 * a JumpWater animation, and when the player interacts the character is walked to a start mark and
 * performs the same jump. StartJumpEvent is driven both by island changes and by the ghost's own
 * animation events, so each cycle moves the ghost back to its mark and re-arms the animation two
 * seconds later. InteractWithPlayer turns on per-frame polling, CheckFallingWater watches the
 * character's height while root motion carries it down, and the EnterWater event hands control to
 * BackToNormal, which restores physics and puts the character in the swim state.
 */
using UnityEngine;

public class SJumpEvent : SGhostEvent {

    private SCharacterManager   CharacterManager;
    private SCharacterController CharacterController;

    private SAnimatorManager    AnimatorManager;
    /// <summary>
    /// Holds the pending WaitToStart routine so a new cycle can cancel the previous one before it
    /// fires.
    /// </summary>
    private System.Collections.IEnumerator actual_coroutine;
    /// <summary>
    /// True from InteractWithPlayer until BackToNormal; Update only polls the water height during
    /// this window.
    /// </summary>
    bool playing_event;
    
    /// <summary>
    /// Raised once per jump when the character sinks below -water_offset; its only listener is
    /// BackToNormal.
    /// </summary>
    UnityEngine.Events.UnityEvent EnterWater = new UnityEngine.Events.UnityEvent();
    /// <summary>
    /// Depth below zero at which the jump counts as finished, so with 2.0 the hand-off happens once
    /// y drops under -2.0.
    /// </summary>
    float water_offset = 2.0f;
    /// <summary>
    /// These two flags make the splash particle and the EnterWater event fire at most once per
    /// jump; InteractWithPlayer clears them.
    /// </summary>
    bool water_detected;
    bool water_detected_particle;
    
    public override void Start(){
        // The name is assigned ahead of base.Start, so anything base.Start reads already sees
        // JumpWater.
        ghost_animation_name = "JumpWater";
        base.Start();
        CharacterManager = Singleton.Instance.CharacterManager;
        CharacterController = Singleton.Instance.CharacterController;
        AnimatorManager = Singleton.Instance.AnimatorManager;

        EnterWater.AddListener(BackToNormal);
    }

    public override void Update(){
        if (playing_event){
            CheckFallingWater();
        }
    }

    private void CheckFallingWater(){
        // The splash uses a fixed height of 1.0, not water_offset: a character falling from y 3
        // triggers the particle just under 1.0 and EnterWater only once it passes -2.0.
        if(CharacterController.transform.position.y < 1.0f && !water_detected_particle){
            Singleton.Instance.ParticleSpawner.SpawnParticle(SParticlesSpawner.PARTICLE_TYPE.WATER_DIVE, CharacterController.transform.position);
            water_detected_particle = true;
        }
        if (CharacterController.transform.position.y < -water_offset && !water_detected){
            if(EnterWater != null){
                EnterWater.Invoke();
            }
            water_detected = true;
        }
    }


    /// <summary>
    /// A value of 1 starts a cycle and 2 hides the ghost at once; any other value does nothing.
    /// </summary>
    void StartJumpEvent(int _aux){

        if (_aux == 1) { 
            ghost.transform.position = ghost_trans.position;
            ghost.transform.rotation = ghost_trans.rotation;
            // Animators
            ghost.GhostAnimator.SetBool("JumpWater", false);
            ghost.Show();

           

            // Cancelling the pending start keeps only one delayed StartJumpAnimation alive when
            // cycles are requested back to back.
            if(actual_coroutine != null){
                StopCoroutine(actual_coroutine);
            }

            actual_coroutine = WaitToStart(2.0f);
            StartCoroutine(actual_coroutine);
        }
		else if (_aux == 2)
		{
            ghost.InstantHide();
		}

    }

    System.Collections.IEnumerator WaitToStart(float _wait_time){

        yield return new WaitForSeconds(_wait_time);

        StartJumpAnimation();
    }

    /// <summary>
    /// Called when the player leaves the island; returns early if the ghost has not been created
    /// yet.
    /// </summary>
    void StopJumpEvent()
    {
        if (ghost == null){
            return;
        }
        if (actual_coroutine != null){
            StopCoroutine(actual_coroutine);
        }
        ghost.GhostAnimator.SetBool("JumpWater", false);

        ghost.Hide();
    }


    void StartJumpAnimation() {
        ghost.GhostAnimator.SetBool("JumpWater", true);
    }

    public override void InteractWithPlayer(SCharacterManager _character){
        base.InteractWithPlayer(_character);
        // Queues a walk to the start mark over 2.0 and a turn toward a point one unit in front of
        // it; CharJumpAnimation runs only after these queued instructions complete.
        Singleton.Instance.CharacterInstructionSystem.MoveTo(char_init_trans.position, 2.0f, 0.0f);
        Singleton.Instance.CharacterInstructionSystem.LookAt(char_init_trans.position + char_init_trans.forward, 0.45f, 0.0f);
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(CharJumpAnimation, 0.0f);
        Singleton.Instance.CameraController.BackSeekingEnabled = false;
        // The per-jump flags are reset here, before the fall, so a second jump can splash and
        // finish again.
        water_detected = false;
        water_detected_particle = false;
        playing_event = true;
    }

    void CharJumpAnimation() {

        // Only when is_completed_data evaluates false is it marked completed and the achievement
        // manager told of a ghost interaction.
        if (!object_data.is_completed_data){
            object_data.is_completed_data.is_completed = true;
            SAchievementsManager.Instance.InteractWithGhost();
        }

        // Colliders and gravity are turned off and root motion turned on so the animation alone
        // carries the character off the edge and into the water.
        CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        CharacterManager.SetCharacterColliders(false);
        CharacterController.UseGravity(false);
        AnimatorManager.SetRootMotion(true);
        // The JumpWater layer blends in over 0.25 seconds; BackToNormal blends it out over the
        // same time.
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["JumpWater"], 1.0f, 0.25f);
        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.jump_water_bool, true);

    }

    public override void CreateGhost() {
        base.CreateGhost();
        // Apply rootnotion
        ghost.GhostAnimator.applyRootMotion = true;
        // EVENTS
        ghost.GetComponent<SAnimationEventLinker>().MyEvent.AddListener(StartJumpEvent);
    }

    protected override void OnIslandChange(){
        // The player's current island is compared with the transform of this object's parent
        // IslandGenerator.
        if (Singleton.Instance.CharacterManager.CurrentIsland == gameObject.GetComponentInParent<IslandGenerator>().transform){
            StartJumpEvent(1);
        }else{
            StopJumpEvent();
        }
    }

    /// <summary>
    /// Reverses CharJumpAnimation and ends in the SWIM state because the character is now in the
    /// water; clearing playing_event stops the height checks.
    /// </summary>
    public override void BackToNormal(){
        AnimatorManager.SetRootMotion(false);
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["JumpWater"], 0.0f, 0.25f);
        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.jump_water_bool, false);
        CharacterManager.SetCharacterColliders(true);
        CharacterController.UseGravity(true);

        playing_event = false;
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.SWIM);
    }


}
