/*
 * Runs a question-and-answer totem that an energy receiver wakes and puts back to sleep, and that
 * completes its island once its question is answered. Awake subscribes to the receiver's energy
 * events, and those events move a three-state machine: SLEEP to WAITING_ANSWER when energy
 * arrives, and back to SLEEP if energy is lost while waiting. Interaction, UI and look-at only
 * respond while WAITING_ANSWER with energy. Answering sets QUESTION_ANSWERED, keeps the energy
 * from draining, and after a two-second delay completes the island and launches its mechanic.
 * LoadElement replays the mechanic and bubble setup for totems already saved as completed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

public class SIOTotem : SIOBasicQA, IResetObject
{

    public int TotemID
    {
        get
        {
            // The same id selects the question set in InitializeQAStruct and is copied into
            // ghost-event speech bubbles.
            return id_question;
        }
    }

    public int LetterID
    {
        get { return letter_id; }
    }

    //identificador para guardar estado entre escenas
    [SerializeField]
    private int letter_id;

    [SerializeField]
    private STotemLook totem_look;
    [SerializeField]
    private SEnergyReceiverComponent energy_component;
    //Variables for position evaluation
    //When the totems has energy, we want to ignore height differences between character and totem
    override protected bool IsHeightDependant
    {
        get
        {
            return false;
        }
    }

    private Quaternion initial_local_rotation;

    private IEnumerator anim_awake;

    //statemachine
    public enum TOTEM_STATE
    {
        SLEEP,
        WAITING_ANSWER,
        QUESTION_ANSWERED
    }
    /// <summary>
    /// Never explicitly initialised, so it starts at SLEEP, the enum's first value.
    /// </summary>
    TOTEM_STATE actual_totem_state;

    [SerializeField]
    GameObject totem_mouth;

    [SerializeField]
    GameObject particles_sleep;

    private bool has_energy;

    /// <summary>
    /// Listeners are added in Awake, before any Start runs, so energy events raised during other
    /// objects' Start are not missed; energy_component must be assigned in the inspector.
    /// </summary>
    public void Awake()
    {
        //substribute to the event
        energy_component.OnEnergyReceivedEvent.AddListener(TotemReceivesEnergy);
        energy_component.OnEnergyLostEvent.AddListener(TotemLosesEnergy);
    }

    public override void Start()
    {
        // Falls back to searching the parent, then the grandparent, when no look is linked in the
        // inspector.
        if (totem_look == null)
            InitializeTotemLook();

        if (totem_look == null)
            Debug.LogError("Totem doesnt have totem look");

        // Visuals are set from the state before base.Start runs; with the default SLEEP state this
        // shows the sleeping eyes and particles.
        InitializeAsState();

        base.Start();

        // The sleep sound is posted 0.1 seconds later rather than directly in Start.
        StartCoroutine(LateStart(0.1f));

        SetCantPlaceBoxesTrigger();

        DeactivateRudderColliders();
    }

    IEnumerator LateStart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        AkSoundEngine.PostEvent("ETotemSleep", gameObject);
    }

    [SerializeField]
    int id_question = 1;
    [SerializeField]
    GameObject object_to_give;
    [SerializeField]
    ObjectAsset reward_asset;
    //Events
    public UnityEvent OnStartConversation = new UnityEvent();


    //To prevent puzzles from failing
    void SetCantPlaceBoxesTrigger()
    {
        // The child is positioned before parenting, so it keeps the totem's world position; the
        // trigger is a sphere of radius 3 on layer 27.
        GameObject instance = new GameObject();
        instance.name = "CantPlaceBoxes";
        instance.transform.position = this.transform.position;
        instance.transform.parent = this.transform;
        instance.layer = 27;
        SphereCollider collider = instance.AddComponent<SphereCollider>();
        collider.isTrigger = true;
        collider.radius = 3f;
    }


    void DeactivateRudderColliders()
    {
        // Searches from the grandparent and disables only the first two BoxColliders; the named
        // child must exist and carry at least two, or this throws.
        Transform rudder = TGScriptUtils.GetFirstTransformInChildsByName(this.transform.parent.parent, "totem_rudder_colliders");
        BoxCollider[] colliders = rudder.GetComponents<BoxCollider>();
        colliders[0].enabled = false;
        colliders[1].enabled = false;
    }

    void InitializeTotemLook()
    {
        if (transform.parent)
        {
            totem_look = transform.parent.GetComponentInChildren<STotemLook>();
        }
        if (totem_look == null && transform.parent.parent != null)
        {
            totem_look = transform.parent.parent.GetComponentInChildren<STotemLook>();
        }
    }

    void InitializeAsState()
    {
        //first deactivate all the visuals that might be ative
        if (particles_sleep != null)
            particles_sleep.SetActive(false);

        //energy has no control over this, set to 0 by default so that the sleep state sets it correctly
        ModifyEyesTile(0);
        // Only SLEEP has visuals of its own; the other states keep eyes at tile 0 with particles
        // off from the lines above.
        switch (actual_totem_state)
        {
            case TOTEM_STATE.SLEEP:
                ModifyEyesTile(1);
                if (particles_sleep != null)
                    particles_sleep.SetActive(true);
                break;
            case TOTEM_STATE.WAITING_ANSWER:
                break;
            case TOTEM_STATE.QUESTION_ANSWERED:
                break;
            default:
                break;
        }
    }

    public override void CameraBehaviour()
    {
        base.CameraBehaviour();
        ShowQAUI();
    }

    public override void InitializeQAStruct()
    {
        // Maps the selected branch to the matching question type, with NONE using BRANCH; any
        // other value leaves my_qa_structure unchanged. The base call comes afterwards so it works
        // on the chosen structure.
        switch (Singleton.Instance.QABranchManager.branch_selected)
        {
            case SQABranchManager.BRANCHTYPE.SOLO:
                my_qa_structure = Singleton.Instance.QAManager.GetSpecificQAStruct(SQAManager.QATYPE.SOLO, id_question);
                break;
            case SQABranchManager.BRANCHTYPE.HEARTBROKEN:
                my_qa_structure = Singleton.Instance.QAManager.GetSpecificQAStruct(SQAManager.QATYPE.HEARTBROKEN, id_question);
                break;
            case SQABranchManager.BRANCHTYPE.COUPLE:
                my_qa_structure = Singleton.Instance.QAManager.GetSpecificQAStruct(SQAManager.QATYPE.COUPLE, id_question);
                break;
            case SQABranchManager.BRANCHTYPE.NONE:
                my_qa_structure = Singleton.Instance.QAManager.GetSpecificQAStruct(SQAManager.QATYPE.BRANCH, id_question);
                break;
        }

        base.InitializeQAStruct();
    }

    public override void QuestionAnswered()
    {
        // Fades the talk sound out over 1000 ms and closes the mouth shader at once, while the
        // base completion waits in WaitAnimTalk.
        AkSoundEngine.ExecuteActionOnEvent("ETotemTalk", AkActionOnEventType.AkActionOnEventType_Stop, this.gameObject, 1000, AkCurveInterpolation.AkCurveInterpolation_Exp3);

        totem_mouth.GetComponent<Renderer>().material.SetFloat("_IsTalking", 0);

        Singleton.Instance.WorldInteraction.ForceRefresh(true);

        //block this while the totem doesnt say all his things so that you can always see the dialog
        StartCoroutine(WaitAnimTalk());

        // Set right away, so ShowUI and InteractWithPlayer ignore the totem during the two-second
        // wait.
        actual_totem_state = TOTEM_STATE.QUESTION_ANSWERED;
        //no longer consumes energy
        energy_component.DoesntLoseEnergy = true;

        BlockInteract();
    }

    IEnumerator WaitAnimTalk()
    {
        //this is a bad solution, the problem is that i have to wait for all the assets to be loaded, and if i set directly to false it doesnt wait for all of them
        yield return new WaitForSeconds(2.0f);
        LogicAfterTalk();
    }

    public void LogicAfterTalk()
    {
        // Base completion runs here, deferred from QuestionAnswered, so the dialog stays visible
        // until the delay ends.
        base.QuestionAnswered();

        SIslandLogic logic = GetComponentInParent<SIslandLogic>();
        if (logic != null)
        {
            logic.CompleteIsland(false);
        }

        // Persisted flag checked by LoadElement and TotemReceivesEnergy.
        object_data.is_completed_data.is_completed = true;

        // Fades the "Totems" animator layer to 0 over 0.2 seconds, undoing the fade to 1 made when
        // the conversation started.
        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(
            Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["Totems"],
            0f,
            0.2f);

        Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.talking_totem, false);

        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);

        // Refreshes interaction again after the camera returns to NORMAL.
        Singleton.Instance.WorldInteraction.ForceRefresh(true);

        //Launches the mechanic of this island
        this.transform.parent.parent.GetComponentInChildren<IOEmergeMechanicLauncher>().CharacterGoesToRudderInstructions();
        SetGhostEventSpeechBubbleEvent();

        Singleton.Instance.AnalyticsManager.SendCustomEventWithIslandInfo("TotemCompleted", transform);
    }


    //Set the event speech bubble with the totem to set his contex
    void SetGhostEventSpeechBubbleEvent()
    {
        // Every puzzle under the grandparent is searched, and inactive bubbles are included
        // through the true argument, so bubbles hidden now still receive the id.
        SPuzzleEmerge[] puzzles = this.transform.parent.parent.GetComponentsInChildren<SPuzzleEmerge>();
        foreach (SPuzzleEmerge pz in puzzles)
        {
            SGhostEventSpeechBubble bubble = pz.object_affected.GetComponentInChildren<SGhostEventSpeechBubble>(true);
            if (bubble != null)
                bubble.TotemID = this.TotemID;
        }
    }

    public override void ShowUI()
    {

        // UI is shown only while a question is pending, not while asleep or after answering.
        if (actual_totem_state != TOTEM_STATE.WAITING_ANSWER)
            return;

        base.ShowUI();
    }

    //OVERRIDE 
    override public void InteractWithPlayer(SCharacterManager _character)
    {
        // Without energy, the fill sound plays only on the first attempt, because CanInteract is
        // then false; OnTriggerExit sets it back to true, so leaving and re-entering plays it
        // again.
        if (actual_totem_state != TOTEM_STATE.WAITING_ANSWER)
            return;

        if (has_energy == false)
        {
            if (CanInteract == true)
            {
                AkSoundEngine.PostEvent("EFillButton", this.gameObject);
            }
            CanInteract = false;
            HideUI();
            return;
        }

        // The conversation effects below run only if the character is at the totem's height after
        // the base interaction.
        base.InteractWithPlayer(_character);

        if (!this.CharacterSameHeight())
            return;

        if (OnStartConversation != null)
            OnStartConversation.Invoke();

        AkSoundEngine.PostEvent("ETotemTalk", this.gameObject);

        // Opens the talking mouth; QuestionAnswered resets "_IsTalking" to 0.
        totem_mouth.GetComponent<Renderer>().material.SetFloat("_IsTalking", 1);

        // Turns the character toward the totem over one second, then starts the queued
        // instructions.
        Singleton.Instance.CharacterInstructionSystem.LookAt(this.transform.position, 1f, 0f);
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(null, 0f);

        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(
            Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["Totems"],
            1f,
            0.2f);

        Singleton.Instance.CharacterController.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.talking_totem, true);
    }

    protected override void ShowQAUI()
    {
        // The follow target is set before the base shows the questions, so they attach to this
        // totem.
        Singleton.Instance.QAUIManager.SetFollowObjectQuestions(this.gameObject, SQAUIManager.TYPE_QUESTION.TOTEM);

        base.ShowQAUI();

        // Runs after the base call so the totem's QA UI ends with the Twitter button hidden.
        Singleton.Instance.QAUIManager.OverrideShowTwitterButton(false);
    }

    Transform CalculateBackPosition()
    {
        //calculate up and down points

        int dist = 17;

        int elevation = 17;

        Vector3 totem_position = this.transform.position;
        Vector3 character_position = Singleton.Instance.CharacterController.transform.position;

        float altura_relativa = totem_position.y - character_position.y;

        Vector3 virtual_point = character_position + new Vector3(0, altura_relativa, 0);

        Vector3 dist_between_virtual_and_totem = Vector3.Normalize(virtual_point - totem_position);

        Vector3 final_camera_position = character_position + dist_between_virtual_and_totem * dist + new Vector3(0, elevation, 0);

        GameObject aux = new GameObject("aux_calculate_pos");
        aux.transform.position = final_camera_position;
        aux.transform.LookAt(totem_position);

        return aux.transform;
    }

    //areas to do the "hell opening" (totem looks again to the character)

    public override void LongDistanceEnters()
    {
        // A sleeping, unpowered totem ignores the area, as it does while the character is BLOCKED.
        // Otherwise the base still runs, but the look-at starts only when awake.
        if (actual_totem_state == TOTEM_STATE.SLEEP && has_energy == false)
            return;

        if (Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.BLOCKED) return;

        base.LongDistanceEnters();

        if (totem_look != null && actual_totem_state != TOTEM_STATE.SLEEP)
            totem_look.HasToLook(true);
    }

    public override void LongDistanceExits()
    {
        if (actual_totem_state == TOTEM_STATE.SLEEP && has_energy == false)
            return;

        if (Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.BLOCKED) return;

        // Mirrors LongDistanceEnters, but stops looking before calling the base.
        if (totem_look != null && actual_totem_state != TOTEM_STATE.SLEEP)
            totem_look.HasToLook(false);

        base.LongDistanceExits();
    }

    /// <summary>
    /// The reset hooks of IResetObject do nothing for totems.
    /// </summary>
    public void PreReset() { }
    public void Reset() { }
    public void PostReset() { }

    [SerializeField]
    List<GameObject> list_eyes = new List<GameObject>();
    /// <summary>
    /// Tile 1 is the sleeping eyes and tile 0 the awake eyes; every linked eye material gets the
    /// same value.
    /// </summary>
    void ModifyEyesTile(int _tile_to_set)
    {
        // An empty list only logs an error, and the loop then does nothing.
        if (list_eyes.Count == 0)
            Debug.LogError("Eyes not linked");

        for (int i = 0; i < list_eyes.Count; i++)
        {
            list_eyes[i].GetComponent<Renderer>().material.SetFloat("_ActualTile", _tile_to_set);
        }
    }

    IEnumerator RutineAnimationTotemAwake()
    {
        yield return new WaitForSeconds(2.0f);

        AnimAwakeFinished();
    }

    void AnimAwakeFinished()
    {
        // Moves to WAITING_ANSWER and clears the sleep visuals; TotemReceivesEnergy calls this
        // directly.
        actual_totem_state = TOTEM_STATE.WAITING_ANSWER;
        ModifyEyesTile(0);
        if (particles_sleep != null)
            particles_sleep.SetActive(false);
    }

    public override void OnTriggerEnter(Collider _object)
    {
        // The base trigger handling runs only when the character is level with the totem and has
        // the required object equipped.
        if (CharacterSameHeight() && IsObjectNeededEquipped())
        {
            base.OnTriggerEnter(_object);
        }
    }

    public override void OnTriggerExit(Collider _object)
    {
        base.OnTriggerExit(_object);
        // Re-arms CanInteract for unpowered totems so the refusal sound in InteractWithPlayer can
        // play on the next approach.
        if (has_energy == false)
        {
            CanInteract = true;
        }
    }

    void TotemReceivesEnergy()
    {
        // A sleeping totem wakes at once, so the check below sees WAITING_ANSWER.
        if (actual_totem_state == TOTEM_STATE.SLEEP)
        {
            AnimAwakeFinished();
        }

        // An answered totem gets no energy flag or interaction back, and a totem saved as
        // completed does not regain CanInteract.
        if (actual_totem_state != TOTEM_STATE.QUESTION_ANSWERED)
        {
            has_energy = true;

            if (!this.object_data.is_completed_data)
            {
                CanInteract = true;
            }
        }

        // The sleep sound fades out over 500 ms and the awake sound plays in every state,
        // including QUESTION_ANSWERED.
        AkSoundEngine.ExecuteActionOnEvent("ETotemSleep", AkActionOnEventType.AkActionOnEventType_Stop, this.gameObject, 500, AkCurveInterpolation.AkCurveInterpolation_Exp3);
        AkSoundEngine.PostEvent("ETotemAwake", this.gameObject);
    }

    void TotemLosesEnergy()
    {
        // Energy and interaction are always cleared, but only a totem waiting for an answer falls
        // back to SLEEP; an answered totem keeps its state.
        has_energy = false;
        CanInteract = false;

        if (actual_totem_state == TOTEM_STATE.WAITING_ANSWER)
        {
            actual_totem_state = TOTEM_STATE.SLEEP;
            if (totem_look != null)
                totem_look.HasToLook(false);
            ModifyEyesTile(1);
            if (particles_sleep != null)
                particles_sleep.SetActive(true);
        }
        AkSoundEngine.PostEvent("ETotemSleep", this.gameObject);
    }

    /// <summary>
    /// Both lookups use the energy component's parent; the component itself must also carry an
    /// SEnergyTransmitter.
    /// </summary>
    public void LinkToEnergyTransmitter()
    {
        //buscamos el SEnergyTransmitter directamente en el padre
        energy_component.GetComponent<SEnergyTransmitter>().other_launcher_energy =
            energy_component.transform.parent.GetComponent<SEnergyReceiverComponent>();

        //activamos todos los receivers dependientes de este receiver (que no lo volverán a desactivar)
        energy_component.transform.parent.GetComponent<SEnergyReceiverComponent>().ModifyEnergy(true);
    }

    public void ShowGivenItem()
    {
        // Does nothing without an object to give; otherwise it shows the reward at this totem,
        // then autosaves.
        if (object_to_give != null)
        {
            Singleton.Instance.RewardObjectManager.ShowGivenItem(
                object_to_give,
                reward_asset,
                this.transform,
                false,
                1.5f,
                "EReceiveTempleBox",
                false);
            //save game
            Singleton.Instance.SaveManager.Autosave(true);
        }
    }

    override public void LoadElement()
    {
        // The base loads object_data first, so the completed flag below reflects the saved state.
        base.LoadElement();

        if (object_data.is_completed_data)
        {
            //once the networks that this totem controls are established
            //this function just launches the node puzzle mechanic
            this.transform.parent.parent.GetComponentInChildren<IOEmergeMechanicLauncher>().DoLinkedMechanicsNoEnergy();

            // Registers the island to emerge, as completion would otherwise do during play.
            Singleton.Instance.IslandsManager.AddIslandToEmerge();

            //find ghostevent if there is one and set the totem id in the event script, useful for the bakeries totems (some interact differently with the clock)
            SetGhostEventSpeechBubbleEvent();
        }
    }
}
