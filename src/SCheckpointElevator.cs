/*
 * Drives a checkpoint elevator platform between a lowered base position and a raised position.
 * Start picks the island or water trigger and platform variant, disables most colliders and spawns
 * a blocker prefab under the platform. Each frame CheckRanges tests the player's position against
 * the chosen trigger and turns it into enter and exit events. Those events request MOVING_UP or
 * MOVING_DOWN only after UnblockElevator has cleared is_blocked. ChangeState posts a sound and
 * calls MoveTo, which restarts the single movement coroutine; that coroutine eases the platform to
 * its target and then records UP or DOWN.
 */
using UnityEngine;
using System.Collections;

public class SCheckpointElevator : MonoBehaviour
{
    SMoleHole mole;
    Animator mole_animator; 
    [SerializeField]
    TYPE_ELEVATOR type_of_elevator;
    [SerializeField]
    GameObject platform;
    /// <summary>
    /// Chosen in Start from type_of_elevator; CheckRanges tests the player's position against its
    /// bounds every frame.
    /// </summary>
    BoxCollider trigger_inside_platform_to_use;
    [SerializeField]
    BoxCollider trigger_inside_platform_island;
    [SerializeField]
    BoxCollider trigger_inside_platform_water;

    [SerializeField]
    GameObject base_platform;
    [SerializeField]
    GameObject go_platform_only;
    [SerializeField]
    GameObject go_platform_with_ladder;

    /// <summary>
    /// Starts as UP, the enum's first value; the delayed move after unblocking changes it to
    /// MOVING_DOWN.
    /// </summary>
    PLATFORM_STATE platform_actual_state;
    Vector3 pos_down;
    Vector3 pos_up;
    /// <summary>
    /// Raised position kept in local space so PosUp follows the elevator's transform; until the
    /// setter runs it is the zero vector, so PosUp is the elevator's own position.
    /// </summary>
    Vector3 pos_up_local;

    [SerializeField]
    float time_to_move  =1.0f;
    [SerializeField]
    float time_before_movedown = 1.0f;

    [SerializeField]
    float delta_move = 0.1f;
    [SerializeField]
    float delay_wait_player = 0.5f;
    /// <summary>
    /// Speed cap passed to SmoothDamp, in units per second.
    /// </summary>
    float speed_max = 6.0f;
    bool is_insde_platform = false;

    [SerializeField]
    ParticleSystem particles_blocked;
    [SerializeField]
    ParticleSystem particles_unblocked;
    [SerializeField]
    ParticleSystem particles_smoke;

    SCheckpoint checkpoint_linked;
    /// <summary>
    /// Static, so every elevator shares one copy that serves as the template for the blocker it
    /// spawns.
    /// </summary>
    static GameObject blocker_checkpoint;
    BoxCollider long_collider;

    /// <summary>
    /// While true, entering or leaving the trigger changes no platform state.
    /// </summary>
    bool is_blocked = true;

#region Getters
    public SMoleHole Mole { get { return mole; } }
    public TYPE_ELEVATOR TypeElevator { get { return type_of_elevator; } }
    public Vector3 PosDown { get { return base_platform.transform.position; } }

    /// <summary>
    /// The setter keeps only the y of the given point and snaps x and z to the elevator's position
    /// before storing it locally. For example, the value (3,5,7) on an elevator at (1,0,2) reads
    /// back as (1,5,2).
    /// </summary>
    public Vector3 PosUp
    {
        get { return transform.TransformPoint(pos_up_local); }
        set
        {
            pos_up = value;
            pos_up.x = transform.position.x;
            pos_up.z = transform.position.z;
            pos_up_local = transform.InverseTransformPoint(pos_up);
        }
    }

    public SCheckpoint CheckpointLinked
    {
        get { return checkpoint_linked; }
        set { checkpoint_linked = value; }
    }

