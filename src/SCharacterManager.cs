/*
 * Coordinates one player character. Awake gathers the child components: the controller, camera
 * controller, animator manager, equip manager, world interaction and ghost box manager. For the
 * main character, Awake also publishes them on Singleton.Instance. Start then builds one
 * SCharacterState object per CHARACTER_STATE value, all sharing those same components, and the
 * input handlers, Update and FixedUpdate forward to whichever of them ChangeToState last made
 * ActualState. A repeating STimer raycasts down under the character to find the island it stands
 * on, and the CurrentIsland setter reacts to each change of island. A non-main instance reads the
 * island from the main one and mirrors horizontal stick input.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Expects to sit on the character root: Awake looks for children tagged RadiusColliderOver and
/// PlayerInteraction, a child named FloorCollider and a direct child named character_base.
/// </summary>
public class SCharacterManager : MonoBehaviour 
{
    #region Variables

    #region ElementsOfCharacter

    /// <summary>
    /// Found in children during Awake; its transform is the origin of both island raycasts and its
    /// rigidbody velocity is zeroed by ResetInput.
    /// </summary>
    private SCharacterController character_controller = null;
    private SAnimatorManager animator_manager = null;
    private SCameraController camera_controller = null;
    /// <summary>
    /// Assigned only for the main character, in SetCameraAndCharacter during Start.
    /// </summary>
    private Camera character_camera = null;
    /// <summary>
    /// Taken from the inventory manager in Start, so the left, right and up pad handlers that
    /// quick-equip through it need Start to have run.
    /// </summary>
    private InventoryEquipment inventory_equippment = null;
    /// <summary>
    /// Read by InputControll; set it through IsInputBlocked so that blocking also clears the
    /// current motion.
    /// </summary>
    private bool is_input_blocked = false;
    private bool is_movement_blocked = false;
    /// <summary>
    /// Invoked when the A button is released; unlike most inputs, that release is not forwarded to
    /// ActualState.
    /// </summary>
    private UnityEvent interact_up_event = new UnityEvent();

    #endregion
    #region CharacterColliders
    /// <summary>
    /// Point projected to screen space by GetPositionOnScreen.
    /// </summary>
    [SerializeField]
    private Transform player_follow = null;
    [SerializeField]
    private CapsuleCollider char_collider_walls = null;
    /// <summary>
    /// Replaced in InitCharacterColliders by the SphereCollider found under the FloorCollider
    /// child, when there is one.
    /// </summary>
    [SerializeField]
    private Collider char_collider_floor = null;
    /// <summary>
    /// Only the main character's getter returns this field; the mirror instance reads the main
    /// character's island instead.
    /// </summary>
    [SerializeField]
    private Transform current_island = null; // The gameobject we are currently in

    #endregion
    #region InputManager
    private InputManager input_manager = null;
    #endregion

    #region DebugInfo
    [SerializeField]
    private Text debug_actual_state_text = null;
    [SerializeField]
    private Image debug_actual_state_background = null;
    #endregion

    #region IslandLogicVariables
    /// <summary>
    /// Compared with the length of the combined left stick vector, not with each axis: (0.1, 0.1)
    /// has length about 0.141 and is treated as zero, while (0.12, 0.1) has length about 0.156 and
    /// passes.
    /// </summary>
    private float left_stick_deadzone = 0.15f;
    /// <summary>
    /// Bitmask built in Awake with one bit set at the IslandTerrain layer index, used by
    /// LookForCurrentIsland.
    /// </summary>
    private LayerMask layer_terrain;
    #endregion

    #region VisualForms
    [SerializeField]
    private GameObject male_go = null;
    [SerializeField]
    private GameObject female_go = null;
    [SerializeField]
    private GameObject nonbinary_go = null;
    #endregion

    /// <summary>
    /// Added as a component in Awake; while running it calls UpdateCurrentIsland on a repeating
    /// interval.
    /// </summary>
    private STimer timer_ray_cast = null;
    /// <summary>
    /// Guards StartCheckingIslandsRay so that a second call does not start another repeating timer
    /// while one is active.
    /// </summary>
    private bool is_checking_islands_ray;
    private SWorldInteraction world_interaction = null;
    [SerializeField]
    private SCharacterManager mirror_character = null;
    private SGhostBoxManager ghost_box_manager = null;
    #endregion

    #region Properties

    /// <summary>
    ///The right trigger is pressed
    /// </summary>
    public bool RightTriggerPressed { get; set; }

    /// <summary>
    ///The left trigger is pressed
    /// </summary>
    public bool LeftTriggerPressed { get; set; }

    /// <summary>
    ///The CTRL is pressed
    /// </summary>
    public bool CtrlPressed { get; set; }

    #region Girls

    /// <summary>
    /// Gets the character controller.
    /// </summary>
    /// <returns>The character controller.</returns>
    public SCharacterController CharacterController
    {
        get { return this.character_controller; }
    }
    #endregion

    #region Objects
    /// <summary>
    /// Gets the object manager.
    /// </summary>
    /// <returns>The object manager.</returns>
    public SEquipObjectManager EquipManager { get; set; }

    /// <summary>
    /// Setting true zeroes velocity and stick input through ResetInput, then sets the animator
    /// speed input to 0.01. The direct call still reaches the animator when camera_controller is
    /// null and ResetInput skips its own call. Setting false only clears the flag and restores
    /// nothing.
    /// </summary>
    public bool IsInputBlocked
    {
        get
        {
            return this.is_input_blocked;
        }
        set
        {
            this.is_input_blocked = value;
            if (value)
            {
                ResetInput();
                animator_manager.SetSpeedInput(0.01f);
            }
        }
    }

    /// <summary>
    /// Setting true resets input like IsInputBlocked but makes no separate animator call, so with
    /// no camera controller the animator speed input is left unchanged.
    /// </summary>
    public bool IsMovementBlocked
    {
        get
        {
            return this.is_movement_blocked;
        }

        set
        {
            this.is_movement_blocked = value;
            if (value)
            {
                ResetInput();
            }
        }
    }

    public UnityEvent OnInteractUp
    {
        get
        {
            return interact_up_event;
        }
    }

    #endregion
    #region CharacterColliders
    /// <summary>
    /// the gameobject we follow needed to convert 3D position to 2D position
    /// </summary>
    /// <returns>the gameobject we follow needed to convert 3D position to 2D position.</returns>
    public Transform PlayerFollow
    {
        get
        {
            return player_follow;
        }

        set
        {
            player_follow = value;
        }
    }

    public SphereCollider RadiusCollider { get; set; }

    public SphereCollider PlayerInteractionRadius { get; set; }

    public SPlayerEventManager PlayerEventManager { get; set; }

    public CapsuleCollider CharacterCollider { get; set; }

    /// <summary>
    /// Holds the value last passed to SetCharacterColliders; InitCharacterColliders starts it at
    /// true.
    /// </summary>
    public bool CharacterCollidersActive { get; set; }

    /// <summary>
    /// Gets the character's colliderWalls with the.
    /// </summary>
    /// <returns>The colliderWalls.</returns>
    public CapsuleCollider CharColliderWalls
    {
        get { return char_collider_walls; }
    }
    #endregion

    #region AllState Management
    /// <summary>
    /// Gets or sets the state of the char_state.
    /// </summary>
    /// <value>The state of the char_state.</value>
    public SCharacterState ActualState { get; set; }

    /// <summary>
    /// Written together with ActualState in ChangeToState, so the two agree after each transition.
    /// </summary>
    public SCharacterBaseState.CHARACTER_STATE CharacterStateEnum { get; set; }

    /// <summary>
    /// Invoked after the new state's OnEnterState has run.
    /// </summary>
    public UnityEvent CharacterStateChange = new UnityEvent();

    /// <summary>
    /// Filled once in Start with one entry per state type; ChangeToState indexes it directly, so
    /// requesting a state that was not added throws KeyNotFoundException.
    /// </summary>
    private Dictionary<SCharacterBaseState.CHARACTER_STATE, SCharacterState> dic_char_states = new Dictionary<SCharacterBaseState.CHARACTER_STATE, SCharacterState>();
    public Dictionary<SCharacterBaseState.CHARACTER_STATE, SCharacterState> DicCharStates
    {
        get
        {
            return this.dic_char_states;
        }
    }

    /// <summary>
    ///Actual gameobject the Character is walking on
    /// </summary>
    public Transform CurrentIsland
    {
        // The mirror instance defers to the main character registered on the Singleton, so both
        // instances report the same island.
        get
        {
            // If it's the main instance
            if (is_main_character)
                return current_island;
            // If it's the parallel world
            else
                return Singleton.Instance.CharacterManager.CurrentIsland;
        }
        // Does nothing when the value equals the stored island. Otherwise it tears down the old
        // island if it has SIslandLogic, stores the new one and re-centres the pathfinding graph.
        // It then marks the new island current with first-visit sounds, notifies listeners,
        // restores vanished boxes and refreshes world interaction, in that order.
        set
        {
            // If we are walking on a new island
            if (value != current_island)
            {
                // If the previous island is a normal island
                if (current_island != null)
                {
                    // Only islands with SIslandLogic get the leave handling; caves, puzzle
                    // triggers and the lighthouse skip it.
                    SIslandLogic island_current_logic = current_island.GetComponent<SIslandLogic>();
                    if (island_current_logic != null)
                    {
                        // If the player is holding an object and the previous island is a normal island, unequip object
                        if (EquipManager.HasObjectEquipped && EquipManager.EquippedGo != null)
                        {
                            // A held object is put back where it was taken from, so it never
                            // travels to another island with the player.
                            EquipManager.PlaceInPreviousPositionAndUnequip();
                        }
                        // If the player is pulling in the previous island, stop pulling
                        if (Singleton.Instance.CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.PULL_OBJECTS)
                        {
                            // The check reads the main character's state, so the pull is stopped
                            // even when the island change happens on the mirror instance.
                            Singleton.Instance.PullManager.PlayerChangesIsland();
                        }

                        // Cleared before the new island sets its own flag, so at most one of these
                        // two islands is marked actual at a time.
                        island_current_logic.IsActualIsland = false;

                        if (island_current_logic.GetComponent<SIslandBoxesVanish>() != null)
                        {
                            // Boxes on the island being left vanish here; the new island's boxes
                            // come back at the end of this setter.
                            island_current_logic.GetComponent<SIslandBoxesVanish>().VanishBoxes();
                        }
                    }
                }

                // Stored before the lookups below, which dereference the new island, so the caller
                // must pass a non-null Transform; UpdateCurrentIsland only passes non-null values.
                current_island = value;

                // Update Navmesh
                SIslandLogic island_new_logic = current_island.GetComponent<SIslandLogic>();

                if (CurrentIsland.GetComponent<SIslandBounds>() != null)
                {
                    // The component stores bounds in the island's local space; for the main
                    // character the getter used here already returns the island just assigned.
                    Bounds new_bounds = CurrentIsland.GetComponent<SIslandBounds>().IslandBounds;

                    // Only the centre is converted to world space, so an island at (100, 0, 50)
                    // with a local centre of (0, 2, 0) and no rotation gets a centre of (100, 2,
                    // 50). The size stays as stored and ignores island scale.
                    new_bounds.center = CurrentIsland.TransformPoint(new_bounds.center);

                    // The graph is moved first and then rescanned over the whole new area.
                    Singleton.Instance.AstarPathManager.MoveGraphBounds(new_bounds);
                    Singleton.Instance.AstarPathManager.UpdateGraphWholeBounds();
                }

                // It's a normal island
                if (island_new_logic != null)
                {
                    island_new_logic.IsActualIsland = true;

                    // If the island hasn't been visited, update visited behaviour and send sound event
                    if (!island_new_logic.HasBeenVisited)
                    {
                        // The sound plays on the first entry only, because the visited flag is set
                        // right after it.
                        Singleton.Instance.AudioManager.SendIslandSoundEvent(island_new_logic.transform);
                        island_new_logic.HasBeenVisited = true;
                    }
                }
                // It's the lighthouse
                else if (current_island.GetComponent<SLighthouseIsland>() != null)
                {
                    // The lighthouse has no SIslandLogic, so it keeps its own visited flag for the
                    // same one-time sound.
                    if (!current_island.GetComponent<SLighthouseIsland>().HasBeenVisited)
                    {
                        Singleton.Instance.AudioManager.SendIslandSoundEvent(current_island.transform);
                        current_island.GetComponent<SLighthouseIsland>().HasBeenVisited = true;
                    }
                }

                // Listeners run after the new island is marked current but before its boxes
                // reappear.
                if (OnCurrentIslandChange != null)
                    OnCurrentIslandChange.Invoke();

                if (island_new_logic != null)
                {
                    if (island_new_logic.GetComponent<SIslandBoxesVanish>() != null)
                    {
                        island_new_logic.GetComponent<SIslandBoxesVanish>().UnvanishBoxes();
                    }
                }

                // Uses the world interaction registered by the main character, so the refresh
                // targets the main instance in both cases.
                Singleton.Instance.WorldInteraction.ForceRefresh(true);
            }
        }
    }
    /// <summary>
    ///Event triggered when the player changes from island, the event is the new position of the player
    /// </summary>
    public UnityEvent OnCurrentIslandChange
    {
        get { return this.on_current_island_change; }
    }
    private UnityEvent on_current_island_change = new UnityEvent();
    #endregion

    #endregion

    /// <summary>
    /// Reused by LookForCurrentIsland, which rewrites its origin and direction on each call.
    /// </summary>
    private Ray ray_look_island = new Ray();
    private RaycastHit ray_hit_island = new RaycastHit();

    /// <summary>
    /// False marks the mirror instance, which registers nothing on the Singleton and ignores
    /// several buttons.
    /// </summary>
    [SerializeField]
    private bool is_main_character = true;
    /// <summary>
    /// When false, ResetPlayerFully returns without doing anything.
    /// </summary>
    private bool can_reset_player = true;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="SCharacterManager"/> is no movement mode.
    /// </summary>
    public bool IsTrailerModeActive { get; set; }

    public GameObject MaleGO
    {
        get { return this.male_go; }
        set { this.male_go = value; }
    }
    public GameObject FemaleGO
    {
        get { return this.female_go; }
        set { this.female_go = value; }
    }
    public GameObject NonbinaryGo
    {
        get { return this.nonbinary_go; }
        set { this.nonbinary_go = value; }
    }

    public bool IsMainCharacter
    {
        get
        {
            return this.is_main_character;
        }
    }

    public SWorldInteraction WorldInteraction
    {
        get
        {
            return world_interaction;
        }
    }

    public SCharacterManager MirrorCharacter
    {
        get
        {
            return mirror_character;
        }

        set
        {
            mirror_character = value;
        }
    }

    public SGhostBoxManager GhostBoxManager
    {
        get { return this.ghost_box_manager; }
    }

    public bool CanResetPlayer
    {
        get
        {
            return can_reset_player;
        }

        set
        {
            can_reset_player = value;
        }
    }
    /// <summary>
    /// The main character registers itself on the Singleton first. Its world interaction,
    /// controller and camera controller are published as soon as each is found, so other
    /// components' Start methods can reach them.
    /// </summary>
    void Awake()
    {
        if (is_main_character)
            Singleton.Instance.CharacterManager = this;

        world_interaction = GetComponentInChildren<SWorldInteraction>();
        if (is_main_character)
            Singleton.Instance.WorldInteraction = world_interaction;

        // Both spheres are looked up by tag, including in nested children.
        RadiusCollider = TGScriptUtils.GetFirstTransformInChildsByTag(transform, "RadiusColliderOver", true).GetComponent<SphereCollider>();
        PlayerInteractionRadius = TGScriptUtils.GetFirstTransformInChildsByTag(transform, "PlayerInteraction", true).GetComponent<SphereCollider>();
        character_controller = GetComponentInChildren<SCharacterController>();
        // Gives the controller its back reference before anything else can call into it.
        CharacterController.CharacterManager = this;
        if (is_main_character)
            Singleton.Instance.CharacterController = CharacterController;
        // The equip manager lives on the controller's GameObject and is initialised later, in
        // Start, once the animator and camera controller are known.
        EquipManager = character_controller.gameObject.GetComponent<SEquipObjectManager>();
        // Shifts a single bit to the layer's index; if IslandTerrain were layer 9, the mask would
        // be 512.
        layer_terrain = 1 << LayerMask.NameToLayer("IslandTerrain");

        InitCharacterColliders();

        // Created at runtime, so each character instance gets its own timer.
        timer_ray_cast = gameObject.AddComponent<STimer>();

        camera_controller = GetComponentInChildren<SCameraController>();
        if (is_main_character)
            Singleton.Instance.CameraController = camera_controller;
        animator_manager = GetComponentInChildren<SAnimatorManager>();
        // The controller needs the animator manager found just above before any state drives it.
        character_controller.SetAnimator(animator_manager);

        ghost_box_manager = GetComponentInChildren<SGhostBoxManager>();
    }

    /// <summary>
    /// Relies on Awake having filled the four component references, because every state object is
    /// constructed with those same references.
    /// </summary>
    void Start()
    {
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.NORMAL, new SCharacterStateNormal(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.INVENTORY, new SCharacterStateInventory(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.CLIMB, new SCharacterStateClimb(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.CLIMB_LADDER, new SCharacterStateClimbLadder(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.FASTCLIMB, new SCharacterStateFastClimb(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.FALL, new SCharacterStateFall(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.BOAT, new SCharacterStateBoat(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.SCRIPT, new SCharacterStateScript(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.EMERGE, new SCharacterStateEmerge(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.BLOCKED, new SCharacterStateBlocked(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.CARRYING, new SCharacterStateCarry(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.SWIM, new SCharacterStateSwim(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.POLAROID, new SCharacterStatePolaroid(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.PETANIMAL, new SCharacterStatePet(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.TALKING_GUARDIANS, new SCharacterStateTalkGuardians(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.PULL_OBJECTS, new SCharacterStateAimPullObjects(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.PARACHUTE, new SCharacterStateParachute(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.WATER_CAN, new SCharacterStateWaterCan(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.GUITAR, new SCharacterStateGuitar(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.FEED, new SCharacterStateFeed(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.INTRO, new SCharacterStateIntro(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.MIRROR, new SCharacterStateMirror(this, character_controller, animator_manager, camera_controller));
        dic_char_states.Add(SCharacterBaseState.CHARACTER_STATE.PUSH, new SCharacterStatePush(this, character_controller, animator_manager, camera_controller));

        if (is_main_character)
        {
            // Only the main character binds its camera component to the controller.
            SetCameraAndCharacter();
        }

        SetPlayerEventManager();

        inventory_equippment = Singleton.Instance.InventoryManager.Inventory_Equipment;
        // Initialize is called before SetAnimatorManager; both need the animator manager found in
        // Awake.
        EquipManager.Initialize(this, character_controller, animator_manager, camera_controller);
        EquipManager.SetAnimatorManager(animator_manager);

        //Acording to the android tutorial for InControl, this has to be on Start
        if (is_main_character)
        {
            // Registers this object with the input manager as a receiver of the OnInput callbacks,
            // and keeps the manager for axis reads in InputControll.
            Singleton.Instance.InputManager.EnqueReceiver(gameObject);
            input_manager = Singleton.Instance.InputManager;
        }

        // Start the player on a NormalState
        if (!is_main_character)
        {
            // Only the mirror enters NORMAL here; the main character's first state is set through
            // ChangeToState, which must happen before Update and FixedUpdate dereference
            // ActualState.
            ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        }
    }

    void Update()
    {
        // The velocity is sampled every frame, trailer mode or not.
        char_velocity = character_controller.GetComponent<Rigidbody>().velocity;

        if (!IsTrailerModeActive)
        {
            // In trailer mode the state logic pauses, but the controller update below still runs.
            ActualState.StateUpdate();
        }
		character_controller.CharacterUpdate();
	}

    /// <summary>
    /// Calling this twice is harmless, because the flag blocks a second timer.
    /// </summary>
    public void StartCheckingIslandsRay()
    {
        if (!is_checking_islands_ray)
        {
            is_checking_islands_ray = true;
            // Repeats every 0.25 seconds, which is four island checks per second.
            timer_ray_cast.StartTimer(0.25f, true, UpdateCurrentIsland);
        }
    }

    /// <summary>
    /// Stops the timer and clears the flag, so a later StartCheckingIslandsRay starts a new timer.
    /// </summary>
    public void StopCheckingIslandsRay()
    {
        timer_ray_cast.Stop();
        is_checking_islands_ray = false;
    }

    public void SetTrailerMode(bool _value)
    {
        IsTrailerModeActive = _value;
    }

    void FixedUpdate()
    {
        // Unlike Update, this is not paused by trailer mode.
        ActualState.StateFixedUpdate();
    }

    #region Character&CameraInstances

    private void SetCameraAndCharacter()
    {
        //we need to instantiate both prefabs somewhere else and then set them in the game
        character_camera = camera_controller.GetComponent<Camera>();
        // The controller uses the Camera component on the camera controller's object.
        character_controller.SetCamera(character_camera);
    }

    private void SetPlayerEventManager()
    {
        SPlayerEventManager m_event_manager = transform.GetComponentInChildren<SPlayerEventManager>();
        if (m_event_manager != null)
        {
            PlayerEventManager = m_event_manager;
        }
        else
        {
            // With no event manager found, the error is logged and PlayerEventManager keeps its
            // earlier value.
            Debug.LogError("Character needs SPlayerEventManager");
        }
    }
    #endregion

    #region CharacterColliders

    private void InitCharacterColliders()
    {
        // FindChild searches direct children by name, so character_base must sit right under this
        // transform.
        char_collider_walls = transform.FindChild("character_base").GetComponent<CapsuleCollider>();
        char_collider_walls.height = 1.5f; // Default parameters make the collider 0.2f higher than it should be
        // A centre at half the 1.5 height puts the capsule's bottom at the child's local origin.
        char_collider_walls.center = new Vector3(0, 0.75f, 0);

        SphereCollider _sphere_collider_floor = TGScriptUtils.GetFirstTransformInChildsByName(transform, "FloorCollider").GetComponent<SphereCollider>();
        // If the FloorCollider child has no SphereCollider, the error is logged and the serialized
        // value is kept.
        if (_sphere_collider_floor != null)
        {
            char_collider_floor = _sphere_collider_floor;
        }
        else
        {
            Debug.LogError("FloorCollider gameobject not found in character childs");
        }
        //set default colliders
        CharacterCollidersActive = true;
    }

    /// <summary>
    /// Turns the wall and floor colliders on or off together and records the choice in
    /// CharacterCollidersActive.
    /// </summary>
    public void SetCharacterColliders(bool _value)
    {
        char_collider_walls.enabled = _value;
        char_collider_floor.enabled = _value;
        CharacterCollidersActive = _value;
    }

    /// <summary>
    /// Looks for current island that we are stepping on.
    /// </summary>
    public void LookForCurrentIsland()
    {
        // Starts one unit above the controller and casts straight down for up to five units, so
        // terrain up to four units below the feet is found.
        ray_look_island.origin = character_controller.transform.position + Vector3.up;
        ray_look_island.direction = -Vector3.up;


        if (Physics.Raycast(ray_look_island, out ray_hit_island, 5f, layer_terrain))
        {
            IslandGenerator _new_island = TGScriptUtils.GetParentIsland(ray_hit_island.transform);

            // If it's not the same island show text and update the graph to the current island
            if (_new_island == null || _new_island.transform != current_island)
            {
                Debug.Log("I'm in a new island");

                // Here the graph is centred on the player rather than on island bounds, as the
                // CurrentIsland setter does.
                Singleton.Instance.AstarPathManager.MoveGraphBoundsToPlayer();
                Singleton.Instance.AstarPathManager.UpdateGraphWholeBounds();
            }

            // The field is written directly, bypassing the CurrentIsland setter, so no unequip,
            // sound, event or box update happens. A missed raycast leaves the island unchanged.
            current_island = _new_island != null ? _new_island.transform : null;
        }
    }

    #endregion


    #region StateFunctions

    /// <summary>
    /// The old state exits first and then the new one is linked, stored and entered before
    /// listeners are told. Requesting the current state again runs OnExitState and OnEnterState on
    /// the same object and sets its PreviousState to itself.
    /// </summary>
    public void ChangeToState(SCharacterBaseState.CHARACTER_STATE _state)
    {
        if (ActualState != null)
        {
            ActualState.OnExitState();
        }

        // PreviousState lives on the target state object, which persists in the dictionary, so
        // each entry into a state overwrites it.
        dic_char_states[_state].PreviousState = ActualState;
        ActualState = dic_char_states[_state];
        CharacterStateEnum = _state;
        ActualState.OnEnterState();

        CharacterStateChange.Invoke();

        if (debug_actual_state_text != null && debug_actual_state_background != null)
        {
            // The G format writes the enum member name, for example NORMAL.
            debug_actual_state_text.text = _state.ToString("G");
            // Only NORMAL, CLIMB and FALL set a colour; every other state keeps whatever colour
            // was shown before.
            switch (_state)
            {
                case SCharacterBaseState.CHARACTER_STATE.NORMAL:
                    debug_actual_state_background.color = Color.cyan;
					break;
                case SCharacterBaseState.CHARACTER_STATE.CLIMB:
					debug_actual_state_background.color = Color.green;
					break;
				case SCharacterBaseState.CHARACTER_STATE.FASTCLIMB:
					break;
				case SCharacterBaseState.CHARACTER_STATE.FALL:
					debug_actual_state_background.color = Color.red;
					break;
				case SCharacterBaseState.CHARACTER_STATE.SWIM:
					break;
				default:
					break;
            }
        }
    }

    /// <summary>
    /// Does nothing when there is no previous state, as with the first state ever entered. Because
    /// ChangeToState links back again, repeated calls toggle between the last two states: after
    /// NORMAL then CLIMB, one call returns to NORMAL and the next goes back to CLIMB.
    /// </summary>
    public void ReturnToPreviousState()
    {
        if (ActualState.PreviousState != null)
        {
            SCharacterState previous_state = (SCharacterState)ActualState.PreviousState;
            ChangeToState(previous_state.MyState) ;
        }
    }

    #endregion

    public void ResetInput()
    {
        // Velocity is zeroed even when there is no camera controller; the stick, speed and
        // animator resets below need one.
        character_controller.MyRigibody.velocity = Vector3.zero;
        if (camera_controller != null)
        {
            camera_controller.ResetLeftInput();
            camera_controller.ResetRightInput();
            ResetCharacterSpeed();
            // The animator receives 0.01 rather than zero.
            animator_manager.SetSpeedInput(0.01f);
        }
    }

    /// <summary>
    /// Gets the position on screen.
    /// The coordinates are between the screen hit, upper left corner is 0,0 and botton right corner is screen_width, screen_height
    /// </summary>
    /// <returns>The position on screen.</returns>
    public Vector2 GetPositionOnScreen()
    {
        // Projects through the camera manager's current camera, which need not be this character's
        // own camera.
        return RectTransformUtility.WorldToScreenPoint(Singleton.Instance.CameraManager.GetCurrentCamera(), player_follow.position);
    }
    #region EquipObject

    /// <summary>
    /// These overloads only forward to the equip manager, which tracks what is held.
    /// </summary>
    public void EquipObject(ObjectAsset _obj)
    {
        EquipManager.EquipObject(_obj);
    }

    public void EquipObject(Inventory.ObjectInventory _obj)
    {
        EquipManager.EquipObject(_obj);
    }

    /// <summary>
    /// Equip object
    /// </summary>
    public void EquipObject()
    {
        EquipManager.EquipObject();
    }

    /// <summary>
    /// Uses the object equiped.
    /// </summary>
    private void UseObjectEquipped()
    {
        EquipManager.UseObjectEquipped();
    }

    /// <summary>
    /// Unequips the object.
    /// </summary>
    public void UnequipObject()
    {
        EquipManager.UnequipObject();
    }


    #endregion


    /// <summary>
    ///Modifies the visibility of the character, just for cheat testing
    /// </summary>
    /// <param name="new_value">value of the new visibility</param>
    public void CheatVisibility(int _new_value)
    {
        // Raises a MODIFY_VISIBILITY player event for this GameObject through the game event
        // manager; the handling happens in whoever listens to player_events.
        SPlayerEventActions player_action = new SPlayerEventActions(gameObject, SPlayerEventActions.PLAYER_ACTIONS.MODIFY_VISIBILITY);
        Singleton.Instance.GameEventManager.player_events.Invoke(player_action);
    }

    /// <summary>
    /// Shows the player renderers. This does not make the player invisible, it removes the graphic.
    /// </summary>
    /// <param name="_value">If set to <c>true</c> _value.</param>
    public void ShowPlayerRenderers(bool _value)
    {
        // Called without the includeInactive argument, so renderers on inactive children are not
        // changed.
        Renderer[] rends = transform.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < rends.Length; i++)
        {
            // Bufa no desactivis el renderer del swim_boost pq es una particula y ara mateix no gestionem la seva aparicio aqui
            if (!rends[i].CompareTag("SwimBoost"))
            rends[i].enabled = _value;
        }
    }

    #region Input

    //Called when an input is pressed. This functions does not have a parameter because of is implementation is called in an Android and PC manner
    //If the player is emerging or going inside the Pedestal we cant control the player
    public void InputControll()
    {
        // While blocked, the camera controller keeps its last inputs; the IsInputBlocked setter
        // zeroed them when blocking began.
        if (is_input_blocked)
        {
            return;
        }
        //DEAD ZONE
        Vector3 _dead_zone_direction_left_stick = new Vector3(input_manager.GetAxisValue("HorizontalLeft"), 0, input_manager.GetAxisValue("VerticalLeft"));
        // Below the dead zone, both left axes are sent as zero, so small stick drift does not move
        // the character.
        if (_dead_zone_direction_left_stick.magnitude >= left_stick_deadzone)
        {
            //LEFT STICK
            if (IsMainCharacter)
            {
                camera_controller.SetHorizontalLeftInput(input_manager.GetAxisValue("HorizontalLeft"));
            }
            else
            {
                // Invert camera controller to make mirror controls natural
                camera_controller.SetHorizontalLeftInput(input_manager.GetAxisValue("HorizontalLeft") * -1);
            }
            // Only horizontal input is flipped for the mirror; vertical input is passed through
            // unchanged.
            camera_controller.SetVerticalLeftInput(input_manager.GetAxisValue("VerticalLeft"));
        }
        else
        {
            camera_controller.SetHorizontalLeftInput(0);
            camera_controller.SetVerticalLeftInput(0);
        }
        //RIGHT STICK
        Vector3 _dead_zone_direction_right_stick = new Vector3(input_manager.GetAxisValue("HorizontalRight"), 0, Input.GetAxis("VerticalRight"));
        // The right stick uses a smaller fixed threshold of 0.1: (0.08, 0.05) has length about
        // 0.094 and is zeroed.
        if (_dead_zone_direction_right_stick.magnitude >= 0.1f)
        {
            camera_controller.SetHorizontalRightInput(input_manager.GetAxisValue("HorizontalRight"));
            camera_controller.SetVerticalRightInput(input_manager.GetAxisValue("VerticalRight"));
        }
        else
        {
            camera_controller.SetHorizontalRightInput(0);
            camera_controller.SetVerticalRightInput(0);
        }
     
    }

	/// <summary>
	/// The state is notified before the flag changes, so during RightTriggerDown the
	/// RightTriggerPressed property still holds the old value; the other trigger handlers follow
	/// the same order.
	/// </summary>
	public void OnInputTriggerRightDown()
	{
        ActualState.RightTriggerDown();
        RightTriggerPressed = true;
	}

	public void OnInputTriggerRightUp()
	{
        ActualState.RightTriggerUp();
        RightTriggerPressed = false;
	}

    public void OnInputTriggerLeftDown()
    {
        ActualState.LeftTriggerDown();
        LeftTriggerPressed = true;
    }

    public void OnInputTriggerLeftUp()
    {
        ActualState.LeftTriggerUp();
        LeftTriggerPressed = false;
    }

	public void OnInputLeftButtonDown()
    {
        ActualState.LeftButton();
    }

    public void OnInputPolaroidDown()
    {
        ActualState.KeyboardPolaroid();
    }

    /// <summary>
    /// Ignored on the mirror; on the main character both the character state and the camera state
    /// receive the press.
    /// </summary>
    public void OnInputRightButtonDown()
    {
        if (IsMainCharacter)
        {
            ActualState.RightButton();
            camera_controller.ActualState.RightButton();
        }
    }

	public void OnInputLeftButtonUp()
	{
	}

    /// <summary>
    /// The mirror ignores Y releases.
    /// </summary>
    public void OnInputButtonYUp()
    {
        if (!IsMainCharacter)
        {
            return;
        }

        ActualState.ButtonY();
    }

    public UnityEvent ButtonASwimming = new UnityEvent();

    public void OnInputButtonXDown()
    {
        // The SWIM check below reads ActualState after ButtonX has run, so if ButtonX switched
        // states, the new state is the one checked.
        ActualState.ButtonX();

        if (ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.SWIM)
        {
            if (ButtonASwimming != null)
            {
                ButtonASwimming.Invoke();
            }
        }
    }

    public void OnInputKeyboardTweetDown()
    {
        ActualState.KeyboardTweet();
    }

    public void OnInputButtonBDown()
    {
        ActualState.ButtonB();
    }
    public void OnInputButtonADown()
    {
        ActualState.ButtonA();
    }
    /// <summary>
    /// This release goes only to OnInteractUp listeners, not to the current state.
    /// </summary>
    public void OnInputButtonAUp()
    {
        if (interact_up_event != null)
        {
            interact_up_event.Invoke();
        }
    }

    #region InventoryEquipped
    /// <summary>
    /// Left, right and up on the pad quick-equip from the inventory; down is handed to the current
    /// state instead.
    /// </summary>
    public void OnInputLeftPadDown()
    {
        inventory_equippment.QuickEquipp(DIRECTIONS.LEFT);
    }

    public void OnInputRightPadDown()
    {
        inventory_equippment.QuickEquipp(DIRECTIONS.RIGHT);
    }

    public void OnInputUpPadDown()
    {
        inventory_equippment.QuickEquipp(DIRECTIONS.UP);
    }

    public void OnInputDownPadDown()
    {
        ActualState.LeftPadDown();
    }

    #endregion

    public void OnInputRightButtonUp()
    {
    }
    public void OnInputSelectUp()
    {
    }
    public void OnInputSelectDown()
    {
        ActualState.ButtonSelect();
    }

    public void OnInputStartDown()
    {
    }

    public void OnInputButtonR3Down()
    {
        // The camera state handles R3 before the character state.
        camera_controller.ActualState.ButtonR3Down();
        ActualState.R3Button();
    }

    public void OnInputKeyboardSelfieDown()
    {
        ActualState.KeyboardSelfie();
    }

    public void OnInputMiddleButtonDown()
    {
        camera_controller.ActualState.MiddleButtonDown();
    }

    public void OnInputClickDown()
    {
        ActualState.KeyboardClick();
    }

    public void OnInputSecondaryClickDown()
    {
        ActualState.KeyboardSecondaryClickDown();
    }

    public void OnInputSecondaryClickUp()
    {
        ActualState.KeyboardSecondaryClickUp();
    }

    public void OnInputWaveMirrorDown()
    {
        ActualState.KeyboardWaveMirror();
    }

    public void OnInputUseDown()
    {
        ActualState.KeyboardUse();
    }

    public void OnInputExitUp()
    {
        ActualState.KeyboardExitUp();
    }

    public void OnInputInventoryDown()
    {
        // The mirror cannot open the inventory.
        if(!IsMainCharacter)
        {
            return;
        }
        ActualState.KeyboardInventory();
    }

    public void OnInputParachuteDown()
    {
        ActualState.KeyboardParachute();
    }

    public void OnInputCancelKeyboardDown()
    {
        ActualState.KeyboardCancel();
    }

    /// <summary>
    /// Sprinting shares the RightTriggerPressed flag with the right trigger, so either input reads
    /// as the same held state.
    /// </summary>
    public void OnInputSprintDown()
    {
        ActualState.KeyboardSprintDown();
        RightTriggerPressed = true;
    }

    public void OnInputSprintUp()
    {
        ActualState.KeyboardSprintUp();
        RightTriggerPressed = false;
    }

    public void OnInputSlowWalkDown()
    {
        // Only sets the public KeyboardWalking flag; nothing else happens here.
        KeyboardWalking = true;
    }

    public void OnInputSlowWalkUp()
    {
        KeyboardWalking = false;
    }

    public void OnInputRotateAsButtonXDown()
    {
        ActualState.KeyboardRotateAsButtonX();
    }

    public void OnInputRotateAsButtonYDown()
    {
        ActualState.KeyboardRotateAsButtonY();
    }

    public void OnInputGuitarDown()
    {
        ActualState.KeyboardGuitar();
    }

    public void OnInputSwimBoostDown()
    {
        ActualState.KeyboardSwim();
    }

    #endregion

    public void InvokeCallBack()
    {
        // Lets outside code run whatever callback the current state defines.
        ActualState.CallBack();
    }

    /// <summary>
    /// Resets the player fully.
    /// </summary>
    public void ResetPlayerFully(bool _from_god_mode = false)
    {
        // Skipped entirely while CanResetPlayer is false.
        if (!CanResetPlayer)
            return;

        // The animator and gravity are restored before NORMAL is entered, so the state's
        // OnEnterState sees a reset body.
        animator_manager.ResetAnimator();
        character_controller.MyRigibody.useGravity = true;
        ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        // In god mode, every input receiver is cleared and only this character is registered
        // again.
        if (_from_god_mode)
        {
            Singleton.Instance.InputManager.ResetAllReceivers();
            Singleton.Instance.InputManager.EnqueReceiver(gameObject);
        }
    }

    #region CharacterSpeed

    public void IncreaseCharacterSpeed()
    {
        // These only forward to the controller's speed controller, which holds the speed values.
        character_controller.SpeedController.IncreaseSpeed();
    }

    public void DecreaseCharacterSpeed()
    {
        character_controller.SpeedController.DecreaseSpeed();
    }

    public void ResetCharacterSpeed()
    {
        character_controller.SpeedController.ResetSpeed();
    }


    #endregion

	public GameObject InstantiatePrefab(GameObject _go)
	{
		// Creates a copy with no parent, at the prefab's own position and rotation.
		return Instantiate(_go);
	}

    public void UpdateCurrentIsland()
    {
        // Island tracking is paused while on the boat, and a null result keeps the old island, so
        // jumps and falls over empty space do not clear it.
        if (ActualState.MyState != SCharacterBaseState.CHARACTER_STATE.BOAT)
        {
            // Look for Current island
            Transform new_island = CheckCurrentIsland();
            if (new_island != null)
            {
                CurrentIsland = new_island;
            }
        }
    }

    public Transform CheckCurrentIsland()
    {
        // Starts 0.2 above the controller and casts five units down, so ground up to 4.8 units
        // below the feet counts.
        if (Physics.Raycast(character_controller.transform.position + Vector3.up * 0.2f, Vector3.down, out ray_hit, 5f, (1 << LayerMask.NameToLayer("IslandTerrain"))))
        {
            Transform ray_current_island = null;

            // Check if it's a common island
            if (ray_hit.transform.GetComponentInParent<SIslandLogic>() != null)
            {
                // Checks run in order and the first match wins: an ordinary island first, then a
                // cave, a puzzle trigger, and finally the lighthouse. GetComponentInParent also
                // checks the hit object itself.
                ray_current_island = ray_hit.transform.GetComponentInParent<SIslandLogic>().transform;
            }
            // Check if it's a cave
            else if (ray_hit.transform.GetComponentInParent<SCavesLogic>() != null)
            {
                ray_current_island = ray_hit.transform.GetComponentInParent<SCavesLogic>().transform;
            }
            // Check if it's an island with puzzle
            else if (ray_hit.transform.GetComponentInParent<SIslandTrigger>() != null)
            {
                ray_current_island = ray_hit.transform.GetComponentInParent<SIslandTrigger>().transform;
            }
            // Check if it's the lighthouse
            else if (ray_hit.transform.GetComponentInParent<SLighthouseIsland>() != null)
            {
                ray_current_island = ray_hit.transform.GetComponentInParent<SLighthouseIsland>().transform;
            }

            // Terrain that belongs to none of the four kinds returns null, which
            // UpdateCurrentIsland ignores.
            if (ray_current_island != null)
            {
                return ray_current_island;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Set by the slow-walk key handlers; other code can read it to choose a walking speed.
    /// </summary>
    public bool KeyboardWalking = false;
    /// <summary>
    /// Refreshed from the controller's rigidbody at the start of each Update.
    /// </summary>
    Vector3 char_velocity = new Vector3();
    /// <summary>
    /// Reused by each CheckCurrentIsland call to hold the latest downward hit.
    /// </summary>
    private RaycastHit ray_hit = new RaycastHit();
}
