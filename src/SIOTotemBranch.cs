/*
 * Runs a question-and-answer totem that an energy receiver wakes up and puts back to sleep. Once
 * the totem has energy and the player enters its trigger, it slows the player and steers them
 * toward a set spot. It then plays a long scripted sequence of intro sentences, the question UI,
 * outro sentences after the answer, a ghost birth cinematic, and finally moves the ghost and
 * character onto the emerge launcher found under the grandparent. The steps are chained through
 * timed Invoke calls, conversation callbacks and coroutines rather than one driver method. The
 * state enum, has_energy and CanInteract are shared between the energy handlers and the trigger.
 * The sentence lists are re-read on every language change until the branch is saved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SIOTotemBranch : SIOBasicQA, IResetObject
{
    [SerializeField]
    private STotemLook totem_look = null;

    [SerializeField]
    private SEnergyReceiverComponent energy_component = null;

    private Quaternion initial_local_rotation;

    private IEnumerator anim_awake;

    public enum TOTEM_STATE
    {
        SLEEP, WAITING_ANSWER, QUESTION_ANSWERED
    }
    /// <summary>
    /// AnimAwakeFinished moves the state to WAITING_ANSWER and QuestionAnswered moves it to
    /// QUESTION_ANSWERED. TotemLosesEnergy goes back to SLEEP only from WAITING_ANSWER, so losing
    /// energy after the answer leaves the totem answered.
    /// </summary>
    private TOTEM_STATE actual_totem_state = TOTEM_STATE.SLEEP;

    [SerializeField]
    private GameObject totem_mouth = null;
    [SerializeField]
    private GameObject particles_sleep = null;

    [SerializeField]
    private SObjectParticleSingle particles_rudder_left = null;
    [SerializeField]
    private SObjectParticleSingle particles_rudder_right = null;

    [SerializeField]
    private SObjectParticleSingle totem_burst_particles = null;
    [SerializeField]
    private SObjectParticleSingle particle_inital_position = null;
    [SerializeField]
    private SObjectParticleSingle player_ring_particle_fade = null;
    [SerializeField]
    private SObjectParticleSingle player_end_particle = null;

    /// <summary>
    /// Set by the energy events and checked by the trigger and the long-distance handlers; it stays
    /// false when energy arrives after the question was answered.
    /// </summary>
    private bool has_energy;

    private SGhostCharacter ghost;

    private GameObject ghost_sphere;
    public UnityEvent OnStartConversation = new UnityEvent();

    [SerializeField]
    private List<GameObject> list_eyes = new List<GameObject>();
    /// <summary>
    /// Latches the first qualifying trigger entry so the slow-down coroutine starts once;
    /// ResetCinematicLogic clears it.
    /// </summary>
    private bool entered_trigger;

    [SerializeField]
    private Transform player_birth_pos = null;

    [SerializeField]
    private Transform ghost_birth_end_pos = null;

    [SerializeField]
    private float ghost_birth_scale_time = 5;

    [SerializeField]
    private float ghost_birth_total_time = 10;

    [SerializeField]
    private float ghost_birth_height = 2;

    private Animator camera_animator = null;

    [SerializeField]
    private Transform initial_player_pos = null;

    /// <summary>
    /// Guards StartTotemCinematicLogic against a second run; because it is serialized, a true value
    /// set in the inspector blocks the cinematic until ResetCinematicLogic clears it.
    /// </summary>
    [SerializeField]
    private bool started = false;

    /// <summary>
    /// Filled lazily by SlowDownCharacterSpeed and read by CreateGhost, so the approach must have
    /// run before the birth cinematic creates the ghost.
    /// </summary>
    private Transform player_transform = null;

    /// <summary>
    /// Distance from initial_player_pos at which the approach ends and the cinematic starts; it is
    /// also the distance paired with speed 0.4 in the speed formula.
    /// </summary>
    [SerializeField]
    private float dist_limit_to_optimal_pos = 0;
    private float current_dist_to_opt_pos = 0;

    private float start_dist = 0;

    protected override bool IsHeightDependant
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Subscribing in Awake puts both handlers in place before Start runs on any object.
    /// </summary>
    public void Awake()
    {
        energy_component.OnEnergyReceivedEvent.AddListener(TotemReceivesEnergy);
        energy_component.OnEnergyLostEvent.AddListener(TotemLosesEnergy);
    }

    public override void Start()
    {
        // When not assigned in the inspector, the look is searched among the parent's children and
        // then the grandparent's; the second null check logs if both searches fail.
        if (totem_look == null)
        {
            InitializeTotemLook();
        }

        if (totem_look == null)
        {
            Debug.LogError("Totem doesnt have totem look");
        }

        // Applies the current state's eyes and sleep particles before the base Start runs.
        InitializeAsState();
        base.Start();
        // The sleep sound is posted 0.1 s later through LateStart instead of directly in Start.
        StartCoroutine(LateStart(0.1f));
        InitializeTotemSpecialSentences();
        // Re-reads both sentence lists whenever the language changes; SaveAfterBranchSelected
        // removes this listener.
        Singleton.Instance.TextManager.OnLanguageChanged.AddListener(InitializeTotemSpecialSentences);
        camera_animator = Singleton.Instance.CameraController.GetComponent<Animator>();
    }

    private IEnumerator LateStart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        AkSoundEngine.PostEvent("ETotemSleep", gameObject);
    }


    private void InitializeTotemLook()
    {
        if(transform.parent != null)
        {
            totem_look = transform.parent.GetComponentInChildren<STotemLook>();
        }
        
        if(totem_look == null && transform.parent != null && transform.parent.parent != null)
        {
            totem_look = transform.parent.parent.GetComponentInChildren<STotemLook>();
        }
    }

    /// <summary>
    /// Resets the eyes to tile 0 and turns the sleep particles off, then applies the look of the
    /// current state. Only SLEEP has a look of its own, tile 1 with the particles on; the other two
    /// states keep the reset look.
    /// </summary>
    private void InitializeAsState()
    {
        if (particles_sleep != null)
        {
            particles_sleep.SetActive(false);
        }
        

        ModifyEyesTile(0);

        switch (actual_totem_state)
        {
            case TOTEM_STATE.SLEEP:
                ModifyEyesTile(1);
                if (particles_sleep != null)
                {
                    particles_sleep.SetActive(true);
                }
                
                break;
            case TOTEM_STATE.WAITING_ANSWER:
                break;
            case TOTEM_STATE.QUESTION_ANSWERED:
                break;
        }
    }

    /// <summary>
    /// Runs the base camera behaviour and then shows the question UI, so the UI appears as part of
    /// InteractWithPlayer.
    /// </summary>
    public override void CameraBehaviour()
    {
        base.CameraBehaviour();
        ShowQAUI();
    }

    public override void InitializeQAStruct()
    {
        // Takes the BRANCH entry with argument 1 from the QA manager and stores it before the base
        // method runs.
        my_qa_structure = Singleton.Instance.QAManager.GetSpecificQAStruct(SQAManager.QATYPE.BRANCH, 1);
        base.InitializeQAStruct();
    }

    /// <summary>
    /// Called once the player answers. It stops the talk sound with a 1000 ms exponential fade and
    /// closes the mouth shader, then waits two seconds in WaitAnimTalk before showing the outro,
    /// whose end calls LogicBeforeBirthAnim. The state changes right away, so a later energy loss
    /// cannot put the answered totem to sleep.
    /// </summary>
    public override void QuestionAnswered()
    {
        AkSoundEngine.ExecuteActionOnEvent("ETotemTalk", AkActionOnEventType.AkActionOnEventType_Stop, gameObject, 1000, AkCurveInterpolation.AkCurveInterpolation_Exp3);
        totem_mouth.GetComponent<Renderer>().material.SetFloat("_IsTalking", 0);
        Singleton.Instance.WorldInteraction.ForceRefresh();
        StartCoroutine(WaitAnimTalk());
        actual_totem_state = TOTEM_STATE.QUESTION_ANSWERED;
        energy_component.DoesntLoseEnergy = true;
        BlockInteract();
    }

    /// <summary>
    /// Blocks movement and fades the Totems animator layer to 0 over 0.2 before the coroutine
    /// raises the GhostBirthCinematic layer.
    /// </summary>
    public void DoBirthAnimation()
    {
        Singleton.Instance.CharacterManager.IsMovementBlocked = true;
        Debug.Log("Doing ghost birth animation.");
        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["Totems"], 0, 0.2f);
        Singleton.Instance.WorldInteraction.ForceRefresh();
        StartCoroutine(BirthAnimationTest());
    }

    /// <summary>
    /// Times the cinematic against a 34.55 s clip. The ghost and sphere appear at 7.55 s, and from
    /// 16.55 s the rudder particles start and the sphere's fresnel fades. At 34.55 s the sphere is
    /// destroyed and LogicAfterBirthAnim moves the ghost on.
    /// </summary>
    private IEnumerator BirthAnimationTest()
    {
        float cinematic_clip_length = 34.55f;

        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["GhostBirthCinematic"], 1, 0.1f);
        Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.ghost_birth_cinematic, true);
        float time_passed = 0;
        bool ghost_created = false;
        Vector3 sphere_pos = Vector3.zero;
        bool sphere_going_white = false;
        float initial_shader_property_value = 0;
        float current_shader_property_value = 0;

        // Clears the camera cinematic flag that StartTotemCinematicLogic set to true.
        camera_animator.SetBool("ghost_birth_cinematic", false);

        while (true)
        {
            time_passed += Time.deltaTime;
            yield return null;
            // ghost_created makes CreateGhost run only once, and the same step ends the
            // character's scared look.
            if (time_passed >= 7.55f && ghost_created == false)
            {
                CreateGhost();
                ghost_created = true;
                Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.look_at_totem_scared, false);
            }
            if(time_passed >= cinematic_clip_length)
            {
                break;
            }
            // ghost_sphere stays null until CreateGhost runs. After that the sphere follows the
            // ghost every frame, placed 0.6 above its position.
            if(ghost_sphere != null)
            {
                sphere_pos = ghost.transform.position;
                sphere_pos.y += 0.6f;
                ghost_sphere.transform.position = sphere_pos;
                // The first pass reads the starting fresnel value and starts both rudder particles
                // once; later passes only continue the fade.
                if(time_passed >= 16.55f)
                {
                    if(sphere_going_white == false)
                    {
                        sphere_going_white = true;
                        initial_shader_property_value = ghost_sphere.GetComponentInChildren<Renderer>().materials[0].GetFloat("_FresnelAmount");
                        current_shader_property_value = initial_shader_property_value;
                        particles_rudder_left.PlayParticle();
                        particles_rudder_right.PlayParticle();
                    }
                    // Lerping toward 0 by Time.deltaTime * 2 each frame is an exponential decay.
                    // At 60 fps the factor is about 0.033, so each frame keeps about 96.7% of the
                    // value and about 13% is left after one second.
                    current_shader_property_value = Mathf.Lerp(current_shader_property_value, 0, Time.deltaTime * 2);
                    ghost_sphere.GetComponentInChildren<Renderer>().materials[0].SetFloat("_FresnelAmount", current_shader_property_value);
                }
            }
            
        }
        // Only the sphere is destroyed here; the ghost is kept for the rudder steps that follow.
        Destroy(ghost_sphere);
        LogicAfterBirthAnim();
    }

    private IEnumerator WaitAnimTalk()
    {
        yield return new WaitForSeconds(2f);
        ShowOutroSentences();
    }

    /// <summary>
    /// Runs at the end of the outro conversation. It releases the input receiver, raises
    /// OnQAAnswered and marks the questions answered. It also completes the parent island if one
    /// exists and sets the saved completion flag. It then restores input, movement and the normal
    /// camera before starting the birth animation, which blocks movement again.
    /// </summary>
    public void LogicBeforeBirthAnim()
    {
        Singleton.Instance.InputManager.DequeReceiver();
        if (OnQAAnswered != null)
        {
            OnQAAnswered.Invoke();
        }
        are_questions_answered = true;
        AkSoundEngine.PostEvent("ERudderFirstTotem", gameObject);
        Singleton.Instance.CharacterManager.IsInputBlocked = false;
        Singleton.Instance.CharacterManager.IsMovementBlocked = false;
        SIslandLogic islandLogic = GetComponentInParent<SIslandLogic>();
        if (islandLogic != null)
        {
            islandLogic.CompleteIsland();
        }
        object_data.is_completed_data.is_completed = true;

        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["Totems"], 0, 0.2f);
        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);
        Singleton.Instance.WorldInteraction.ForceRefresh();

        DoBirthAnimation();
    }

    /// <summary>
    /// Ends the ghost's birth animation with root motion off and stops the rudder particles.
    /// </summary>
    public void LogicAfterBirthAnim()
    {
        ghost.GhostAnimator.applyRootMotion = false;
        ghost.GhostAnimator.SetBool("GhostBirth", false);
        StopRudderParticles();

        // Moves the ghost over 0.8 to the launcher's right character point, with
        // SetCharacterInCorrectPositionForRudder as the move's callback. Every launcher lookup
        // here expects an IOEmergeMechanicLauncher among the grandparent's children.
        ghost.MoveGhostToPos(transform.parent.parent.GetComponentInChildren<IOEmergeMechanicLauncher>().CharacterTransformRight.position, 0.8f, SetCharacterInCorrectPositionForRudder);
    }

    /// <summary>
    /// Runs after the character reaches the left point. It hands the ghost to the launcher,
    /// switches the launcher to its emerge state and subscribes the autosave to its return to
    /// normal. It also turns camera back-seeking back on after SlowDownCharacterSpeed turned it
    /// off.
    /// </summary>
    public void DoRudderAction()
    {
        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["Totems"], 0, 0.2f);
        Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.walk_to_totem_scared, false);
        transform.parent.parent.GetComponentInChildren<IOEmergeMechanicLauncher>().TransferGhost(ghost);
        transform.parent.parent.GetComponentInChildren<IOEmergeMechanicLauncher>().ChangeStateToEmergeStateNew();
        transform.parent.parent.GetComponentInChildren<IOEmergeMechanicLauncher>().OnBackToNormalAfterEmergeEvent.AddListener(SaveAfterBranchSelected);
        Singleton.Instance.CameraController.BackSeekingEnabled = true;

    }


    /// <summary>
    /// Drops the cinematic layer and flag, then queues a 1.3 move of the character to the
    /// launcher's left point and runs it with DoRudderAction as the completion callback.
    /// </summary>
    private void SetCharacterInCorrectPositionForRudder()
    {
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["GhostBirthCinematic"], 0, 0.2f);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.ghost_birth_cinematic, false);
        Singleton.Instance.CharacterInstructionSystem.MoveTo(transform.parent.parent.GetComponentInChildren<IOEmergeMechanicLauncher>().CharacterTransformLeft.position, 1.3f, 0);
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(DoRudderAction);


        // Invoke finds the method by its name string, so renaming StopRudderParticles breaks this
        // call without a compile error.
        Invoke("StopRudderParticles", 2f);
    }

    /// <summary>
    /// Runs once per subscription because it removes itself from the launcher event. It also drops
    /// the language listener, so the sentences are no longer refreshed after this save.
    /// </summary>
    private void SaveAfterBranchSelected()
    {
        Singleton.Instance.SaveManager.Autosave(true);
        transform.parent.parent.GetComponentInChildren<IOEmergeMechanicLauncher>().OnBackToNormalAfterEmergeEvent.RemoveListener(SaveAfterBranchSelected);
        Singleton.Instance.TextManager.OnLanguageChanged.RemoveListener(InitializeTotemSpecialSentences);
    }

    private void StopRudderParticles()
    {
        particles_rudder_left.StopWithRoutine();
        particles_rudder_right.StopWithRoutine();
    }

    /// <summary>
    /// Any lover gender other than MALE or FEMALE falls through to NONBINARY. The ghost spawns at
    /// the character's position, and the sphere is loaded from Resources at
    /// GhostModels/birth_sphere.
    /// </summary>
    private void CreateGhost()
    {
        Vector3 player_pos = Singleton.Instance.CharacterController.transform.position;
        if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE)
        {
            ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.MALE, player_pos);
        }
        else if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.FEMALE)
        {
            ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.FEMALE, player_pos);
        }
        else
        {
            ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.NONBINARY, player_pos);
        }

        ghost_sphere = Instantiate((GameObject)Resources.Load("GhostModels/birth_sphere"));
        ghost_sphere.transform.position = ghost.transform.position;
        // Zeroing y makes LookRotation give only a heading. For example, a player 3 units along x
        // and 4 along z from the right point gives a heading of (0.6, 0, 0.8) with no tilt.
        Vector3 dir = player_transform.transform.position - transform.parent.parent.GetComponentInChildren<IOEmergeMechanicLauncher>().CharacterTransformRight.position;
        dir.y = 0;
        ghost.transform.rotation = Quaternion.LookRotation(dir);
        ghost_sphere.transform.rotation = player_transform.transform.rotation;
        ghost.GhostAnimator.applyRootMotion = true;
        ghost.GhostAnimator.SetBool("GhostBirth", true);
        ghost.GhostBirthShow();
        ghost_sphere.GetComponent<Animator>().SetBool("sphere_anim", true);
        AkSoundEngine.PostEvent("EWifeCreation", ghost.gameObject);
    }

    /// <summary>
    /// Callback for the end of the intro conversation; it opens the QA through the normal
    /// interaction path.
    /// </summary>
    private void InteractionAfterTalkWithPlayer()
    {
        InteractWithPlayer(Singleton.Instance.CharacterManager);
    }

    /// <summary>
    /// Finishes the running UI animation first and returns early when the character is not at the
    /// totem's height. Otherwise it clears input, blocks movement and builds the QA struct before
    /// the camera behaviour shows it.
    /// </summary>
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        Singleton.Instance.UI_Manager.DoCompleteAnimationOnActualUI();

        if (!CharacterSameHeight())
        {
            return;
        }
        Singleton.Instance.CharacterManager.ResetInput();
        Singleton.Instance.CharacterManager.IsMovementBlocked = true;
        InitializeQAStruct();
        CameraBehaviour();
        CharacterBehaviour();
        Singleton.Instance.UI_Manager.SetVisibleInteract(false, TypeInteractUI);
        Singleton.Instance.CharacterManager.IsMovementBlocked = true;
    }
    private void SlowDownPlayer()
    {
        StartCoroutine(SlowDownCharacterSpeed());
    }

    /// <summary>
    /// Loops once per frame until the player is within dist_limit_to_optimal_pos of
    /// initial_player_pos. Each pass sets the character speed from the current distance and aims
    /// the camera-relative direction at the target spot.
    /// </summary>
    private IEnumerator SlowDownCharacterSpeed()
    {
        if(player_transform == null)
        {
            player_transform = Singleton.Instance.CharacterController.transform;
        }

        InputManager input_manager = Singleton.Instance.InputManager;

        // Measured once, so the speed formula always starts from where the player entered the
        // trigger.
        start_dist = Vector3.Distance(player_transform.position, initial_player_pos.position);

        Vector3 stick_dir = Vector3.zero;

        Vector3 override_cam_rel_Dir = (initial_player_pos.position - player_transform.position).normalized * stick_dir.sqrMagnitude;
        override_cam_rel_Dir = TGScriptUtils.TruncateVector(override_cam_rel_Dir, 1f);

        float original_speed = Singleton.Instance.CharacterController.Speed;
        float current_speed = original_speed;

        Singleton.Instance.CameraController.BackSeekingEnabled = false;
        while (true)
        {
            // Axis values under 0.15 in magnitude count as zero, so a resting stick adds no push.
            if (Mathf.Abs(input_manager.GetAxisValue("HorizontalLeft")) >= 0.15f)
            {
                stick_dir.x = input_manager.GetAxisValue("HorizontalLeft");
            }
            else
            {
                stick_dir.x = 0;
            }

            if (Mathf.Abs(input_manager.GetAxisValue("VerticalLeft")) >= 0.15f)
            {
                stick_dir.z = input_manager.GetAxisValue("VerticalLeft");
            }
            else
            {
                stick_dir.z = 0;
            }

            current_dist_to_opt_pos = Vector3.Distance(player_transform.position, initial_player_pos.position);

            // LinearFormula receives the start distance paired with the original speed, the limit
            // distance paired with 0.4, and the current distance.
            current_speed = TGScriptUtils.LinearFormula(start_dist, original_speed, dist_limit_to_optimal_pos, 0.4f, current_dist_to_opt_pos);

            Singleton.Instance.CharacterController.Speed = current_speed;
            // Only the stick's squared magnitude is used, not its direction, and the result is
            // capped at length 1. A stick at (0.5, 0, 0) gives 0.25 of the unit direction to the
            // target, and (0.6, 0, 0.8) gives the whole unit direction.
            override_cam_rel_Dir = (initial_player_pos.position - player_transform.position).normalized * stick_dir.sqrMagnitude;
            override_cam_rel_Dir = TGScriptUtils.TruncateVector(override_cam_rel_Dir, 1f);

            Singleton.Instance.CameraController.CamRelDir = override_cam_rel_Dir;

            yield return null;

            // This checks the distance measured before the yield. On arrival the cinematic starts
            // and the camera override flag is cleared.
            if (current_dist_to_opt_pos <= dist_limit_to_optimal_pos)
            {
                StartTotemCinematicLogic();
                Singleton.Instance.CameraController.OverrideCamRelDir = false;
                break;
            }
        }
    }
    /// <summary>
    /// Clears the branch selection, turns the character toward the totem and raises the Totems
    /// layer with the scared look.
    /// </summary>
    public void StartTalkingToTotem()
    {
        if(ghost != null)
        {
            Destroy(ghost);
        }
        Singleton.Instance.QABranchManager.SelectBranch(SQABranchManager.BRANCHTYPE.NONE);
        Singleton.Instance.CharacterInstructionSystem.LookAt(base.transform.position, 0.5f, 0);
        Singleton.Instance.CharacterInstructionSystem.StartExecutions();
        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["Totems"], 1, 0.2f);
        Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.look_at_totem_scared, true);
        // The two delays are 0.5 s apart, so the ring particles stop just before the intro starts;
        // both methods are found by name.
        Invoke("StopRingParticles", 11.333f);
        Invoke("ShowTotemIntroSentences", 11.833f);
    }

    /// <summary>
    /// Raises OnStartConversation and forces the awake state whatever the energy state is. It plays
    /// the burst particles and talk sound, opens the mouth shader and registers this object as
    /// input receiver. It then shows the intro, whose end calls InteractionAfterTalkWithPlayer.
    /// </summary>
    public void ShowTotemIntroSentences()
    {
        if (OnStartConversation != null)
        {
            OnStartConversation.Invoke();
        }

        AnimAwakeFinished();

        if(player_end_particle != null)
        {
            player_end_particle.PlayParticle(true);
        }

        if(totem_burst_particles != null)
        {
            totem_burst_particles.PlayParticle(true);
        }
        AkSoundEngine.PostEvent("ETotemTalk", gameObject);
        totem_mouth.GetComponent<Renderer>().material.SetFloat("_IsTalking", 1);
        Singleton.Instance.InputManager.EnqueReceiver(gameObject);
        Singleton.Instance.UIConversation.ShowSentences(intro_sentences, InteractionAfterTalkWithPlayer, SUIConversation.TYPE_CONVERSATION.CONVERSATION, gameObject,99);
    }

    private void StopRingParticles()
    {
        if(particle_inital_position != null)
        {
            particle_inital_position.StopWithRoutine();
        }
        if(player_ring_particle_fade != null)
        {
            player_ring_particle_fade.StopWithRoutine();
        }
    }

    /// <summary>
    /// Sets the follow target and the totem question type before the base shows the UI, then turns
    /// the button override off afterwards.
    /// </summary>
    protected override void ShowQAUI()
    {
        Singleton.Instance.QAUIManager.SetFollowObjectQuestions(gameObject, SQAUIManager.TYPE_QUESTION.TOTEM);
        base.ShowQAUI();
        Singleton.Instance.QAUIManager.OverrideShowTwitterButton(false);
    }

    /// <summary>
    /// Both lists are filled in Start and on each language change, and stay empty until Start runs.
    /// </summary>
    private List<string> intro_sentences = new List<string>();
    private List<string> outro_sentences = new List<string>();
    private void InitializeTotemSpecialSentences()
    {
        intro_sentences = Singleton.Instance.TextManager.GetSubkeyTextList("qa_branch", "Q2INTRO_TOTEM_BRANCH");
        outro_sentences = Singleton.Instance.TextManager.GetSubkeyTextList("qa_branch", "Q3OUTRO_TOTEM_BRANCH");

    }

    /// <summary>
    /// started limits this to one run until ResetCinematicLogic. It sets the camera cinematic flag,
    /// plays the ring fade particles, starts the talk sequence and switches the music state.
    /// </summary>
    private void StartTotemCinematicLogic()
    {
        if(started)
        {
            return;
        }
        started = true;
        AkSoundEngine.PostEvent("EWifeCreationCinematicStart", gameObject);
        camera_animator.SetBool("ghost_birth_cinematic", true);
        if (player_ring_particle_fade != null)
        {
            player_ring_particle_fade.PlayParticle();
        }
        StartTalkingToTotem();
        Singleton.Instance.AudioManager.SetActualArchipelagoState("MusicIsland_WIND_WIFE");
    }

    private void ShowOutroSentences()
    {
        Singleton.Instance.UIConversation.ShowSentences(outro_sentences, LogicBeforeBirthAnim, SUIConversation.TYPE_CONVERSATION.CONVERSATION, gameObject, 99);
    }

    private void ForceNextSentence()
    {
        Singleton.Instance.UIConversation.ForceNextSentence();
    }

    /// <summary>
    /// Builds a camera-style point 17 units out from the player, on the side away from the totem,
    /// and 17 units up, facing the totem. Each call creates a new GameObject, and nothing here
    /// destroys it.
    /// </summary>
    private Transform CalculateBackPosition()
    {
        int max_distance = 17;
        int height_distance = 17;

        Vector3 totem_pos = transform.position;
        Vector3 player_pos = Singleton.Instance.CharacterController.transform.position;

        // Lifting the player to the totem's height keeps the direction horizontal. For a totem at
        // (0,5,0) and a player at (3,0,4), the direction is (0.6,0,0.8) and the result is (3,0,4)
        // + 17·(0.6,0,0.8) + (0,17,0) = (13.2,17,17.6).
        float diff_ys = totem_pos.y - player_pos.y;
        Vector3 player_pos_same_height = player_pos + new Vector3(0, diff_ys, 0);


        Vector3 normal_direction = Vector3.Normalize(player_pos_same_height - totem_pos);


        Vector3 desired_position = player_pos + normal_direction * max_distance + new Vector3(0, height_distance, 0);

        Transform auxiliar_position = new GameObject("aux_calculate_pos").transform;

        auxiliar_position.position = desired_position;
        auxiliar_position.LookAt(totem_pos);

        return auxiliar_position;

    }

    /// <summary>
    /// Skips everything, including the base call, while the totem sleeps without energy; the look
    /// starts only when the state is not SLEEP.
    /// </summary>
    public override void LongDistanceEnters()
    {
        if (actual_totem_state == TOTEM_STATE.SLEEP && has_energy == false)
        {
            return;
        }
        base.LongDistanceEnters();
        if (totem_look != null && actual_totem_state != TOTEM_STATE.SLEEP)
        {
            totem_look.HasToLook(true);
        }
    }

    /// <summary>
    /// Mirrors LongDistanceEnters, but stops the look before calling the base.
    /// </summary>
    public override void LongDistanceExits()
    {
        if (actual_totem_state == TOTEM_STATE.SLEEP && has_energy == false)
        {
            return;
        }
        if (totem_look != null && actual_totem_state != TOTEM_STATE.SLEEP)
        {
            totem_look.HasToLook(false);
        }

        base.LongDistanceExits();
    }

    /// <summary>
    /// These reset hooks do nothing, so a reset leaves the state, the energy flags and the
    /// cinematic latches unchanged.
    /// </summary>
    public void PreReset()
    {
        
    }

    public void Reset()
    {
       
    }

    public void PostReset()
    {
        
    }

    /// <summary>
    /// Sets _ActualTile on each eye's own material instance: 1 while asleep and 0 when awake. An
    /// empty list only logs the error, and the loop then does nothing.
    /// </summary>
    private void ModifyEyesTile(int _tile_to_set)
    {
        if (list_eyes.Count == 0)
        {
            Debug.LogError("Eyes not linked");
        }

        for (int i = 0; i < list_eyes.Count; i++)
        {
            list_eyes[i].GetComponent<Renderer>().material.SetFloat("_ActualTile", _tile_to_set);
        }
    }

    /// <summary>
    /// Applies the awake state after a two-second wait.
    /// </summary>
    private IEnumerator RutineAnimationTotemAwake()
    {
        yield return new WaitForSeconds(2f);
        AnimAwakeFinished();
    }

    /// <summary>
    /// Sets WAITING_ANSWER, enables every eye Animator, shows tile 0 and hides the sleep particles.
    /// </summary>
    private void AnimAwakeFinished()
    {
        actual_totem_state = TOTEM_STATE.WAITING_ANSWER;
        if (list_eyes.Count > 0)
        {
            for (int i = 0; i < list_eyes.Count; i++)
            {
                list_eyes[i].GetComponent<Animator>().enabled = true;
            }
        }

        ModifyEyesTile(0);

        if (particles_sleep != null)
        {
            particles_sleep.SetActive(false);
        }
    }

    /// <summary>
    /// Only the player's interaction collider counts, and only while the totem allows interaction
    /// and has energy.
    /// </summary>
    public override void OnTriggerEnter(Collider _object)
    {
        
        if (_object.transform.tag == "PlayerInteraction")
        {
            if (CanInteract && has_energy)
            {
                if(entered_trigger == false)
                {
                    entered_trigger = true;
                    SlowDownPlayer();
                }


            }
        }
    }

    public override void OnTriggerExit(Collider _object)
    {
        if (_object.transform.tag == "PlayerInteraction")
        {
        }
    }


    /// <summary>
    /// Wakes a sleeping totem through AnimAwakeFinished. After the answer it sets neither
    /// has_energy nor CanInteract.
    /// </summary>
    private void TotemReceivesEnergy()
    {
        if(actual_totem_state == TOTEM_STATE.SLEEP)
        {
            AnimAwakeFinished();
        }
        // CanInteract is turned on only while the saved completion data compares false. In every
        // case the sleep sound fades out over 500 ms and the awake sound plays.
        if (actual_totem_state != TOTEM_STATE.QUESTION_ANSWERED)
        {
            has_energy = true;
            if (object_data.is_completed_data == false)
            {
                CanInteract = true;
            }
        }
        AkSoundEngine.ExecuteActionOnEvent("ETotemSleep", AkActionOnEventType.AkActionOnEventType_Stop, gameObject, 500, AkCurveInterpolation.AkCurveInterpolation_Exp3);
        AkSoundEngine.PostEvent("ETotemAwake", gameObject);
    }

    /// <summary>
    /// Always blocks interaction and posts the sleep sound. Only a WAITING_ANSWER totem goes back
    /// to sleep, with tile 1, the sleep particles on and the look stopped.
    /// </summary>
    private void TotemLosesEnergy()
    {
        has_energy = false;
        CanInteract = false;
        if(actual_totem_state == TOTEM_STATE.WAITING_ANSWER)
        {
            actual_totem_state = TOTEM_STATE.SLEEP;
            if (totem_look != null)
            {
                totem_look.HasToLook(false);
            }

            ModifyEyesTile(1);

            if (particles_sleep != null)
            {
                particles_sleep.SetActive(true);
            }
        }
        AkSoundEngine.PostEvent("ETotemSleep", gameObject);

    }

    /// <summary>
    /// Points the transmitter on the receiver's object at the parent's receiver, then gives that
    /// parent receiver energy.
    /// </summary>
    public void LinkToEnergyTransmitter()
    {
        energy_component.GetComponent<SEnergyTransmitter>().other_launcher_energy = energy_component.transform.parent.GetComponent<SEnergyReceiverComponent>();
        energy_component.transform.parent.GetComponent<SEnergyReceiverComponent>().ModifyEnergy(true);
    }

    /// <summary>
    /// This and the other input callbacks each advance the current conversation by one sentence.
    /// </summary>
    private void OnInputUseDown()
    {
        ForceNextSentence();
    }

    private void OnInputClickDown()
    {
        ForceNextSentence();
    }


    /// <summary>
    /// Re-arms the approach: clears the trigger latch and started, allows interaction and replays
    /// the initial position particles. It also clears the branch, the rotator flag, the sibling QA
    /// spot's answered flag and the character's cinematic flag. The totem state and has_energy are
    /// left as they are.
    /// </summary>
    public void ResetCinematicLogic()
    {
        entered_trigger = false;
        started = false;
        CanInteract = true;
        if(particle_inital_position != null)
        {
            particle_inital_position.PlayParticle();
        }

        Singleton.Instance.QABranchManager.SelectBranch(SQABranchManager.BRANCHTYPE.NONE);
        transform.GetComponentInParent<STotemAnimationManager>().SetTotemRotatorMechanismBool(false);
        transform.parent.GetComponentInChildren<SQASpotHandler>().answered = false;
        transform.parent.GetComponentInChildren<SQASpotHandler>().SetCanAnswerTrue();
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.ghost_birth_cinematic, false);

    }

    private void OnInputButtonADown()
    {
        ForceNextSentence();
    }

    /// <summary>
    /// For a completed save, the launcher runs its linked mechanics without energy, the island is
    /// queued to emerge and the initial position particles are destroyed. particle_inital_position
    /// must be assigned here, because it is used without a null check.
    /// </summary>
    public override void LoadElement()
    {
        base.LoadElement();
        if(object_data.is_completed_data == true)
        {
            transform.parent.parent.GetComponentInChildren<IOEmergeMechanicLauncher>().DoLinkedMechanicsNoEnergy();
            Singleton.Instance.IslandsManager.AddIslandToEmerge();
            Destroy(particle_inital_position.gameObject);
        }
    }




}