    /// <summary>
    /// Loaded from Resources on first access; if the load returns null, the next access tries
    /// again.
    /// </summary>
    static GameObject BlockerCheckpoint
    {
        get
        {
            if (blocker_checkpoint == null)
            {
                blocker_checkpoint = Resources.Load<GameObject>("Blockers/BlockerCantPlaceCheckpoints");
            }
            return blocker_checkpoint;
        }
    }
#endregion

private void Start()
    {
        particles_blocked.Play();
        particles_unblocked.Stop();
        particles_smoke.Stop();

        if (type_of_elevator == TYPE_ELEVATOR.ISLAND)
        {
            go_platform_with_ladder.SetActive(false);
            trigger_inside_platform_to_use = trigger_inside_platform_island;
        }
        if (type_of_elevator == TYPE_ELEVATOR.WATER)
        {
            go_platform_only.SetActive(false);
            trigger_inside_platform_to_use = trigger_inside_platform_water;
        }

        // Inactive children are included, so a ladder under a platform variant deactivated just
        // above is still found.
        IOWaterLadder ladder = GetComponentInChildren<IOWaterLadder>(true);
        // The checkpoint is searched for under the parent, among the elevator's siblings, and then
        // handed to the ladder.
        CheckpointLinked = transform.parent.GetComponentInChildren<SCheckpoint>();
        if (ladder != null)
        {
            ladder.CheckPoint = CheckpointLinked;
        }
        mole = GetComponentInChildren<SMoleHole>();
        if (mole != null)
        {
            mole_animator = mole.GetComponent<Animator>();
        }
        CreateBlocker();
        // Colliders stay off until the elevator is unblocked, except those on the CantPlaceObjects
        // layer, which SetColliders always enables.
        SetColliders(false);
        MakeColliderLonger();
    }
    void Update()
    {
        CheckRanges();
    }
    void MakeColliderLonger()
    {
        // Stretches the named child collider to a height of 10 and lowers its centre to -4.48, so
        // it extends mostly below the platform.
        long_collider = TGScriptUtils.GetFirstTransformInChildsByName(transform, "checkpoint_platform_collider").GetComponent<BoxCollider>();
        long_collider.size = new Vector3(long_collider.size.x, 10.0f, long_collider.size.z);
        long_collider.center = new Vector3(long_collider.center.x, -4.48f, long_collider.center.z);
    }
    public void SetColliders(bool _value)
    {
        Collider[] cols = GetComponentsInChildren<Collider>(true);

        for (int i = 0; i < cols.Length; i++)
        {
            // Colliders on CantPlaceObjects ignore _value and are always enabled, so
            // placement-blocking volumes stay active while the elevator is locked.
            if (cols[i].gameObject.layer != LayerMask.NameToLayer("CantPlaceObjects"))
            {
                cols[i].enabled = _value;
            }
            else
            {
                cols[i].enabled = true;
            }
        }
    }
    void CreateBlocker()
    {
        GameObject go = Instantiate(BlockerCheckpoint);
        go.transform.SetParent(platform.transform);
        // The prefab's world position and rotation are reused as local offsets under the platform,
        // so the blocker moves with it.
        go.transform.localPosition = BlockerCheckpoint.transform.position;
        go.transform.localRotation = BlockerCheckpoint.transform.rotation;
    }
    void CheckRanges()
    {
        // The is_insde_platform flag turns this continuous test into a single enter event and a
        // single exit event.
        if (trigger_inside_platform_to_use.bounds.Contains(Singleton.Instance.CharacterController.transform.position))
        {
            if (!is_insde_platform)
            {
                is_insde_platform = true;
                PlayerEnterPlatform();
            }
        }
        else if (is_insde_platform)
        {
            is_insde_platform = false;
            PlayerExitPlatform();
        }

    }

    /// <summary>
    /// Teleports without the coroutine or any state change; the MOVING states are ignored.
    /// </summary>
    public void ForcePlaceAtPosition(PLATFORM_STATE _platform_state)
    {
        
        if (_platform_state == PLATFORM_STATE.DOWN)
        {
            platform.transform.position = PosDown;
        }
        else if (_platform_state == PLATFORM_STATE.UP)
        {
            platform.transform.position = PosUp;
        }
    }
    /// <summary>
    /// Puts the platform one unit plus 0.114 above PosUp while keeping its x and z. The mole is
    /// lifted only to PosUp plus one unit, without the 0.114 offset.
    /// </summary>
    public void ForcePlacePlatformAsInitial()
    {
        if (mole == null)
        {
            mole = GetComponentInChildren<SMoleHole>();
        }
        Vector3 _pos_up = PosUp + Vector3.up;
        _pos_up.x = platform.transform.position.x;
        _pos_up.z = platform.transform.position.z;

        platform.transform.position = _pos_up;
        platform.transform.position += Vector3.up * 0.114f;

        Vector3 pos_mole = mole.transform.position;
        pos_mole.y = _pos_up.y;
        mole.transform.position = pos_mole;
    }
    public void ForcePlacePlatformAsBlocked()
    {
        platform.transform.position = PosUp;
    }

    public void DoAnimMoleOut()
    {
        if (mole != null)
        {
            mole.ShowMole(false);
            mole.IsUnblocked = true;
        }
    }
#region Logicc
    void PlayerEnterPlatform()
    {
        // Climb detection is switched off on the platform and restored on exit, whether or not the
        // elevator is blocked.
        Singleton.Instance.CharacterController.LevelDetector.ModifyLevelscanClimb(SLevelDetector.LevelDetectedType.NONE);
        if (is_blocked == false && platform_actual_state != PLATFORM_STATE.UP)
        {
            ChangeState(PLATFORM_STATE.MOVING_UP);
        }
    }
    void PlayerExitPlatform()
    {
        Singleton.Instance.CharacterController.LevelDetector.ModifyLevelscanClimb(SLevelDetector.LevelDetectedType.ALL);
        if(is_blocked == false && platform_actual_state != PLATFORM_STATE.DOWN)
        {
            ChangeState(PLATFORM_STATE.MOVING_DOWN);
        }
    }


