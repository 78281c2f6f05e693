/*
 * Moves and animates a physics-driven character and registers it in Awake as
 * Singleton.Instance.Player. Start collects its Rigidbody, level detector, object placement and
 * speed controller. The class then offers public per-step routines for steering, ground, swim,
 * drag and glide movement and fall rays; apart from the parachute shadow and the below-water check
 * run in FixedUpdate, none of them runs unless called from outside. Ground movement writes
 * Rigidbody velocity from the camera-relative input direction, eased in through resized_vector by
 * an acceleration coroutine, and feeds a speed value to the animator manager. Falls are found with
 * short downward raycasts plus a coroutine that measures drop height, and are reported through the
 * OnFalling, OnFallGround and OnFallWater events, while the remaining methods show or hide the
 * parachute, staff, guitar, water can and swim particles.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Unity adds a Rigidbody and an SAnimatorHashIds when this component is added, yet Start still
/// checks for the Rigidbody and only logs an error if it is missing.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(SAnimatorHashIds))]

public class SCharacterController : MonoBehaviour {

    // Character manager, it manages the state machine
    private SCharacterManager character_manager;

    // PUBLIC VARIABLES //

    // Character manager
    // GETTER and SETTER
    public SCharacterManager CharacterManager {
        get { return character_manager; }
        set { character_manager = value; }
    }

    // Character speed values around a range.
    // Character speed GETTER and SETTER
    public float Speed {
        get { return speed; }
        set { speed = value; }
    }

    // It gets the actual character speed
    // READONLY !!!
    public float ActualSpeed {
        // Input length times speed, with no truncation, for example a half-tilted stick of length
        // 0.5 at speed 4 gives 2.
        get { return camera_controller.GetCameraRelativeDirection(character_manager).magnitude * speed; }
    }

    // Character rotation speed
    // GETTER and SETTER
    public float RotationSpeed {
        get { return rotation_speed; }
        set { rotation_speed = value; }
    }

    // Character speed animation multiplier
    // SETTER ONLY
    public float SpeedAnimationMultiplier {
        // Scales the animator speed input computed in MovePosition and MovePositionDragged;
        // RefreshSpeedAsInputs sets 1.15 for running and 1.0 for walking.
        set { speed_animation_multiplier = value; }
    }

    // Character aiming property
    // getter and setter
    public bool Aiming {
        get { return aiming; }
        set { aiming = value; }
    }

    // Character rotation direction
    // GETTER
    public Vector3 Current {
        // Smoothed facing vector that the steering methods rotate toward desired; SteeringRotation
        // rescales its length to the input length.
        get { return current; }
    }

    // Character forward vector
    // GETTER ONLY !!!
    public Vector3 CharacterForward {
        // Only refreshed when UpdateForwardVector is called, so it can lag the transform.
        get { return character_forward; }
    }

    // Character rigibody
    // GETTER ONLY !!!!
    public Rigidbody MyRigibody {
        get { return my_rigibody; }
    }

    // Level detector, useful for climb checking
    // GETTER ONLY !!!!
    public SLevelDetector LevelDetector {
        get { return level_detector; }
    }

    // Animator manager, necesary for character animator updates
    // GETTER ONLY !!!!
    public SAnimatorManager AnimatorManager {
        get { return animator_manager; }
    }

    // Speed controller for character animation (Can Run and Walk so far)
    // GETTER ONLY !!!
    public SCharacterSpeedController SpeedController {
        get { return speed_controller; }
    }

    // Object placement logic
    public SObjectPlacement ObjectPlacement {
        get; set;
    }

    // This is to check if we are moving in all axis
    public bool HasToStop {
        // Set by CheckIfStopMoving once input has stayed low for its check time, cleared by
        // MovePositionDragged when input returns.
        get { return has_to_stop; }
    }

    public bool CanGlide {
        get; set;
    }

    public bool PushedSideWaysWind {
        get; set;
    }

    public bool AffectedByWindBox {
        get; set;
    }

    public PhysicMaterial ZeroFrictionPhysic {
        get { return zero_friction_physics; }
    }

    public GameObject GOCharacterMesh {
        get { return go_character_mesh; }
    }

    // ---- PUBLIC VARIABLES

    // Simple directional speed movement

    [SerializeField]
    float speed = 4.0f;
    /// <summary>
    /// Default 1; multiplies input length in the animator speed input.
    /// </summary>
    float speed_animation_multiplier = 1;

    // Vectors to rotate the character

    Vector3 current = new Vector3(0.0f, 0.0f, 1.0f);

    /// <summary>
    /// Turn factor: each steering call turns current by desired_angle × rotation_speed × deltaTime,
    /// e.g. a 90° gap at 10 with 0.02 s turns 18°. The Range only limits the inspector slider.
    /// </summary>
    [Range(1, 20)]
    [SerializeField]
    float rotation_speed = 0.0f;

    bool aiming = false;

    /// <summary>
    /// Signed angle between desired and current, shared by all steering methods and
    /// SwimMovePosition; the last caller's value remains.
    /// </summary>
    float desired_angle = 0.0f;
    Vector3 desired;
    Vector3 steering;

    Vector3 character_forward;

    // Rigibody
    private Rigidbody my_rigibody;

    // Sphere object detection
    private SLevelDetector level_detector;

    // Camera Controller
    private SCameraController camera_controller;

    // Animator Manager
    private SAnimatorManager animator_manager;

    // Character Speed Controller
    private SCharacterSpeedController speed_controller;

    // Actual check routine, to see if we are stopped
    IEnumerator actual_check_routine;
    /// <summary>
    /// Written by MovePosition and MovePositionDragged and polled by CheckIfStopMoving while it
    /// runs.
    /// </summary>
    private float animator_speed_input = 0;

    // Checking booleans
    bool checking = false;
    /// <summary>
    /// Ensures only one CheckIfStopMoving starts per stretch of low input; MovePositionDragged
    /// clears it when input rises again.
    /// </summary>
    bool check_once = false;
    bool has_to_stop = false;

    // IS HOVERING
    public bool isHovering = false;

    // Parachute
    public GameObject parachute;

    // Staff
    public GameObject staff;

    public GameObject water_can;

    // Guitar
    public GameObject guitar;

    // Particles
    public GameObject swim_particles;


    // PRIVATE VARIABLES //

    [SerializeField]
    PhysicMaterial zero_friction_physics;

    /// <summary>
    /// Found in Awake as the first direct child with a SkinnedMeshRenderer; stays null if none
    /// exists.
    /// </summary>
    GameObject go_character_mesh;

    [SerializeField]
    GameObject go_shadow_parachute;

    /// <summary>
    /// Gates LogicShadow in FixedUpdate; set only through ShowShadowParachute, which ignores the
    /// call if there is no shadow object.
    /// </summary>
    bool has_to_show_shadow = false;

    /// <summary>
    /// Its y position is the water level TrackIfInWater compares against every physics step.
    /// </summary>
    GameObject water_go;

    GameObject check_sphere;
    Material ground_material;
    Material no_ground_material;

    GameObject fall_counter;

    int start_falling;
    int stop_falling;
    /// <summary>
    /// The running TrackFallDistance coroutine; it is stopped before a new one starts so only one
    /// measures a drop at a time.
    /// </summary>
    public IEnumerator actual_routine;
    /// <summary>
    /// Latched on the first fall-ray miss and cleared on landing, so the fall tracker starts once
    /// per fall rather than each call.
    /// </summary>
    private bool fall_once;
    /// <summary>
    /// Armed once vertical speed falls below -1 and consumed when it climbs back above -1;
    /// vel_once_2 does the same for the gliding path.
    /// </summary>
    private bool vel_once;
    private bool vel_once_2;

    /// <summary>
    /// Fraction of the full input length reached by acceleration, from 0 to 1.
    /// </summary>
    float resized_perc = 0;

    /// <summary>
    /// Non-null while IncreaseResizedVector runs; CharacterAcceleration uses it to avoid starting a
    /// second one.
    /// </summary>
    IEnumerator char_acceleration_corutine;

    /// <summary>
    /// Horizontal Rigidbody speed sampled at the start of MovePosition, before the new velocity is
    /// written.
    /// </summary>
    float init_rigi_vel = 0;

    float swim_boost = 0.0f;

    // Ray used in LogicShadow for a Physics.Raycast.
    Ray ray;
    UnityEngine.RaycastHit ray_hit;

    // LayerMask used in LogicShadow for the ray (ray_hit).
    [Space(10)]
    [SerializeField]
    LayerMask layer_collide_shadow;

    IEnumerator parachute_routine;

    IEnumerator staff_routine;

    SObjectParticleSingle swim_particle_logic;

    #region PUBLIC EVENTS
    public UnityEvent OnFallWater = new UnityEvent();
    public UnityEvent OnFalling = new UnityEvent();
    public UnityEvent OnFallGround = new UnityEvent();
    #endregion

    // Raycasthit, privy to the controller, used for falling positions.
    private RaycastHit rch = new RaycastHit();

    // Layers I want to check in raycast falling collition.
    int falling_layer_mask = 0x01 << 0 | 0x01 << 8 | 0x01 << 10 | 0x01 << 11 | 0x01 << 12 | 0x01 << 13 | 0x01 << 17 | 0x01 << 25 | 0x01 << 27 | 0x01 << 30;

    /// <summary>
    /// The fall ray starts 0.1 above the pivot, so with 0.2 it reaches 0.1 below the feet.
    /// </summary>
    [SerializeField]
    // Falling Ray distance
    float fall_ray_length = 0.2f;

    /// <summary>
    /// Horizontal target speed MovePositionGliding eases toward while the camera controller reports
    /// movement.
    /// </summary>
    public float glide_speed = 2.0f;
    public float glide_rotate_speed = 2.0f;
    public float hover_rise_speed = 2.0f;

    /// <summary>
    /// IsOnGround casts from 0.05 above the pivot, so with 0.1 it detects ground up to 0.05 below
    /// the feet.
    /// </summary>
    [SerializeField]
    float on_ground_offset = 0.1f;

    RaycastHit raycast_hit = new RaycastHit();

    /// <summary>
    /// Downward target speed while gliding; 2 means velocity eases toward -2 units/s.
    /// </summary>
    public float gliding_fall_drag = 2.0f;
    /// <summary>
    /// Horizontal deceleration in units/s² applied by MovePositionDragged.
    /// </summary>
    float drag_ammount = 8.5f;

    /// <summary>
    /// Drop height in units a TrackFallDistance coroutine must measure before OnFalling fires.
    /// </summary>
    float fall_limit = 0.17f;

    /// <summary>
    /// resized_perc grows by this amount per second, so 2.5 takes a start from rest to full input
    /// in 0.4 s.
    /// </summary>
    [Space(10)]
    [SerializeField]
    [Range(1, 3)]
    float acceleration = 2.5f;

    /// <summary>
    /// When false, MovePosition skips the eased resized_vector and uses the raw input direction.
    /// </summary>
    bool acceleration_activated = true;
    Vector3 resized_vector = Vector3.zero;

    Vector3 init_rigi_vel_vector = Vector3.zero;

    #region SWIM

    Vector3 boost_vec = Vector3.zero;
    Vector3 final_vec = Vector3.zero;
    Vector3 swim_desired = new Vector3(0.0f, 0.0f, 0.1f);
    /// <summary>
    /// Starts non-zero so Vector3.Normalize in SwimMovePosition always has a direction to keep.
    /// </summary>
    Vector3 swim_current = new Vector3(0.0f, 0.0f, 0.001f);
    Vector3 swim_current_dir = new Vector3(0.0f, 0.0f, 0.1f);

    /// <summary>
    /// Turn factor for swimming, used instead of rotation_speed in SteeringRotation and
    /// SwimMovePosition.
    /// </summary>
    float rot_speed = 2.0f;

    #endregion

    /// <summary>
    /// While true, the next SwimMovePosition seeds swim_current from the character's facing and
    /// clears the flag.
    /// </summary>
    public bool FirstSwimming = true;

    /// <summary>
    /// Distance range of the parachute shadow scale mapping in LogicShadow.
    /// </summary>
    [SerializeField]
    float max_distance_show = 7.0f;
    [SerializeField]
    float min_distance_show = 1.0f;

    // ------------------------------------------

    #region MANAGEMENT
    public void SetAnimator(SAnimatorManager _anim_manager) {
        animator_manager = _anim_manager;
    }

    /// <summary>
    /// Only direct children are scanned for the mesh, not deeper descendants.
    /// </summary>
    private void Awake() {
        // Set the character as the player on the Singleton instance
        Singleton.Instance.Player = gameObject;

        // Looking for the mesh of the character.
        for (int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).GetComponent<SkinnedMeshRenderer>()) {
                go_character_mesh = transform.GetChild(i).gameObject;
                break;
            }
        }
    }

    /// <summary>
    /// The camera controller is taken here, so every method that reads camera_controller needs
    /// Start to have run; a missing component only logs an error and leaves its field null.
    /// </summary>
    private void Start() {

        camera_controller = Singleton.Instance.CameraController;

        // Find rigibody
        if (GetComponent<Rigidbody>() != null) {
            my_rigibody = GetComponent<Rigidbody>();
        } else {
            Debug.LogError("Rigidbody not atached to character_base Gameobject");
        }

        // Find SLevelDetector
        if (GetComponent<SLevelDetector>() != null) {
            level_detector = GetComponent<SLevelDetector>();
        } else {
            Debug.LogError("SLevelDetector not atached to character_base Gameobject");
        }

        // Object placement
        if (transform.GetComponentInChildren<SObjectPlacement>() != null) {
            ObjectPlacement = transform.GetComponentInChildren<SObjectPlacement>();
        } else {
            Debug.LogError("SObjectPlacement not found in children");
        }

        // Speed animation controller
        if (transform.GetComponentInChildren<SCharacterSpeedController>() != null) {
            speed_controller = transform.GetComponentInChildren<SCharacterSpeedController>();
        } else {
            Debug.LogError("SCharacterSpeedController not found in character_base");
        }

        if (go_shadow_parachute != null) {
            go_shadow_parachute.SetActive(false);
        }

        // Looked up by name, so TrackIfInWater needs an object named water_plane in the scene.
        water_go = GameObject.Find("water_plane");

    }

    private void FixedUpdate() {

        if (has_to_show_shadow) {
            LogicShadow();
        }

        // Reads CharacterManager.ActualState, so CharacterManager must be assigned before the
        // first physics step.
        TrackIfInWater();
    }

    private void Update() {
    }

    // --------------

    // MANAGEMENT LOGIC

    public void CharacterUpdate() {

    }

    public void UpdateForwardVector() {

        character_forward = transform.forward;

    }

    public void SetCamera(Camera _camera) {

    }

    /// <summary>
    /// Threshold 0.05 includes vertical velocity, so a slow fall also counts as moving; the
    /// velocity is drawn for debugging.
    /// </summary>
    public bool IsStand() {
        SDebugDraw.Vector(transform.position, my_rigibody.velocity, Color.green);
        bool condition = my_rigibody.velocity.magnitude < 0.05f;

        return condition;
    }

    /// <summary>
    /// Lets callers clear the gliding landing latch, e.g. before a new glide.
    /// </summary>
    public bool VelOnce2 {
        set { vel_once_2 = value; }
    }

    // --------------

    // Simple Raycast that checks to collision with a specif layermask only
    public void FallingRaycast(bool gliding = false) {

        // Triggers are ignored and only the ten layers in falling_layer_mask are hit.
        bool fall_condition = Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), -transform.up, out rch, fall_ray_length, falling_layer_mask, QueryTriggerInteraction.Ignore);

        // Not gliding: the first miss restarts TrackFallDistance from the current height.
        if (!gliding) {
            if (!fall_condition && !fall_once) {
                if (actual_routine != null) {
                    StopCoroutine(actual_routine);
                }

                fall_once = true;

                actual_routine = TrackFallDistance(transform.position.y, fall_limit);
                StartCoroutine(actual_routine);
            }

            // First hit after a miss stops the tracker and reports a landing by what was hit.
            if (fall_condition && fall_once) {
                fall_once = false;

                if (actual_routine != null) {
                    StopCoroutine(actual_routine);
                }

                actual_routine = null;

                // Hits tagged MyWater count as a water landing, anything else as ground.
                if (rch.transform.tag == "MyWater") {
                    if (OnFallWater != null) {
                        OnFallWater.Invoke();
                    }
                } else {
                    if (OnFallGround != null) {
                        OnFallGround.Invoke();
                    }
                }
            }

            // Second landing path based on vertical speed alone. vel_once is armed once the
            // character drops faster than 1 unit/s and fires OnFallGround once when that speed
            // climbs back above -1, even when the ray still misses, for example on a ledge edge. As a
            // landing it clears fall_once too, so that the next fall is tracked.
            if (GetComponent<Rigidbody>().velocity.y > -1.0f && vel_once) {
                vel_once = false;
                fall_once = false;

                if (OnFallGround != null) {
                    OnFallGround.Invoke();
                }
            } else if (GetComponent<Rigidbody>().velocity.y < -1.0f && !vel_once) {
                vel_once = true;
            }
        } else if (gliding) {
            // Clearing fall_once here means a normal fall after gliding starts tracking afresh.
            fall_once = false;

            // While the ray misses during a glide, landing is judged by vertical speed with the
            // vel_once_2 latch.
            if (!fall_condition) {
                if (GetComponent<Rigidbody>().velocity.y > -1.0f && vel_once_2) {
                    vel_once_2 = false;

                    if (OnFallGround != null) {
                        OnFallGround.Invoke();
                    }
                } else if (GetComponent<Rigidbody>().velocity.y < -1.0f && !vel_once_2) {
                    vel_once_2 = true;
                }
            } else {
                // No latch on this branch: every gliding call whose ray hits fires the landing
                // event again.
                if (rch.transform.tag == "MyWater") {
                    if (OnFallWater != null) {
                        OnFallWater.Invoke();
                    }
                } else {
                    if (OnFallGround != null) {
                        OnFallGround.Invoke();
                    }
                }

                vel_once_2 = false;
            }
        }
    }

    public bool IsOnGround() {

        // Same layers and trigger rule as FallingRaycast but from 0.05 up and on_ground_offset
        // long.
        bool ground_condition = Physics.Raycast(transform.position + new Vector3(0, 0.05f, 0), -transform.up, out raycast_hit, on_ground_offset, falling_layer_mask, QueryTriggerInteraction.Ignore);

        return ground_condition;
    }

    // This method returns true or false if the player is on the Astar path or not
    public bool IsPlayerOnAstarPath() {
        // Without an active A* graph the player counts as off the path.
        if (AstarPath.active == null) {
            Debug.Log("No Astar active.");

            return false;
        }

        Pathfinding.NNInfo nni = AstarPath.active.GetNearest(transform.position);

        // True only if a nearest node exists and it is walkable; distance to that node is not
        // checked.
        bool is_walkable = (nni.node != null && nni.node.Walkable) ? true : false;

        return is_walkable;
    }

    /// <summary>
    /// Skipped in SWIM state; otherwise fires OnFallWater on every physics step while more than 1
    /// unit below the plane, e.g. plane at 0 and character at -1.2.
    /// </summary>
    private void TrackIfInWater() {
        if (CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.SWIM) {
            return;
        }

        Vector3 player_pos = transform.position;

        if (player_pos.y < (water_go.transform.position.y - 1.0f)) {
            if (OnFallWater != null) {
                OnFallWater.Invoke();
            }
        }
    }

    /// <summary>
    /// Measures the drop from the start height and fires OnFalling once when it reaches the limit,
    /// then ends, e.g. start 5.0 with 0.17 fires at y 4.83 or below; rising gives a negative drop,
    /// so the loop keeps running until stopped.
    /// </summary>
    IEnumerator TrackFallDistance(float _ypos, float _fall_limit) {
        float accumulated_dist = 0.0f;

        while (true) {
            accumulated_dist = _ypos - transform.position.y;

            if (accumulated_dist >= _fall_limit) {
                if (OnFalling != null) {
                    OnFalling.Invoke();
                }

                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Uses a narrower four-layer mask without the explicit trigger rule and shares fall_once with
    /// FallingRaycast; it only reports water landings and starts no tracker.
    /// </summary>
    public void AimPullObjectStateFallRay() {

        RaycastHit rch2 = new RaycastHit();

        bool fall_condition = Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), -transform.up, out rch2, fall_ray_length, 0x01 << 8 | 0x01 << 10 | 0x01 << 25 | 0x01 << 30);

        Debug.DrawRay(transform.position + new Vector3(0, 0.1f, 0), -transform.up * fall_ray_length, Color.red, 1.0f);

        if (!fall_condition && !fall_once) {
            fall_once = true;
        }

        if (fall_condition && fall_once) {
            fall_once = false;
            if (rch2.transform.tag == "MyWater") {
                if (OnFallWater != null) {
                    OnFallWater.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// Restarts drop tracking from the current height unconditionally, without touching fall_once.
    /// </summary>
    public void WalkingParachuteFallRay() {
        if (actual_routine != null) {
            StopCoroutine(actual_routine);

            actual_routine = null;
        }

        actual_routine = TrackFallDistance(transform.position.y, fall_limit);

        StartCoroutine(actual_routine);
    }

    // --------------

    // STEERING

    // Handle character rotation to face the direction

    // Function that handles rotation
    public void SteeringRotation() {

        // While movement is blocked the facing is left unchanged.
        if (!Singleton.Instance.CharacterManager.IsMovementBlocked) {

            if (character_manager.IsMainCharacter) {
                desired = camera_controller.GetCameraRelativeDirection(character_manager);
            } else {
                desired = camera_controller.GetCameraRelativeDirection(character_manager);
            }

            Truncate(ref desired, 1.0f);

            // current takes the input's length; with zero input it keeps its previous length.
            if (desired.magnitude > 0.0f) {
                current = Vector3.Normalize(current) * (desired.magnitude);
            }

            // The sign makes the rotation move current toward desired, e.g. desired (1,0,0) and
            // current (0,0,1) give a cross y of -1, sign 1, and +90° about up turns forward into
            // right.
            int sign = (Vector3.Cross(desired, current).y < 0) ? 1 : -1;

            desired_angle = Vector3.Angle(desired, current) * sign;

            // Ignores gaps of 1° or less; each turn is a fraction of the remaining gap, so turning
            // slows as it closes.
            if (Mathf.Abs(desired_angle) > 1.0f) {

                // Turning needs input length above 0.1, so a resting stick keeps the last facing.
                if (camera_controller.GetCameraRelativeDirection(character_manager).magnitude > 0.1f) {

                    if (CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.SWIM) {
                        current = Quaternion.AngleAxis(desired_angle * rot_speed * Time.deltaTime, Vector3.up) * current;
                    } else {
                        current = Quaternion.AngleAxis(desired_angle * rotation_speed * Time.deltaTime, Vector3.up) * current;
                    }
                }
            }

            // Only rotate if I move
            if (camera_controller.GetCameraRelativeDirection(character_manager).magnitude > 0.1f) {
                // Facing is applied only while moving, so current can be rotated without the
                // transform following.
                transform.LookAt(transform.position + current);
            }

        }
    }

    /// <summary>
    /// Syncs current to the real facing, so later steering starts from where the character actually
    /// points.
    /// </summary>
    public void ResetCurrent() {
        current = transform.forward;
    }

    /// <summary>
    /// Turns toward a world point at _rot_speed; the turn and the LookAt happen only while the gap
    /// exceeds 1°.
    /// </summary>
    public void SteeringRotationScript(Vector3 _destination, float _rot_speed = 4.0f) {

        desired = (_destination - transform.position);

        Truncate(ref desired, 1.0f);

        if (desired.magnitude > 0.0f) {
            current = Vector3.Normalize(current) * (desired.magnitude);
        }

        int sign = (Vector3.Cross(desired, current).y < 0) ? 1 : -1;

        desired_angle = Vector3.Angle(desired, current) * sign;

        if (Mathf.Abs(desired_angle) > 1.0f) {
            current = Quaternion.AngleAxis(desired_angle * _rot_speed * Time.deltaTime, Vector3.up) * current;

            transform.LookAt(transform.position + current);
        }
    }

    /// <summary>
    /// The first LookAt is replaced by the last one in the same call, so the transform ends up
    /// facing current after its eased turn toward the target offset.
    /// </summary>
    public void StrafeFixedRotation() {

        // Using the final lineup
        transform.LookAt(transform.position + camera_controller.ActualTarget.GetOffsetToTarget());

        desired = camera_controller.ActualTarget.GetOffsetToTarget();

        Truncate(ref desired, 1.0f);

        int sign = (Vector3.Cross(desired, current).y < 0) ? 1 : -1;

        desired_angle = Vector3.Angle(desired, current) * sign;

        if (Mathf.Abs(desired_angle) > 1.0f) {
            current = Quaternion.AngleAxis(desired_angle * rotation_speed * Time.deltaTime, Vector3.up) * current;
        }

        transform.LookAt(transform.position + current);

    }

    /// <summary>
    /// Clamps length only, e.g. (3,0,4) of length 5 becomes (0.6,0,0.8); shorter vectors pass
    /// unchanged.
    /// </summary>
    void Truncate(ref Vector3 _vector, float _value) {

        if (_vector.magnitude > _value) {
            _vector = Vector3.Normalize(_vector) * _value;
        }

    }
    #endregion
    // --------------

    // MOVEMENT (By Physics ofc)

    public bool AccelerationActivated {
        set { acceleration_activated = value; }
    }

    public Vector3 ResizedVector {
        get { return resized_vector; }
        set { resized_vector = value; }
    }

    /// <summary>
    /// Runs only in NORMAL, GUITAR, PARACHUTE and WATER_CAN states; speed-up is eased but slowing
    /// is instant, since a longer resized_vector snaps to the current input.
    /// </summary>
    void CharacterAcceleration() {

        if (CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.NORMAL ||
            CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.GUITAR ||
            CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.PARACHUTE ||
            CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.WATER_CAN) {
            if (resized_vector.magnitude < camera_controller.GetCameraRelativeDirection(character_manager).magnitude && char_acceleration_corutine == null) {
                char_acceleration_corutine = IncreaseResizedVector();

                StartCoroutine(char_acceleration_corutine);
            } else if (resized_vector.magnitude >= camera_controller.GetCameraRelativeDirection(character_manager).magnitude) {
                resized_vector = camera_controller.GetCameraRelativeDirection(character_manager);
            }
        }
    }

    IEnumerator IncreaseResizedVector() {

        // Resumes from the current ratio, and the caller only starts this while input length
        // exceeds resized length, so the divisor is non-zero here.
        resized_perc = resized_vector.magnitude / camera_controller.GetCameraRelativeDirection(character_manager).magnitude;

        while (true) {

            // With 2.5 and 0.02 s each frame adds 0.05, so a start from 0 reaches full in 20
            // frames.
            resized_perc += acceleration * Time.deltaTime;

            // Recomputed from live input each frame, so direction follows the stick; if input
            // drops to zero the vector becomes zero and the loop ends.
            resized_vector = camera_controller.GetCameraRelativeDirection(character_manager) * resized_perc;

            if (resized_vector.magnitude >= camera_controller.GetCameraRelativeDirection(character_manager).magnitude) {
                resized_perc = 1.0f;
                char_acceleration_corutine = null;
                break;
            }

            yield return null;
        }
    }

    public float InitRigiVel {
        get { return init_rigi_vel; }
    }

    public void MovePosition() {
        // Blocked movement zeroes all velocity, vertical included.
        if (CharacterManager.IsMovementBlocked) {
            my_rigibody.velocity = Vector3.zero;

            return;
        }

        // DEAL WITH VELOCITY
        init_rigi_vel_vector = my_rigibody.velocity;

        // Vertical part is dropped, so init_rigi_vel is horizontal speed only.
        init_rigi_vel_vector.y = 0;

        init_rigi_vel = init_rigi_vel_vector.magnitude;
        // ---------

        // Resize our vector if needed.
        CharacterAcceleration();

        float vel_reference = my_rigibody.velocity.y;

        // In NORMAL state upward velocity is discarded while falling speed is kept.
        if (CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.NORMAL) {
            if (my_rigibody.velocity.y > 0.0f) {
                vel_reference = 0.0f;
            }
        }

        float main_char_multiplier = 1.0f;

        if (!character_manager.IsMainCharacter) {
            main_char_multiplier = 1.0f;
        }

        // If I am blocking control for acceleration, I'll just pass the variable character reference.
        if (acceleration_activated) {
            // e.g. resized (0,0,0.5) at speed 4 gives a z velocity of 2.
            my_rigibody.velocity = new Vector3(resized_vector.x * speed * main_char_multiplier, vel_reference, resized_vector.z * speed);
        } else {
            my_rigibody.velocity = new Vector3(camera_controller.GetCameraRelativeDirection(character_manager).x * speed * main_char_multiplier, vel_reference, camera_controller.GetCameraRelativeDirection(character_manager).z * speed);
        }

        // SPEED INPUT
        if (acceleration_activated) {
            // Stored for CheckIfStopMoving; the animator itself receives the measured speed below.
            animator_speed_input = 0.01f + (resized_vector.magnitude * speed_animation_multiplier);
        } else {
            animator_speed_input = 0.01f + (camera_controller.GetCameraRelativeDirection(character_manager).magnitude * speed_animation_multiplier);
        }

        // Uses the horizontal speed sampled before this call's write, e.g. 4 units/s gives 1.01.
        animator_manager.SetSpeedInput(0.01f + (init_rigi_vel / 4.0f));
    }

    // SWIM

    public void SwimMovePosition() {
        if (FirstSwimming == true) {
            // Seeds a tiny vector along the facing so swimming starts in the direction the
            // character looks.
            swim_current = transform.forward * 0.01f;
            FirstSwimming = false;
        }

        swim_desired = camera_controller.GetCameraRelativeDirection(character_manager);

        Truncate(ref swim_desired, 1.0f);

        // With no input a 0.01 length is kept so Normalize still has a direction.
        if (swim_desired.magnitude > 0.0f) {
            swim_current = Vector3.Normalize(swim_current) * (swim_desired.magnitude);
        } else {
            swim_current = Vector3.Normalize(swim_current) * 0.01f;
        }

        int sign = (Vector3.Cross(swim_desired, swim_current).y < 0) ? 1 : -1;

        desired_angle = Vector3.Angle(swim_desired, swim_current) * sign;

        if (Mathf.Abs(desired_angle) > 1.0f) {

            if (camera_controller.GetCameraRelativeDirection(character_manager).magnitude > 0.1f) {

                swim_current = Quaternion.AngleAxis(desired_angle * rot_speed * Time.deltaTime, Vector3.up) * swim_current;
            }
        }

        // Boost pushes along the transform's facing, not along swim_current.
        boost_vec = transform.forward * Singleton.Instance.SwimBoost.VelOutput;

        final_vec = swim_current * Singleton.Instance.SwimBoost.SwimSpeed + boost_vec;

        if (CharacterManager.IsMovementBlocked == false) {
            // Animator gets half the Rigidbody speed only above 0.4, i.e. speed over 0.8; e.g. 2
            // gives 1.01, slower gives the idle 0.01.
            if ((my_rigibody.velocity.magnitude / 2.0f) > 0.4f) {
                animator_manager.SetSpeedInput(0.01f + (my_rigibody.velocity.magnitude / 2.0f));
            } else {
                animator_manager.SetSpeedInput(0.01f);
            }

            float vel_ref = my_rigibody.velocity.y;

            // Below 0.15 input length only the boost moves the character; vertical velocity is
            // kept either way.
            if (swim_current.magnitude >= 0.15f) {
                my_rigibody.velocity = new Vector3(final_vec.x, vel_ref, final_vec.z);
            } else {
                my_rigibody.velocity = new Vector3(boost_vec.x, vel_ref, boost_vec.z);
            }
        } else {
            my_rigibody.velocity = Vector3.zero;
            animator_manager.SetSpeedInput(0.01f);
        }
    }

    public void ResetAnimationSpeed() {
        animator_manager.SetSpeedInput(0.01f);
    }

    // Refresh character speed depending if we are using keyboard, joy or walking forced
    public void RefreshSpeedAsInputs() {
        // Trigger takes priority over keyboard walking; with neither, the previous speed values
        // stay.
        if (character_manager.RightTriggerPressed) {
            Speed = 6.0f;
            SpeedAnimationMultiplier = 1.15f;
        } else if (character_manager.KeyboardWalking) {
            Speed = 1.5f;
            SpeedAnimationMultiplier = 1.0f;
        }
    }

    public void ResetSpeed() {
        // A running IncreaseResizedVector reads resized_perc too, so it ramps again from zero.
        resized_vector = Vector3.zero;
        resized_perc = 0;
    }

    public void SetPosition(Vector3 _new_pos) {
        // Writes the transform directly, unlike RawMove which goes through the Rigidbody.
        this.transform.position = _new_pos;
    }

    public void SetRotation(Quaternion _new_rotation) {
        this.transform.rotation = _new_rotation;
    }

    /// <summary>
    /// Only slows existing horizontal velocity; e.g. 4 units/s at 8.5 and 0.02 s loses 0.17 per
    /// call, and zero velocity stays zero since Normalize of zero is zero.
    /// </summary>
    public void MovePositionDragged() {

        if (CharacterManager.IsMovementBlocked) {
            return;
        }

        Vector3 y_vel = new Vector3(0.0f, my_rigibody.velocity.y, 0.0f);
        Vector3 xz_vel = new Vector3(my_rigibody.velocity.x, 0.0f, my_rigibody.velocity.z);

        Vector3 resize = Vector3.Normalize(xz_vel) * drag_ammount;
        Vector3 drag_applied = xz_vel - (resize * Time.deltaTime);

        Vector3 final_vector = drag_applied + y_vel;

        my_rigibody.velocity = final_vector;

        // Animator input here comes from the stick, not from the slowing velocity.
        animator_speed_input = 0.01f + (camera_controller.GetCameraRelativeDirection(character_manager).magnitude * speed_animation_multiplier);
        // Input at or above 0.05 updates the animator at once and cancels any pending stop.
        if (animator_speed_input >= 0.05f) {
            animator_manager.SetSpeedInput(animator_speed_input);
            check_once = false;
            has_to_stop = false;
        } else {
            // Start the corutine
            if (!check_once) {
                check_once = true;

                actual_check_routine = CheckIfStopMoving(0.05f);
                StartCoroutine(actual_check_routine);
            }

            if (has_to_stop) {
                animator_manager.SetSpeedInput(animator_speed_input);
            }
        }
    }

    /// <summary>
    /// Velocity closes 3 × fixedDeltaTime of the gap per call, e.g. 6% at 0.02 s; direction follows
    /// the transform's facing.
    /// </summary>
    public void MovePositionGliding() {
        float fall = -gliding_fall_drag;

        if (camera_controller.Moving) {
            my_rigibody.velocity = Vector3.Lerp(my_rigibody.velocity, new Vector3(transform.forward.x * glide_speed, fall, transform.forward.z * glide_speed), Time.fixedDeltaTime * 3);
        } else {
            my_rigibody.velocity = Vector3.Lerp(my_rigibody.velocity, new Vector3(0, fall, 0), Time.fixedDeltaTime * 3);
        }
    }

    public void RawMove(Vector3 _position) {
        // Goes through Rigidbody.MovePosition rather than setting the transform.
        my_rigibody.MovePosition(_position);
    }

    public void RawLook(Quaternion _raw_rot) {
        transform.rotation = _raw_rot;
    }
    #region OTHER FUNCTIONS
    // Returns if it detected a level to climb or not.
    public bool HasLevelToClimb() {
        return level_detector.IsLevelDetected;
    }

    public SLevelDetector.LevelDetectedType ReturnLevelDetected() {
        return level_detector.PLevelDetectedType;
    }

    // Use or not gravity
    public void UseGravity(bool _gravity) {
        my_rigibody.useGravity = _gravity;
    }

    public void StopRigibody() {
        my_rigibody.velocity = Vector3.zero;
    }

    // Compare character height with position and returns true or false
    public bool SameHeight(Vector3 _position) {

        // One-sided: true when the point is at most 0.05 below the character or anywhere above,
        // e.g. character at 1.0 accepts 0.96 and 5.0 but not 0.9.
        float range = 0.05f;

        if (_position.y >= transform.position.y - range) {
            return true;
        }

        return false;
    }

    public bool SameHeightABS(Vector3 _position) {
        float range = 0.05f;

        // Two-sided: only within 0.05 above or below.
        if (Mathf.Abs(_position.y - transform.position.y) <= range) {
            return true;
        }

        return false;
    }

    public void ShowShadowParachute(bool _value) {
        // The whole call, flag included, is ignored without a shadow object.
        if (go_shadow_parachute != null) {
            has_to_show_shadow = _value;

            go_shadow_parachute.SetActive(_value);
        }
    }

    // Logic for parachute shadow
    public void LogicShadow() {
        // The ray starts 1 unit above the pivot so floors level with the feet are still hit.
        // Beyond about 7 units below the feet nothing is hit and the shadow is hidden.
        ray.origin = transform.position + Vector3.up;
        ray.direction = Vector3.down;

        if (go_shadow_parachute != null) {
            // Searches 8 units down from 1 unit above the pivot, against layer_collide_shadow
            // only.
            if (Physics.Raycast(ray, out ray_hit, 8.0f, layer_collide_shadow.value)) {
                go_shadow_parachute.SetActive(true);

                go_shadow_parachute.transform.position = ray_hit.point + Vector3.up * 0.05f;

                float linear_scale = TGScriptUtils.LinearFormula(max_distance_show, 0.1f, min_distance_show, 1.0f, ray_hit.distance);

                // Keeps the target scale within 0 to 1.
                linear_scale = Mathf.Clamp01(linear_scale);

                // Scale changes at most 2 per second, so 0.1 to 1.0 takes 0.45 s; only child 0 is
                // scaled and its z stays 1.
                float actual_scale = Mathf.MoveTowards(go_shadow_parachute.transform.GetChild(0).transform.localScale.x, linear_scale, Time.deltaTime * 2.0f);

                go_shadow_parachute.transform.GetChild(0).transform.localScale = new Vector3(actual_scale, actual_scale, 1.0f);
            } else {
                go_shadow_parachute.SetActive(false);
            }
        }
    }

    // Activate parachute.
    public void ActivateParachute(bool _activate) {

        // Without a parachute nothing happens, shadow included.
        if (parachute == null) {
            return;
        }

        if (_activate) {

            ShowShadowParachute(true);

            parachute.SetActive(true);
            parachute.GetComponentInChildren<Animator>().enabled = true;

            parachute.GetComponent<SObjectParticleGroup>().GetParticleAndPlay("open_parachute", true);

            AkSoundEngine.PostEvent("EParachuteOpen", gameObject);
        } else {
            parachute.GetComponentInChildren<Animator>().enabled = false;
            parachute.SetActive(false);

            ShowShadowParachute(false);

            parachute.GetComponent<SObjectParticleGroup>().GetParticleAndPlay("close_parachute", true);

            // Closing requires an SShowUIParachute on this object.
            GetComponent<SShowUIParachute>().StopLogicShow();

            AkSoundEngine.PostEvent("EParachuteClose", gameObject);
        }
    }

    /// <summary>
    /// Activates the parachute with its Cloth off and turns the Cloth on one frame later.
    /// </summary>
    IEnumerator ParachuteRoutine() {

        parachute.GetComponentInChildren<Cloth>().enabled = false;
        parachute.SetActive(true);

        yield return null;

        parachute.GetComponentInChildren<Cloth>().enabled = true;

    }

    public void ActivateStaff() {
        if (staff == null) {
            return;
        }

        if (staff.GetComponent <Animator>() != null) {
            // The Animator is destroyed, not disabled, so it is gone for every later activation.
            Destroy(staff.GetComponent<Animator>());
        }

        // Any previous staff routine is stopped so two never toggle the Cloth at once.
        if (staff_routine != null) {
            StopCoroutine(staff_routine);

            staff_routine = null;

        }

        staff_routine = StaffRoutine();
        StartCoroutine(staff_routine);
    }

    public void DeactivateStaff() {
        staff.SetActive(false);
    }

    IEnumerator StaffRoutine() {

        // The true argument finds the Cloth while the staff is still inactive; the second lookup
        // works without it because the staff is active by then.
        staff.GetComponentInChildren<Cloth>(true).enabled = false;
        staff.SetActive(true);

        yield return null;

        staff.GetComponentInChildren<Cloth>().enabled = true;

    }

    public void ActivateGuitar(bool _activate) {
        if (guitar == null) {
            return;
        }

        guitar.SetActive(_activate);
    }

    public void ActivateWaterCan(bool _activate) {

        if (water_can == null) {
            return;
        }

        water_can.SetActive(_activate);

    }

    public void ShowSwimParticles(bool _b) {
        if (swim_particle_logic == null) {
            // Cached lazily; swim_particles must be assigned for the first call.
            swim_particle_logic = swim_particles.GetComponent<SObjectParticleSingle>();
        }

        if (swim_particle_logic != null) {

            if (_b) {
                // Reparents to the character keeping the current world position.
                swim_particles.transform.SetParent(transform, true);
                swim_particle_logic.PlayParticle(false, false, false, false);
            } else {
                swim_particle_logic.StopParticle(false);
            }
        }
    }

    /// <summary>
    /// Ends early if input returns to 0.05 or more; otherwise sets has_to_stop once elapsed time
    /// passes the check time, about 4 frames at 60 fps for 0.05. check_once is not cleared here.
    /// </summary>
    IEnumerator CheckIfStopMoving(float _check_time) {
        float elapsed_time = 0.0f;

        while (true) {
            elapsed_time += Time.deltaTime;

            if (animator_speed_input >= 0.05f) {
                break;
            }

            if (elapsed_time > _check_time) {
                has_to_stop = true;
                break;
            }

            yield return null;
        }
    }
    #endregion
}
