/*
 * Runs a timed cinematic in which the player receives a reward object. When the beam reports that
 * the player stopped at it, the player is blocked, the camera, shake and character animators
 * switch to cinematic states, and particle effects play. An energy stick is then spawned over the
 * player, a screen flash covers its burst, the reward goes into the inventory, and control is
 * restored with an autosave. Each step is chained through WaitXSeconds timers. The completion flag
 * is saved and restored through SISaveElement.
 */
using UnityEngine;
using System.Collections;

public class SEnergyStickCinematicManager : MonoBehaviour, SISaveElement{
    [SerializeField]
    GameObject energy_stick_prefab;
    GameObject energy_stick_created;

    [SerializeField]
    float energy_stick_height = 20;
    /// <summary>
    /// Length of the spawned stick's energystick_reward_02 clip; it sets how long CreateEnergyStick
    /// waits before EnergyStickExplosion.
    /// </summary>
    float energy_stick_anim_duration;
    /// <summary>
    /// Length of the character's SEnergyStickCinematicIntro clip, read in Start; it is added to
    /// beam_burst_sequence_duration to time the stick's creation.
    /// </summary>
    float char_energy_stick_intro_anim_duration;
    /// <summary>
    /// Becomes true in ReturnToNormal, or when loaded data is complete; SaveElement stores it as
    /// complete.
    /// </summary>
    bool cinematic_finished=false;
    [Header("Total intro sequence duration: ")]
    [Header("13 + bottom number ")]
    [SerializeField]
    float beam_burst_sequence_duration = 8;

    [SerializeField]
    ParticleSystem star_particles;
    [SerializeField]
    ParticleSystem ring_particles;
    [SerializeField]
    ParticleSystem after_burst_particles;


    /// <summary>
    /// Holds the single chained step timer. Each step stops it before starting the next, so at most
    /// one chained step is pending.
    /// </summary>
    IEnumerator my_routine;
    SIOConversation pimpollo_logic;
    SIslandLogic island_logic;

    SAnimatorManager character_animator_manager;
    Animator camera_animator;
    /// <summary>
    /// Assigned in DoCamShake, so EnergyStickCinematicEnd relies on StartEnergyStickEvent having
    /// run first.
    /// </summary>
    Animator cam_shake_animator;
    [SerializeField]
    public ObjectAsset reward_asset;

    [SerializeField]
    SCinematicBeam cinematic_beam;
    [SerializeField]
    public float flash_appear_time = 0.2f;
    [SerializeField]
    public float flash_delay_until_fade_out = 1;
    [SerializeField]
    public float flash_disappear_time = 2;
    [SerializeField]
    float wake_up_delay = 1;
    [SerializeField]
    protected SCinematicEnergyStickSaveData cinematic_energy_stick_save_data = new SCinematicEnergyStickSaveData();

    Transform player_transform;

    bool can_be_modified = true;


    void Start() {
        
        camera_animator = Singleton.Instance.CameraController.GetComponent<Animator>();
        cinematic_beam.SetAsInitial();
        star_particles.gameObject.SetActive(false);
        ring_particles.gameObject.SetActive(false);
        after_burst_particles.gameObject.SetActive(false);
        player_transform = Singleton.Instance.CharacterController.transform;
        character_animator_manager = Singleton.Instance.AnimatorManager;
        // Needs character_animator_manager from the line above.
        GetCharIntroAnimTime();
        island_logic = GetComponentInParent<SIslandLogic>();
        if (island_logic != null) {
            ModifyIslandBoxes();
            // The conversation object sleeps until EnergyStickCinematicEnd schedules waking it.
            pimpollo_logic = island_logic.transform.GetComponentInChildren<SIOConversation>();
            if (pimpollo_logic != null) {
                pimpollo_logic.Sleep();
            }
        } else {
            Debug.LogError("Energy stick cinematic manager is not inside an island.It MUST be inside island.");
        }
        // The cinematic starts only when the beam raises this event.
        cinematic_beam.OnPlayerStopAtBeam.AddListener(StartEnergyStickEvent);
    }

