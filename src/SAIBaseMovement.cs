/*
 * Drives a creature's rigidbody along A* paths and picks random reachable destinations on the
 * island terrain. GoToPosition asks the Seeker for a path, and OnSimplePathComplete stores it and
 * sets the speed. Each FixedUpdate, SimpleMovement steers toward the current waypoint through
 * UsePath, RotateMe and MoveCreature, and runs the stored callback once the creature is past the
 * last waypoint. ChangeSpeedAsState listens to the logic's state changes and sets speed and
 * max_speed for each state. Both CreateWaypoint overloads share one retry counter, and
 * GetValidPositionsAround uses them to sample candidate points; ForceMoveShitters runs a coroutine
 * that moves straight at a target outside the path system.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using UnityEngine.Events;

public class SAIBaseMovement : MonoBehaviour
{
    /// <summary>
    /// Used with Time.deltaTime as the Lerp factor in RotateMe; at 10 and a 0.02 s step, each call
    /// closes about 20% of the remaining turn.
    /// </summary>
    [SerializeField]
    private float rotation_speed = 10f;
    /// <summary>
    /// Speed applied when a path arrives in OnSimplePathComplete; ChangeSpeedAsState overwrites it
    /// on every state change, so the serialized value only lasts until the first change.
    /// </summary>
    [SerializeField]
    private float max_speed = 6f;

    /// <summary>
    /// Horizontal distance at which SimpleMovement moves on to the next path point.
    /// </summary>
    public float nextWaypointDistance = .5f;
    private bool can_climb;
    private bool override_rotation;

    private Seeker movement_seeker;
    public Path path;
    private Vector3 path_target;

    private Rigidbody my_rigidbody;

    /// <summary>
    /// Index into path.vectorPath of the point being steered toward; CheckStartingWaypoint sets it
    /// for each new path and SimpleMovement increments it.
    /// </summary>
    private int currentWaypoint = 0;
    private RaycastHit climb_ray_hit_bottom, climb_ray_hit_mid;
    private LayerMask island_terrain_mask;
    private float speed;
    /// <summary>
    /// Set by GoToPosition and run by SimpleMovement at the end of a path, by OnSimplePathComplete
    /// on failure, and by the forced-movement coroutine near its target.
    /// </summary>
    private UnityAction callback_reached_target;
    private SAIBaseAnimManager anim_manager;
    /// <summary>
    /// Retry count shared by both CreateWaypoint overloads; each rejected sample increments it, and
    /// the recursion stops at ten.
    /// </summary>
    private int counter;
    private SAnimalData animal_data;


    /// <summary>
    /// Samples closer than 5 units to any transform in this list are rejected;
    /// GetValidPositionsAround clears it and this class never adds to it.
    /// </summary>
    public List<Transform> waypoint_temp = new List<Transform>();

    /// <summary>
    /// Handle of the running forced-movement coroutine, kept so that a new call can stop the
    /// previous one.
    /// </summary>
    private IEnumerator force_movement_routine;

    public int CurrentWaypoint { get { return currentWaypoint; } set { currentWaypoint = value; } }
    public float MyActualSpeed { get { return speed; } set { speed = value; } }

    public SAIBaseLogic AILogic { get; set; }

    // Use this for initialization
    void Start()
    {
        // Bit mask for the "IslandTerrain" layer, used by every terrain raycast here; if the layer
        // index is 8, the mask is 1 << 8 = 256.
        island_terrain_mask = 1 << LayerMask.NameToLayer("IslandTerrain");
        
        my_rigidbody = GetComponent<Rigidbody>();
        anim_manager = GetComponentInChildren<SAIBaseAnimManager>();
        // Frozen so that collisions cannot spin the body; turning is done through RotateMe.
        my_rigidbody.freezeRotation = true;
        my_rigidbody.velocity = Vector3.zero;
        CheckTerrainHeight();
        movement_seeker = GetComponent<Seeker>();

        // AILogic may already be assigned by another component; otherwise it is found among the
        // children. It must be set before the listener is added and AnimalData is read, which
        // ChangeSpeedAsState depends on.
        if(AILogic == null)
        {
            AILogic = GetComponentInChildren<SAIBaseLogic>();
        }

        AILogic.OnChangeState.AddListener(ChangeSpeedAsState);

        animal_data = AILogic.AnimalData; 
    }

    /// <summary>
    /// Runs each physics step: it passes the current speed to the animator when one exists, then
    /// advances along the path.
    /// </summary>
    void FixedUpdate()
    {
        CheckTerrainHeight();

        if(anim_manager != null)
        {
            anim_manager.SetSpeed(speed);
        }

        SimpleMovement();
    }

    public void ClearCallBack()
    {
        callback_reached_target = null;
    }

    /// <summary>
    /// Maps the current state to speed, applied now, and max_speed, applied when the next path
    /// arrives. GO_PLAYER_FRUIT, GETTOGETHER and GET_AROUND_SONG set speed to 0 but max_speed to
    /// 1.3, so the creature moves only once a path completes; the other stationary states zero
    /// both, and unlisted states use the patrol speed.
    /// </summary>
    public void ChangeSpeedAsState()
    {
        switch (AILogic.CurrentState.MyState)
        {
            case SAiBaseState.AI_STATE.IDLE:
                speed = 0f;
                max_speed = speed;
                break;
            case SAiBaseState.AI_STATE.PATROL:
                speed = animal_data.speed_patrol;
                max_speed = speed;
                break;
            case SAiBaseState.AI_STATE.POST_FLEE:
                speed = animal_data.speed_patrol;
                max_speed = speed;
                break;
            case SAiBaseState.AI_STATE.FLEE:
                speed = animal_data.speed_flee;
                max_speed = speed;
                break;
            case SAiBaseState.AI_STATE.GO_PLAYER_FRUIT:
                speed = 0f;
                max_speed = 1.3f;
                break;
            case SAiBaseState.AI_STATE.FOLLOW_PLAYER:
                speed = 1.3f;
                max_speed = speed;
                break;
            case SAiBaseState.AI_STATE.GO_TO_PLATFORM:
                speed = animal_data.speed_patrol;
                max_speed = speed;
                break;
            case SAiBaseState.AI_STATE.PET:
                speed = 0f;
                max_speed = speed;
                break;
            case SAiBaseState.AI_STATE.GO_TO_POINT_OF_INTEREST:
                speed = animal_data.speed_patrol;
                max_speed = speed;
                break;
            case SAiBaseState.AI_STATE.EATING:
                speed = 0f;
                max_speed = speed;
                break;
            case SAiBaseState.AI_STATE.GETTOGETHER:
                speed = 0f;
                max_speed = 1.3f;
                break;
            case SAiBaseState.AI_STATE.GET_AROUND_SONG:
                speed = 0f;
                max_speed = 1.3f;
                break;
            case SAiBaseState.AI_STATE.DANCING_SONG:
                speed = 0f;
                max_speed = speed;
                break;
            default:
                speed = animal_data.speed_patrol;
                max_speed = speed;
                break;
        }
    }

    public void MoveCreature(Vector3 _dir)
    {
        // The direction is normalized, so only speed sets the step length: at speed 6 and a 0.02 s
        // step, the creature moves 0.12 units.
        my_rigidbody.MovePosition(transform.position + _dir.normalized * speed * Time.deltaTime);
        return;
    }

    private void CheckTerrainHeight()
    {
    }

    /// <summary>
    /// The callback is stored before the request so that it is in place when the asynchronous
    /// result reaches OnSimplePathComplete.
    /// </summary>
    public void GoToPosition(Vector3 _pos_to_go, UnityAction _callback)
    {
        callback_reached_target = _callback;
        movement_seeker.StartPath(transform.position, _pos_to_go, this.OnSimplePathComplete);
    }

    public void StopMoving()
    {
        // With path set to null, SimpleMovement returns at once; clearing the callback below keeps
        // an old arrival handler from running later.
        speed = 0f;
        path = null;
        // SAIBaseLogic.Start (its IDLE entry) can run this before this Start has found the seeker.
        if (movement_seeker != null)
        {
            movement_seeker.CancelCurrentPathRequest();
        }

        if(anim_manager != null)
        {
            anim_manager.SetSpeed(speed);
        }

        ClearCallBack();
    }

    /// <summary>
    /// Calls the distance-based CreateWaypoint _waypoints_to_create times and keeps the non-zero
    /// results, since a zero result means ten attempts failed. If none succeed, the list holds one
    /// point a unit ahead of the creature, so it is never empty. That overload samples around the
    /// creature itself, so _pos_from_look does not move the samples.
    /// </summary>
    public void GetValidPositionsAround(Vector3 _pos_from_look, float _range, int _waypoints_to_create, out List<Vector3> _list_positions, float _min_range = 2f)
    {
        waypoint_temp.Clear();
        _list_positions = new List<Vector3>();
        for (int i = 0; i < _waypoints_to_create; i++)
        {
            Vector3 v = CreateWaypoint(_range, _pos_from_look, _min_range);
            if(v != Vector3.zero)
            {
                _list_positions.Add(v);
            }
        }

        if(_list_positions.Count == 0)
        {
            _list_positions.Add(this.transform.position + this.transform.forward);
        }
    }

    /// <summary>
    /// Samples a point at a random heading, between _min_dist and _dist from the creature and one
    /// unit up. It keeps the point only if terrain lies within 5 units below it, no waypoint_temp
    /// entry is within 5 units, the island column check passes, and the nearest graph node is
    /// walkable, in the creature's area and within 0.1 of its height. Success returns the node
    /// position rather than the raw sample; each rejection increments counter and recurses.
    /// </summary>
    public Vector3 CreateWaypoint(float _dist, Vector3 _pos_from_look, float _min_dist)
    {
        if(counter == 10)
        {
            counter = 0;
            return Vector3.zero;
        }

        Vector3 my_pos = transform.position;
        // With _min_dist 2 and _dist 8, the sample lies 2 to 8 units from the creature along a
        // heading turned about the creature's up axis.
        Vector3 pos = my_pos + new Vector3(0f, 1f, 0f) + Quaternion.AngleAxis(Random.Range(0f, 359f), this.transform.up) * this.transform.forward * Random.Range(_min_dist, _dist);

        RaycastHit r_hit = new RaycastHit();

        if (Physics.Raycast(pos, -Vector3.up, out r_hit, 5f, (int)island_terrain_mask))
        {
            foreach (var w in waypoint_temp)
            {
                if (Vector3.Distance(pos, w.position) < 5f)
                {
                    counter++;
                    return CreateWaypoint(_dist, _pos_from_look, _min_dist);
                }
            }

            if(CheckWaypointIsOnIsland(pos))
            {
                NNInfo nn_info = AstarPath.active.GetNearest(r_hit.point);
                // The creature's own node is looked up so that a target in a different connected
                // area, which no path could reach, is rejected.
                NNInfo me_nn_info = AstarPath.active.GetNearest(this.transform.position);

                if (me_nn_info.node != null)
                {
                    Vector3 my_real_position = this.transform.position; 

                    // The creature's y is compared with the terrain hit, so on a slope or step a
                    // point more than 0.1 higher or lower is rejected even if it is reachable.
                    if (Mathf.Abs(my_real_position.y - r_hit.point.y) < 0.1f && me_nn_info.node.Area == nn_info.node.Area)
                    {
                        if (nn_info.node.Walkable)
                        {
                            counter = 0;
                            // The counter is reset on success, so later calls get the full
                            // ten attempts.
                            return nn_info.position;
                        }
                        else
                        {
                            counter++;
                            return CreateWaypoint(_dist, _pos_from_look, _min_dist);
                        }
                    }
                    else
                    {
                        counter++;
                        return CreateWaypoint(_dist, _pos_from_look, _min_dist);
                    }
                }
                else
                {
                    counter++;
                    return CreateWaypoint(_dist, _pos_from_look, _min_dist);
                }
            }
            else
            {
                counter++;
                return CreateWaypoint(_dist, _pos_from_look, _min_dist);
            }
        }
        else
        {
            counter++;
            return CreateWaypoint(_dist, _pos_from_look, _min_dist);
        }
    }

    /// <summary>
    /// Cone variant: samples within plus or minus half of _cone_angle around the creature's
    /// forward, offset from _pos_from_look. Once the counter reaches ten it resets and returns
    /// Vector3.zero.
    /// </summary>
    public Vector3 CreateWaypoint(float _cone_angle, float _dist_min, float _dist_max, Vector3 _pos_from_look)
    {
        if (counter == 10)
        {
            counter = 0;
            return Vector3.zero;
        }

        Vector3 pos_looking = _pos_from_look;
        Vector3 pos = pos_looking  + Quaternion.AngleAxis(Random.Range(-_cone_angle / 2f, _cone_angle / 2f), this.transform.up) * this.transform.forward * Random.Range(_dist_min, _dist_max);

        // This overload only needs terrain within 3 units below the point and the island check; it
        // does no graph lookup and returns the raw sample, which need not sit on a walkable node.
        if (Physics.Raycast(pos, -Vector3.up, 3f, (int)island_terrain_mask))
        {
            foreach(var w in waypoint_temp)
            {
                if(Vector3.Distance(pos, w.position) < 5f)
                {
                    counter++;
                    return CreateWaypoint(_cone_angle, _dist_min, _dist_max, _pos_from_look);
                }
            }

            if (CheckWaypointIsOnIsland(pos))
            {
                counter = 0;
                return pos;
            }
            else
            {
                counter++;
                return CreateWaypoint(_cone_angle, _dist_min, _dist_max, _pos_from_look);
            }
        }
        else
        {
            counter++;
            return CreateWaypoint(_cone_angle, _dist_min, _dist_max, _pos_from_look);
        }   
    }

    /// <summary>
    /// Casts down from height 15 at the point's x and z with unlimited length, so it accepts any
    /// column with island terrain below y = 15, whatever the point's own height.
    /// </summary>
    private bool CheckWaypointIsOnIsland(Vector3 _v)
    {
        Vector3 trick_pos = _v;
        trick_pos.y = 15f;
        Ray trick_ray = new Ray(trick_pos, -Vector3.up);
        RaycastHit trick_hit = new RaycastHit();

        if (Physics.Raycast(trick_ray, out trick_hit, Mathf.Infinity, (int)island_terrain_mask))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a look rotation toward _v, strips pitch and roll so that the creature stays upright,
    /// then eases part of the way toward it on each call.
    /// </summary>
    public void RotateMe(Vector3 _v)
    {
        Quaternion from_dir_look = Quaternion.LookRotation(_v - this.transform.position, Vector3.up);
        Vector3 euler_angles = from_dir_look.eulerAngles;
        euler_angles.x = 0;
        euler_angles.z = 0;
        from_dir_look = Quaternion.Euler(euler_angles);

        this.transform.rotation = Quaternion.Lerp(this.transform.rotation, from_dir_look, Time.deltaTime * rotation_speed);
    }

    /// <summary>
    /// Runs the same checks as the distance-based CreateWaypoint for one given point, with no
    /// retries. It returns the walkable node position, or Vector3.zero when any check fails, so
    /// callers must read zero as "no position".
    /// </summary>
    public Vector3 GetNearestPosFromVector(Vector3 _pos_to_look)
    {
        RaycastHit trick_hit = new RaycastHit();

        if (Physics.Raycast(_pos_to_look, -Vector3.up, out trick_hit, 5f, (int)island_terrain_mask))
        {
            if (CheckWaypointIsOnIsland(_pos_to_look))
            {
                NNInfo nn_info = AstarPath.active.GetNearest(trick_hit.point);
                NNInfo me_nn_info = AstarPath.active.GetNearest(this.transform.position);

                if (nn_info.node != null && me_nn_info.node != null)
                {
                    if (Mathf.Abs(transform.position.y - trick_hit.point.y) < 0.1f && me_nn_info.node.Area == nn_info.node.Area)
                    {
                        if (nn_info.node.Walkable)
                        {
                            return nn_info.position;
                        }
                        else
                        {
                            return Vector3.zero;
                        }
                    }
                    else
                    {
                        return Vector3.zero;
                    }
                }
                else
                {
                    return Vector3.zero;
                }
            }
            else
            {
                return Vector3.zero;
            }      
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Past the last waypoint, speed drops to 0 only within 0.4 horizontal units of the final
    /// point. The callback runs on every physics step while the path stays set, until StopMoving,
    /// ClearCallBack or a new path resets the index.
    /// </summary>
    public void SimpleMovement()
    {
        if (path == null)
            return;

        if (currentWaypoint >= path.vectorPath.Count)
        {
            float d_dist;
            // currentWaypoint - 1 is the final point, because this branch requires currentWaypoint
            // >= Count and OnSimplePathComplete only stores non-empty paths.
            d_dist = Vector3.Distance(new Vector3(this.transform.position.x, 0f, this.transform.position.z), new Vector3(path.vectorPath[currentWaypoint - 1].x, 0f, path.vectorPath[currentWaypoint-1].z));

            if (d_dist < 0.4f)
            {
                speed = 0f;
            }

            if (callback_reached_target != null)
            {
                callback_reached_target();
            }
            return;
        }

        // The move happens before the advance check, so the step that reaches a waypoint still
        // moves toward it.
        UsePath();

        float dist;

        // Distances ignore y, so height differences on the terrain cannot hold up waypoint
        // advancement.
        dist = Vector3.Distance(new Vector3(transform.position.x, 0f, this.transform.position.z), new Vector3(path.vectorPath[CurrentWaypoint].x, 0f, path.vectorPath[CurrentWaypoint].z));

        if (dist < nextWaypointDistance && CurrentWaypoint < path.vectorPath.Count)
        {
            CurrentWaypoint++;
            return;
        }

        return;
    }

    void UsePath()
    {
        // y is zeroed after normalizing, so on slopes the step is shorter: a direction of (0.8,
        // 0.6, 0) keeps a horizontal length of only 0.8.
        var dir = (path.vectorPath[currentWaypoint] - transform.position).normalized;
        dir.y = 0;

        if(!override_rotation)
            RotateMe(this.transform.position + dir);

        MoveCreature(dir);
    }

    /// <summary>
    /// On success the creature starts at max_speed; on failure or an empty path it stops and still runs the callback
    /// so the caller can pick a new goal.
    /// </summary>
    public void OnSimplePathComplete(Path p)
    {
        if (!p.error && p.vectorPath.Count > 0)
        {
            path = p;
            CheckStartingWaypoint();
            speed = max_speed;
        }
        else
        {
            speed = 0f;

            if (callback_reached_target != null)
            {
                callback_reached_target();
            }
        }
    }

    /// <summary>
    /// Skips leading path points within 1 unit of the creature, so it does not steer back to a
    /// point it already stands on. Points at 0.3, 0.8 and 2.5 units give index 2; if every point is
    /// within 1 unit, it targets the last one.
    /// </summary>
    private void CheckStartingWaypoint()
    {
        for(int i = 0; i < path.vectorPath.Count; i++)
        {
            if (Vector3.Distance(transform.position, path.vectorPath[i]) > 1f)
            {
                currentWaypoint = i;
                return;
            }
        }

        currentWaypoint =  path.vectorPath.Count - 1;
    }

    /// <summary>
    /// Stops any earlier forced-movement coroutine before starting the new one, so that two never
    /// push the body at once.
    /// </summary>
    public void ForceMoveShitters(Vector3 _pos)
    {
        if(force_movement_routine != null)
        {
            StopCoroutine(force_movement_routine);
        }

        force_movement_routine = ForceAnimalMovement(_pos);
        StartCoroutine(force_movement_routine);
    }

    /// <summary>
    /// Moves straight at the target at speed 1.3, ignoring the path graph. The distance check runs
    /// after each yield, and while within 0.502 units of the rigidbody it runs the callback every
    /// frame as it keeps looping. It ends only when ForceMoveShitters replaces it or Unity halts it
    /// on deactivation or destruction.
    /// </summary>
    IEnumerator ForceAnimalMovement(Vector3 _target)
    {
        Vector3 my_dir = _target - this.transform.position;
        speed = 1.3f;

        while (true)
        {
            my_dir = _target - this.transform.position;
            RotateMe(this.transform.position + my_dir);
            MoveCreature(my_dir);

            yield return null;

            if(Vector3.Distance(_target, my_rigidbody.position) < 0.502f)
            {
                if(callback_reached_target != null)
                {
                    callback_reached_target();
                }
            }
        }
    }
}