    public void PreUnblockPlatformStartAnimation()
    {
        particles_unblocked.Play();
        
    }

    public void UnblockElevator()
    {
        is_blocked = false;
        // Invoke finds the method by name after time_before_movedown seconds, so renaming
        // MoveElevatorDownAfterUnblock stops this call.
        Invoke("MoveElevatorDownAfterUnblock",time_before_movedown);
        ActivateColliders();
    }
    void ActivateColliders()
    {
        SetColliders(true);
    }
    /// <summary>
    /// Starts the lowering coroutine directly rather than through ChangeState, so no down sound
    /// plays and platform_actual_state is not set to MOVING_DOWN.
    /// </summary>
    public void SetElevatorCompletedAfterLoad()
    {
        MoveTo(PLATFORM_STATE.MOVING_DOWN);
        ActivateColliders();
    }

    void MoveElevatorDownAfterUnblock()
    {
        ChangeState(PLATFORM_STATE.MOVING_DOWN);
        particles_blocked.Stop();
        particles_smoke.Play();
    }
    /// <summary>
    /// A helper object is created once and moved to each target, marking the destination in the
    /// scene.
    /// </summary>
    IEnumerator RutineMovePlatform(Vector3 _pos_to_move)
    {
        if (debug == null)
        {
            debug = new GameObject();
            debug.name = "DebugPosDownCheckpoint";
        }
        debug.transform.position = _pos_to_move;

        // Force Delay to Check PlayerEnter
        if (platform_actual_state == PLATFORM_STATE.MOVING_UP)
        {
            // Rising starts delay_wait_player + 0.25 s late (0.75 s with the default values);
            // lowering starts at once.
            yield return new WaitForSeconds(delay_wait_player + 0.25f);
        }

        Vector3 actual_vel = Vector3.zero;
        while (true)
        {
            // Only the vertical gap is tested, with a 0.01 tolerance. SmoothDamp eases the motion
            // over roughly time_to_move seconds, and actual_vel carries the velocity from frame to
            // frame.
            float distance = Mathf.Abs(_pos_to_move.y - platform.transform.position.y);
            if (distance < 0.01f)
            {
                PlatformReachsTarget();
                break;
            }
            platform.transform.position = Vector3.SmoothDamp(platform.transform.position, _pos_to_move, ref actual_vel, time_to_move, speed_max);
            yield return null;
        }
    }

    GameObject debug;

    /// <summary>
    /// Turns a moving state into its resting state; any other state is left as it is.
    /// </summary>
    void PlatformReachsTarget()
    {
        if (platform_actual_state == PLATFORM_STATE.MOVING_DOWN)
        {
            ChangeState(PLATFORM_STATE.DOWN);
        }
        else if (platform_actual_state == PLATFORM_STATE.MOVING_UP)
        {
            ChangeState(PLATFORM_STATE.UP);
        }
    }
    /// <summary>
    /// UP and DOWN only record the state. The moving states also post a Wwise event and start the
    /// motion.
    /// </summary>
    void ChangeState(PLATFORM_STATE _new_state)
    {
        platform_actual_state = _new_state;
        switch (_new_state)
        {
            case PLATFORM_STATE.UP:
                break;
            case PLATFORM_STATE.DOWN:
                break;
            case PLATFORM_STATE.MOVING_UP:
                MoveTo(_new_state);
                AkSoundEngine.PostEvent("EPlatformUp", gameObject);
                break;
            case PLATFORM_STATE.MOVING_DOWN:
                AkSoundEngine.PostEvent("EPlatformDown", gameObject);
                MoveTo(_new_state);
                break;
            default:
                break;
        }
    }
   /// <summary>
   /// Any running motion is stopped first, so a reversal mid-travel starts a fresh coroutine from
   /// the current position with zero velocity.
   /// </summary>
   public void MoveTo(PLATFORM_STATE _move_state)
    {
        if (rutine_move_platform != null)
        {
            StopCoroutine(rutine_move_platform);
        }

        if (_move_state == PLATFORM_STATE.MOVING_DOWN)
        {
            rutine_move_platform = RutineMovePlatform(PosDown);
        }
        else if (_move_state == PLATFORM_STATE.MOVING_UP)
        {
            rutine_move_platform = RutineMovePlatform(PosUp);
        }
        StartCoroutine(rutine_move_platform);
    }
    IEnumerator rutine_move_platform;
#endregion
public enum PLATFORM_STATE
{
    UP,
    DOWN,
    MOVING_UP,
    MOVING_DOWN
    
}

public enum TYPE_ELEVATOR
{
    ISLAND,
    WATER
}

}    // class