    void StartEnergyStickEvent() {
        camera_animator.SetBool("energy_stick_cinematic", true);
        DoCamShake();
        // The player stays BLOCKED until ReturnToNormal restores the previous state.
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        character_animator_manager.SetLayerWeight(character_animator_manager.AnimatorHashId.dic_animator_layers["EnergyStickCinematic"], 1);
        character_animator_manager.SetBool(character_animator_manager.AnimatorHashId.energy_stick_cinematic_start, true);
        ring_particles.gameObject.SetActive(true);
        ring_particles.Play();
        // These two timers run outside my_routine. The burst starts at 7.3 s and the normal beam
        // stops at 8.3 s, so both show together for one second.
        StartCoroutine(WaitXSeconds(8.3f, StopNormalBeam));
        StartCoroutine(WaitXSeconds(7.3f, PlayBurstBeam));
        BlindSequence();
        Debug.Log("StartCinematic");
        AkSoundEngine.PostEvent("EReceiveStickCinematicStart", gameObject);
        GetComponent<SLateStartAmbient>().StopSound();
    }

    void StopNormalBeam() {
        ring_particles.Stop();
        cinematic_beam.BeamParticles.Stop();
    }
    void PlayBurstBeam() {
        cinematic_beam.BeamBurst.gameObject.SetActive(true);
        cinematic_beam.BeamBurst.Play();
    }

    void BlindSequence() {
        if(my_routine != null) {
            StopCoroutine(my_routine);
        }
        my_routine = null;
        // For example, a 4 s intro clip with the default 8 runs CreateEnergyStick 12 s after the
        // cinematic starts.
        my_routine = WaitXSeconds(char_energy_stick_intro_anim_duration + beam_burst_sequence_duration, CreateEnergyStick);
        StartCoroutine(my_routine);
    }

    void CreateEnergyStick() {
        after_burst_particles.gameObject.SetActive(true);
        after_burst_particles.Play();
        cinematic_beam.BeamBurst.Stop();
        character_animator_manager.SetSpecificTrigger(character_animator_manager.AnimatorHashId.energy_stick_cinematic_look_up);
        energy_stick_created = Instantiate(energy_stick_prefab);
        // Keeps the prefab's spawn height and moves the stick over the player's x and z.
        Vector3 aux_pos = energy_stick_created.transform.position;
        Vector3 player_pos = player_transform.position;
        aux_pos.x = player_pos.x;
        aux_pos.z = player_transform.position.z;
        energy_stick_created.transform.position = aux_pos;
        // Read after Instantiate, since the clip comes from the new instance's Animator.
        GetEnergyStickAnimDuration();
        if (my_routine != null) {
            StopCoroutine(my_routine);
        }
        my_routine = null;
        my_routine = WaitXSeconds(energy_stick_anim_duration, EnergyStickExplosion);
        StartCoroutine(my_routine);
    }

    void EnergyStickExplosion() {
        star_particles.transform.position = energy_stick_created.GetComponentInChildren<Animator>().transform.position;        
        star_particles.gameObject.SetActive(true);
        star_particles.Play();
        ScreenFlash();
    }

    void ScreenFlash() {
        character_animator_manager.SetSpecificTrigger(character_animator_manager.AnimatorHashId.energy_stick_cinematic_blind);
        // Both end-of-cinematic callbacks go to the flash manager, which decides when to call
        // them. The reward is added as soon as the flash is requested.
        Singleton.Instance.FlashManager.DoFlash(flash_appear_time, flash_delay_until_fade_out, flash_disappear_time,EnergyStickCinematicEnd,StuffToDoWhileScreenIsWhite);
        Singleton.Instance.InventoryManager.AddObjectToInventory(reward_asset.obj);
    }

    void StuffToDoWhileScreenIsWhite() {
        after_burst_particles.gameObject.SetActive(false);
    }

    #region save/load
    public SBaseSaveData DataToSave {
        get {
            return cinematic_energy_stick_save_data;
        }
    }
    public bool CanBeModified {
        get {
            return can_be_modified;
        }

        set {
            can_be_modified = value;
        }
    }
    #endregion
    void EnergyStickCinematicEnd() {
        
        // Reverses the camera, shake and character flags set when the cinematic started.
        camera_animator.SetBool("energy_stick_cinematic", false);
        cam_shake_animator.SetBool("energy_stick_cinematic", false);
        character_animator_manager.SetSpecificTrigger(character_animator_manager.AnimatorHashId.energy_stick_cinematic_end);
        character_animator_manager.SetLayerWeight(character_animator_manager.AnimatorHashId.dic_animator_layers["EnergyStickCinematic"], 0,2);
        character_animator_manager.SetBool(character_animator_manager.AnimatorHashId.energy_stick_cinematic_start, false);
        if (pimpollo_logic != null) {
            // Runs on its own timer, so the my_routine restart below does not cancel it.
            StartCoroutine(WaitXSeconds(wake_up_delay, pimpollo_logic.WakepUp));
        }
        if (energy_stick_created != null) {
            energy_stick_created.SetActive(false);
        }
        if (my_routine != null) {
            StopCoroutine(my_routine);
        }
        my_routine = null;
        // ReturnToNormal follows two seconds after this step.
        my_routine = WaitXSeconds(2, ReturnToNormal);
        StartCoroutine(my_routine);
    }

