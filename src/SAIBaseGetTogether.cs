/*
 * Drives an animal through a scripted meeting with another animal: waiting while facing it,
 * walking a supplied list of path points, heading toward it, a timed play pause, and walking to
 * house positions. Each phase is started by a public method that sets current_together_state and
 * starts movement with MovementFinished as the completion callback. MovementFinished then raises
 * the UnityEvent for that phase, so outside listeners can start the next one. A start point within
 * 2.5 units is walked by a coroutine that steers straight from point to point, while farther
 * targets go through the pathfinding movement component. StateUpdate restarts a leg when the
 * animal stands still, and an island-change listener shows or hides a waiting emoji.
 */
using Pathfinding;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class SAIBaseGetTogether : SAiBaseState
{
    /// <summary>
    /// Phases of the meeting. EnterState always resets to WAIT, and each other value is set only by
    /// the method that starts that phase.
    /// </summary>
    public enum TOGETHERSTATE
    {
        WAIT,
        CROSSING_PATH,
        JOINING,
        PLAY,
        GO_TO_HOUSE,
		GO_INSIDE_HOUSE,
    }

    /// <summary>
    /// Stall detection for StateUpdate: last_pos is the last position that moved, and time_same_pos
    /// is how long the animal has stayed within 0.01 units of it. close_range_follow is true while
    /// MoveRoutine steers, which turns this check off.
    /// </summary>
    private Vector3 last_pos;
    private float time_same_pos;
    private bool close_range_follow;

    /// <summary>
    /// Ordered points for the crossing. path_index is the point MoveRoutine is heading for.
    /// MovementFinished compares current_path_point with the first entry to tell a finished
    /// approach to the start from a finished crossing.
    /// </summary>
    private List<STogetherPathPoint> path_to_follow;
    private STogetherPathPoint current_path_point;

    private int path_index;

    private TOGETHERSTATE current_together_state;

    /// <summary>
    /// Raised only from MovementFinished, one event per phase. OnFailedToMove fires after repeated
    /// failed approaches to the start point.
    /// </summary>
    public UnityEvent OnPathCrossed = new UnityEvent();
    public UnityEvent OnReachedPlayPoint = new UnityEvent();
    public UnityEvent OnFinishedPlaying = new UnityEvent();
    public UnityEvent OnReachedHousePoint = new UnityEvent();
	public UnityEvent OnReachedInsideHousePoint = new UnityEvent();
	public UnityEvent OnFailedToMove = new UnityEvent();

    public List<STogetherPathPoint> PathToFollow
    {
        get
        {
            return path_to_follow;
        }
        set
        {
            path_to_follow = value;
        }
    }

    public Transform OtherAnimal
    {
        get;
        set;
    }

    public TOGETHERSTATE CurrentTogetherState
    {
        get
        {
            return current_together_state;
        }
    }

    /// <summary>
    /// Picks the waiting emoji in EmojitLogic: "House" when true, "Sad" when false.
    /// </summary>
    public bool MovingAnimal { get; set; }

    void Start()
    {
        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(EmojitLogic);
    }

    void Update()
    {
    }

    public override SAiBaseState.AI_STATE MyState
    {
        get
        {
            return SAiBaseState.AI_STATE.GETTOGETHER;
        }
    }

    private bool emojis_active;
    private int tries;

    /// <summary>
    /// Runs on every island change but acts only while this state is current and waiting. On the
    /// animal's own island it shows the emoji. Elsewhere it hides the emoji only if this method
    /// showed it, which emojis_active records.
    /// </summary>
    public void EmojitLogic()
    {
        if (basic_logic.CurrentState.MyState == SAiBaseState.AI_STATE.GETTOGETHER && current_together_state == TOGETHERSTATE.WAIT)
        {
            if (Singleton.Instance.CharacterManager.CurrentIsland == basic_logic.transform.GetComponentInParent<IslandGenerator>().transform)
            {
                // Returns before emojis_active is set, so an inactive object is never marked as
                // showing an emoji.
                if (!this.gameObject.activeInHierarchy)
                {
                    return;
                }
                emojis_active = true;
                if (!MovingAnimal)
                    basic_logic.GetComponentInParent<SAIBasicAnimal>().ShowEmoji("Sad", true);
                else
                    basic_logic.GetComponentInParent<SAIBasicAnimal>().ShowEmoji("House", true);
            }
            else if (emojis_active)
            {
                emojis_active = false;
                basic_logic.GetComponentInParent<SAIBasicAnimal>().HideEmoji();
            }
        }
    }

    public override void StateUpdate()
    {
        switch (current_together_state)
        {
            case TOGETHERSTATE.WAIT:
                if (OtherAnimal != null)
                {
                    // Rotates toward a point one unit from the animal in the other animal's
                    // direction, so only the heading matters and not the distance.
                    basic_logic.BaseMovement.RotateMe(transform.position + (OtherAnimal.position - transform.position).normalized);
                }
                break;
            case TOGETHERSTATE.CROSSING_PATH:
            {
                // Skipped while MoveRoutine is steering, because that coroutine runs its own stall
                // check. Once the accumulated still time passes 0.5, the approach to the start is
                // reissued from the first point.
                if (Vector3.Distance(last_pos, transform.position) < 0.01f && !close_range_follow)
                {
                    time_same_pos += Time.fixedDeltaTime;
                    if (time_same_pos > 0.5f)
                    {
                        time_same_pos = 0.0f;
                        GoToStartPosition();
                        break;
                    }
                }
                else
                {
                    last_pos = transform.position;
                    time_same_pos = 0.0f;
                }
                break;
            }
            case TOGETHERSTATE.JOINING:
            {
                // Same stall rule as crossing. A restart calls GoToOtherAnimal, which recomputes
                // the halfway point from where both animals are now.
                if (Vector3.Distance(last_pos, transform.position) < 0.01f && !close_range_follow)
                {
                    time_same_pos += Time.fixedDeltaTime;
                    if (time_same_pos > 0.5f)
                    {
                        time_same_pos = 0.0f;
                        GoToOtherAnimal();
                        break;
                    }
                }
                else
                {
                    last_pos = transform.position;
                    time_same_pos = 0.0f;
                }
                break;
            }
            case TOGETHERSTATE.PLAY:
                break;
        }
    }

    /// <summary>
    /// Enters the waiting phase with movement stopped, the stall timer cleared and the sad
    /// animation on. Nothing moves until a caller starts a phase such as GoToStartPosition or
    /// GoToOtherAnimal.
    /// </summary>
    public override void EnterState()
    {
        basic_logic.BaseMovement.GetComponent<Rigidbody>().mass = 1000;
        time_same_pos = 0.0f;
        basic_logic.BaseMovement.StopMoving();
        current_together_state = TOGETHERSTATE.WAIT;
        GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetSadBool(true);
        GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetLookingBool(false);
        GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetHungryBool(false);
        base.EnterState();
    }

    public override void ExitState()
    {
        // Stops a running MoveRoutine so it cannot keep steering the animal or call
        // MovementFinished after the state is left.
        if(move_transform_routine != null)
        {
            StopCoroutine(move_transform_routine);
        }
        move_transform_routine = null;
        base.ExitState();
    }

    /// <summary>
    /// Starts or restarts the crossing from path point 0. Within 2.5 units of that point,
    /// MoveRoutine walks the whole path directly. Otherwise the pathfinder walks to the nearest
    /// graph position, and MovementFinished calls this method again on arrival, which then usually
    /// takes the close branch.
    /// </summary>
    public void GoToStartPosition()
    {
        basic_logic.BaseMovement.MyActualSpeed = 1.3f;
        current_together_state = TOGETHERSTATE.CROSSING_PATH;
        path_index = 0;
        // An empty path cannot be walked, so the animal is sent back to idle.
        if (path_to_follow.Count <= 0)
        {
            Debug.LogError("No Path for animal to walk across.");
            basic_logic.ChangeAiState(AI_STATE.IDLE);
            return;
        }
        current_path_point = path_to_follow[path_index];
        Vector3 new_position = current_path_point.GetPathPos();

        if (Vector3.Distance(new_position, transform.position) < 2.5f)
        {
            close_range_follow = true;
            // Only one MoveRoutine may steer at a time, so any earlier one is stopped before a new
            // one starts.
            if (move_transform_routine != null)
            {
                StopCoroutine(move_transform_routine);
            }
            move_transform_routine = null;
            move_transform_routine = MoveRoutine();
            StartCoroutine(move_transform_routine);
        }
        else
        {
            close_range_follow = false;
            // Snaps the point to the nearest pathfinding graph position and keeps the animal's own
            // height.
            var new_tar = AstarPath.active.GetNearest(new_position).clampedPosition;
            new_tar.y = transform.position.y;
            if (new_tar != Vector3.zero)
            {
                basic_logic.BaseMovement.GoToPosition(new_tar, MovementFinished);
            }
            else
            {
                // If no graph position is usable, the animal walks to a random spot among up to 4
                // valid positions within 3 units.
                List<Vector3> new_walk_positions = new List<Vector3>();
                basic_logic.BaseMovement.GetValidPositionsAround(transform.position, 3.0f, 4, out new_walk_positions, 2.0f);
                if (new_walk_positions.Count > 0)
                {
                    basic_logic.BaseMovement.GoToPosition(new_walk_positions[Random.Range(0, new_walk_positions.Count)], MovementFinished);
                }
                else if (basic_logic.CurrentState.MyState == SAiBaseState.AI_STATE.GO_PLAYER_FRUIT)
                {
                    basic_logic.ChangeAiState(AI_STATE.IDLE);
                }
            }
        }
    }

    public void GoToOtherAnimal()
    {
        if (OtherAnimal != null)
        {
            basic_logic.BaseMovement.MyActualSpeed = 1.3f;
            current_together_state = TOGETHERSTATE.JOINING;
            close_range_follow = false;

            // Heads for the halfway point between the animals. For example, an animal at (0,0,0)
            // with the other at (4,0,2) targets (2,0,1).
            Vector3 new_position = transform.position + (OtherAnimal.position - transform.position).normalized * ((OtherAnimal.position - transform.position).magnitude / 2.0f);

            basic_logic.BaseMovement.GoToPosition(new_position, MovementFinished);
            GetComponentInChildren<SAIBasicAnimal>().HideEmoji();
        }
    }

    /// <summary>
    /// Stops movement and shows the play emoji and animation. After 2 seconds the Invoke calls
    /// MovementFinished, which raises OnFinishedPlaying if the state is still PLAY.
    /// </summary>
    public void PlayWithOtherAnimal()
    {
        basic_logic.BaseMovement.ClearCallBack();
        current_together_state = TOGETHERSTATE.PLAY;
        basic_logic.BaseMovement.MyActualSpeed = 0.0f;
        GetComponentInChildren<SAIBasicAnimal>().ShowEmoji("Love", false);
        GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetSadBool(false);
        GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetLookingBool(false);
        GetComponentInChildren<SAIBasicAnimal>().AnimManager.SetHungryBool(true);
        Invoke("MovementFinished", 2.0f);
    }

    public void GoToHouse(Vector3 _house_pos)
    {
        // When OtherAnimal is null, only the callback is cleared; the phase and movement stay
        // unchanged.
        basic_logic.BaseMovement.ClearCallBack();
        if (OtherAnimal != null)
        {
            basic_logic.BaseMovement.MyActualSpeed = 1.3f;
            current_together_state = TOGETHERSTATE.GO_TO_HOUSE;

            basic_logic.BaseMovement.GoToPosition(_house_pos, MovementFinished);
            GetComponentInChildren<SAIBasicAnimal>().HideEmoji();
        }
    }

	public void GoToInsideHouse(Vector3 _inside_house_pos)
	{
		basic_logic.BaseMovement.ClearCallBack();
		if (OtherAnimal != null)
		{
			basic_logic.BaseMovement.MyActualSpeed = 1.3f;
			current_together_state = TOGETHERSTATE.GO_INSIDE_HOUSE;

			basic_logic.BaseMovement.GoToPosition(_inside_house_pos, MovementFinished);
			GetComponentInChildren<SAIBasicAnimal>().HideEmoji();
		}
	}

    /// <summary>
    /// Completion callback for every phase. It maps the current phase to its event, and WAIT does
    /// nothing.
    /// </summary>
    public void MovementFinished()
    {
        switch (current_together_state)
        {
            case TOGETHERSTATE.WAIT:
                break;
            case TOGETHERSTATE.CROSSING_PATH:
                // Still on the first point means only the approach to the start finished, so it
                // retries. tries goes 1, 2, 3, 4 over four retries; the fifth arrival finds tries
                // above 3, resets it and raises OnFailedToMove. A one-point path also ends here,
                // because its last point is its first.
                if (current_path_point == path_to_follow[0])
                {
		            if(tries > 3)
		            {
						tries = 0;
						OnFailedToMove.Invoke();
						break;
		            }
		            else
		            {
						tries++;
		            }
					GoToStartPosition();
                }
                else
                {
                    OnPathCrossed.Invoke();
                }
                break;

            case TOGETHERSTATE.JOINING:
                OnReachedPlayPoint.Invoke();
                break;

            case TOGETHERSTATE.PLAY:
                OnFinishedPlaying.Invoke();
                break;

            case TOGETHERSTATE.GO_TO_HOUSE:
                OnReachedHousePoint.Invoke();
                break;

			case TOGETHERSTATE.GO_INSIDE_HOUSE:
				OnReachedInsideHousePoint.Invoke();
				break;
        }
    }

    IEnumerator move_transform_routine;

    /// <summary>
    /// Steers straight along the path without the pathfinder. Each frame it re-reads the target
    /// point, turns, moves and probes for obstacles ahead.
    /// </summary>
    IEnumerator MoveRoutine()
    {
        Vector3 current_pos = transform.position; float fail_time = 0.0f;
        basic_logic.BaseMovement.StopMoving();
        basic_logic.BaseMovement.MyActualSpeed = 1.3f;
        Vector3 pos_point = PathToFollow[path_index].GetPathPos();
        float distance_to_point = Vector3.Distance(transform.position, pos_point);
        Vector3 dir = pos_point - transform.position; dir.Normalize();
        while (true)
        {
            fail_time += Time.deltaTime;
            pos_point = PathToFollow[path_index].GetPathPos();
            current_path_point = PathToFollow[path_index];
            dir = pos_point - transform.position;
            distance_to_point = Vector3.Distance(transform.position, pos_point);
            basic_logic.BaseMovement.RotateMe(transform.position + dir.normalized);
            basic_logic.BaseMovement.MoveCreature(dir.normalized);
            IgnoreFrontCollision();
            // Every 0.3 seconds it compares position with the previous check. Movement of 0.01 or
            // less ends the coroutine and clears close_range_follow, so StateUpdate's stall check
            // can restart the crossing.
            if (fail_time > 0.3f)
            {
                if (Vector3.Distance(current_pos, transform.position) <= 0.01f)
                {
                    IgnoreFrontCollision();
                    close_range_follow = false;
                    break;
                }
                fail_time = 0.0f;
                current_pos = transform.position;
            }
            yield return null;
            // Uses the distance measured before this frame's move. Within 0.5 units it advances to
            // the next point, or on the last point reports completion through MovementFinished.
            if (distance_to_point < 0.5f)
            {
                if (path_index + 1 < PathToFollow.Count)
                {
                    path_index++;
                }
                else
                {
                    MovementFinished();
                    break;
                }
            }
            else
            {
                basic_logic.BaseMovement.MyActualSpeed = 1.3f;
            }
        }
    }

    RaycastHit ray_cast_front_collision_test = new RaycastHit();

    /// <summary>
    /// Casts 0.3 units forward from just above the feet against the WalkableCantPlaceObjects layer.
    /// A hit starts a routine that lets the animal pass through that collider.
    /// </summary>
    void IgnoreFrontCollision()
    {
        Debug.DrawRay(transform.position + Vector3.up * 0.1f, transform.forward);
        if (Physics.Raycast(transform.position + Vector3.up * 0.1f, transform.forward, out ray_cast_front_collision_test, 0.3f, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects")))
        {
            Debug.Log("Hitting " + ray_cast_front_collision_test.collider.name);
            StartCoroutine(IgnoreCollisionRoutine(basic_logic.BaseMovement.GetComponent<Collider>(), ray_cast_front_collision_test.collider));
        }
    }

    /// <summary>
    /// Expects the movement component's collider to be a CapsuleCollider. Collision with the hit
    /// collider stays disabled until the animal's capsule no longer overlaps anything on that
    /// layer, then it is restored.
    /// </summary>
    IEnumerator IgnoreCollisionRoutine(Collider _animal_col, Collider _other_col)
    {
        Collider animal_col = _animal_col;
        Collider other_col = _other_col;
        CapsuleCollider animal_cast_col = animal_col as CapsuleCollider;
        Physics.IgnoreCollision(animal_col, other_col, true);
        Debug.Log("Ignoring Collision between " + animal_cast_col.transform.name + " and " + other_col.transform.name);

        bool overlapping = true;
        while (overlapping)
        {
            overlapping = Physics.CheckCapsule(animal_cast_col.transform.position, animal_cast_col.transform.position + Vector3.up * animal_cast_col.height, animal_cast_col.radius, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects"));
            Debug.Log("Overlapping " + overlapping);
            yield return null;
        }
        Physics.IgnoreCollision(animal_cast_col, other_col, false);
        Debug.Log("Collision between " + animal_cast_col.transform.name + " and " + other_col.transform.name + " restored");
    }
}