    void ReturnToNormal() {
        Singleton.Instance.CameraController.BackSeekingEnabled = true;
        cinematic_finished = true;
        Singleton.Instance.CharacterManager.ReturnToPreviousState();
        // The autosave runs after cinematic_finished is set, so the save records the cinematic as
        // complete.
        Singleton.Instance.SaveManager.Autosave(true);
    }

    void GetEnergyStickAnimDuration() {
        Animator anim_aux = energy_stick_created.GetComponentInChildren<Animator>();
        AnimationClip[] clips_aux = anim_aux.runtimeAnimatorController.animationClips;
        for (int i = 0; i < clips_aux.Length; i++) {
            // With no match, the previous value stays (0 at first); with duplicate names, the last
            // match wins.
            if(clips_aux[i].name == "energystick_reward_02") {
                energy_stick_anim_duration = clips_aux[i].length;
            }
        }
    }

    void GetCharIntroAnimTime() {
        Animator anim_aux = character_animator_manager.GetComponent<Animator>();
        AnimationClip[] clips_aux = anim_aux.runtimeAnimatorController.animationClips;
        for (int i = 0; i < clips_aux.Length; i++) {
            if (clips_aux[i].name == "SEnergyStickCinematicIntro") {
                char_energy_stick_intro_anim_duration = clips_aux[i].length;
            }
        }
    }

    void ModifyIslandBoxes() {
        island_logic.GetComponent<SStarfallIslandBehaviour>().ForceLaunch = true;
    }

    public void ForceStarfallOfBoxes() {
        island_logic.GetComponent<SStarfallIslandBehaviour>().ForceStarFall(20);
    }

    void DoCamShake() {
        cam_shake_animator = Singleton.Instance.CameraController.CamShake.GetComponentInChildren<Animator>();
        AnimationClip[] clips_aux = cam_shake_animator.runtimeAnimatorController.animationClips;
        // Stays 0 if the shake clip is not found, which gives Shake a zero duration.
        float anim_duration_aux=0;
        for (int i = 0; i < clips_aux.Length; i++) {
            if (clips_aux[i].name == "cinematic_stick_camera_shake") {
                anim_duration_aux = clips_aux[i].length;
            }
        }
        Singleton.Instance.CameraController.CamShake.Shake(anim_duration_aux);
        cam_shake_animator.SetBool("energy_stick_cinematic",true);
    }


    /// <summary>
    /// Waits scaled game time, then calls the callback; every delayed step in this class goes
    /// through this.
    /// </summary>
    IEnumerator WaitXSeconds(float _t, UnityEngine.Events.UnityAction _callback) {
        yield return new WaitForSeconds(_t);
        _callback.Invoke();
    }

    #region save/load
    public void SaveElement() {
        // Copies the completion flag into the save data before PrepareToSave.
        SCinematicEnergyStickSaveData save_data = (SCinematicEnergyStickSaveData)DataToSave;
        save_data.complete = cinematic_finished;
        save_data.PrepareToSave(transform);
    }
    public void LoadElement() {
        if (GetComponent<SGUID>() != null) {
            // Without an SGUID nothing loads; a null lookup keeps the current data through ??.
            cinematic_energy_stick_save_data = (SCinematicEnergyStickSaveData)Singleton.Instance.ActualArchipelago.GetSaveDataFromGUID(GetComponent<SGUID>().GUID) ?? cinematic_energy_stick_save_data;
            if (cinematic_energy_stick_save_data.complete) {
                cinematic_finished = true;
                // pimpollo_logic is assigned in Start, so it is only updated once Start has run
                // and found it.
                if (pimpollo_logic != null) {
                    pimpollo_logic.LoadPimpolloFinished();
                }
            }
        }
    }
    #endregion
}
[System.Serializable]
public class SCinematicEnergyStickSaveData : SBaseSaveData {
    public bool complete;
}
