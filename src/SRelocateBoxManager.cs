/*
 * Moves boxes that fell into water back onto land near where this object last stood. LateUpdate
 * samples the ground below this object at a fixed interval and keeps a short history of hit
 * points, each paired with the character manager's current island. RelocateBox queues a box and
 * starts a single coroutine. That coroutine handles one box per fixed step: it asks
 * GetRandomNearbyPos for a free spot around the newest saved point, or it resets the box to its
 * initial position. GetValidPositionAtGivenPoint is a separate search that resolves an overlap at
 * a given point by jumping between nearby clamp points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SRelocateBoxManager : MonoBehaviour
{
    //saved
    List<Vector3> positions_saved = new List<Vector3>();
    /// <summary>
    /// Entry i is the island reported when point i of positions_saved was saved; both lists are
    /// trimmed and appended together, so their indices stay aligned.
    /// </summary>
    List<Transform> island_transform_saved = new List<Transform>();
    [SerializeField]
    int number_positions_saved = 5;
    [SerializeField]
    float time_between_saves = 1f;
    /// <summary>
    /// Seconds since the last ground sample; it is set back to zero when the interval is reached,
    /// so any overshoot is discarded.
    /// </summary>
    float time_passed;
    RaycastHit ray_hit;
    /// <summary>
    /// Layers that count as ground worth saving in CheckIfPositionIsSaveable.
    /// </summary>
    [SerializeField]
    LayerMask my_layer;
    /// <summary>
    /// Awake overwrites this with the WalkableCantPlaceObjects and IslandTerrain layers, so the
    /// Inspector value is replaced at runtime.
    /// </summary>
    [SerializeField]
    LayerMask valid_pos_layer;
    //relocation
    int max_iterations = 20;
    /// <summary>
    /// Counts calls of GetRandomNearbyPos for the current box, recursive ones included;
    /// BoxRelocation sets it to zero for each box.
    /// </summary>
    int current_iterations;
    /// <summary>
    /// Current nesting depth of GetValidPositionAtGivenPoint; it is raised before and lowered after
    /// each nested call, so it is back at zero when the outermost call returns.
    /// </summary>
    int valid_pos_depth;
    //queue 
    Queue<GameObject> box_queue = new Queue<GameObject>();
    /// <summary>
    /// Null while no draining coroutine runs; RelocateBox uses this to decide whether to start one.
    /// </summary>
    IEnumerator box_relocation_routine;
    bool start_tracking_boxes_in_water;
    SCharacterManager char_manager;

    private void Awake()
    {
        Singleton.Instance.RelocateBoxManager = this;
        this.valid_pos_layer = (1 << LayerMask.NameToLayer("WalkableCantPlaceObjects") | 1 << LayerMask.NameToLayer("IslandTerrain"));
    }
    void Start()
    {
        ray_hit = new RaycastHit();
        // Tracking is turned on by the islands-loaded event rather than here, so boxes that reach
        // water earlier are not queued.
        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(StartTrackingBoxes, 10);
        char_manager = Singleton.Instance.CharacterManager;
    }
    void LateUpdate()
    {
        time_passed += Time.deltaTime;
        if (time_passed >= time_between_saves)
        {
            time_passed = 0;
            CheckIfPositionIsSaveable(this.transform.position);
        }
    }
    void CheckIfPositionIsSaveable(Vector3 _v)
    {
        // Casts from 0.1 above the point down 0.6, so ground up to 0.5 below the point is found; a
        // miss saves nothing for this interval.
        if (Physics.Raycast(_v + Vector3.up * 0.1f, Vector3.down, out ray_hit, 0.6f, my_layer))
        {
            SavePosition(ray_hit.point);
            return;
        }
    }
    public void StartTrackingBoxes()
    { 
        start_tracking_boxes_in_water = true;
    }
    public void StopTrackingBoxes()
    {
        start_tracking_boxes_in_water = false;
    }
    void SavePosition(Vector3 _pos)
    {
        if (positions_saved.Count >= number_positions_saved)
        {
            positions_saved.RemoveAt(0);
            island_transform_saved.RemoveAt(0);
        }
        positions_saved.Add(_pos);
        island_transform_saved.Add(char_manager.CurrentIsland);
    }

    public Vector3 GetLastPositionSaved()
    {
        // Requires at least one saved point; on an empty list the index -1 throws
        // ArgumentOutOfRangeException.
        return positions_saved[positions_saved.Count - 1];
    }

    public Transform GetLastIslandPositionSaved()
    {
        if(island_transform_saved.Count > 0)
        {
            return island_transform_saved[island_transform_saved.Count - 1];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Grabs a random positon nearby
    /// </summary>
    /// <returns></returns>
    public SClampedPosition GetRandomNearbyPos()
    {
        // Together with the per-box reset and the recursion on failure, this caps the search for
        // one box at max_iterations attempts; the null result then tells the caller to reset the
        // box.
        if (current_iterations == max_iterations) // return null when we reach max iterations
        {
            return null;
        }
        else
        {
            current_iterations++;
        }
        Vector3 last_pos_saved = GetLastPositionSaved();
        Vector2 p1 = UnityEngine.Random.insideUnitCircle;
        Vector3 dir = new Vector3();
        dir.x = p1.x;
        dir.z = p1.y;
        // The added and subtracted saved position cancel out. For example, saved (10,0,5) with
        // circle sample (0.3,-0.4) gives direction (0.6,0,-0.8) and candidate (10.9,0.2,3.8) after
        // the 0.2 lift.
        Vector3 final_dir = (dir + last_pos_saved) - (last_pos_saved);// converted into vec3
        final_dir.Normalize();
        Vector3 final_pos = last_pos_saved + final_dir * 1.5f;
        final_pos.y += 0.2f;
        //clamped pos
        SClampedPosition clamped_pos_fpos = Singleton.Instance.PullManager.GetClampedPos(final_pos);
        if(clamped_pos_fpos != null)
        {
            final_pos = clamped_pos_fpos.clamped_pos;
        }
        else
        {
            clamped_pos_fpos = new SClampedPosition(final_pos, Quaternion.identity, 10, false);// making a blank one if we cant find one
        }
        if (Singleton.Instance.PullManager == null)
        {
            return null;
        }
        Singleton.Instance.PullManager.CreateClampedPositions();
        //got pos checking if i can place an object
        if (Physics.Raycast(final_pos, Vector3.down, 1f, valid_pos_layer))
        {
            //got valid pos
            if (Physics.CheckBox(final_pos, Vector3.one * 0.48f, clamped_pos_fpos.clamped_rotation,(1 << LayerMask.NameToLayer("WalkableCantPlaceObjects") | 1 << LayerMask.NameToLayer("Default") | 1 << LayerMask.NameToLayer("IslandObjectLarge") | 1 << LayerMask.NameToLayer("IslandObjectMedium") | 1 << LayerMask.NameToLayer("IslandObjectSmall")))) //collisiton with other stuff
            {
                // The 0.48 half extents make a test box just under one unit wide; a hit means the
                // spot is taken, so the clamp list is rebuilt and queried again at the same point.
                Singleton.Instance.PullManager.CreateClampedPositions();
                Debug.Log("WalkableCantPlaceObjects in the way looking around for clamp pos.");
                clamped_pos_fpos = Singleton.Instance.PullManager.GetClampedPos(final_pos);// if its walkable and part of the array were taking the position if not we take a random one
                if (clamped_pos_fpos == null)
                {
                    Debug.Log("Couldnt find a clamp pos looking for another pos.");
                    //its not a walkable can place objects the only walkable can place objects its on the edge of the island
                    //check for nearby postions 
                    return GetRandomNearbyPos();
                }
                // The clamp point found on the second query is returned without repeating the
                // overlap test.
                return clamped_pos_fpos;
            }
            else
            {
                return clamped_pos_fpos;
            }
        }
        Debug.Log("Cant find terrain around, looking for new pos.");
        //couldnt find terrain colider for position, return a new one
        return GetRandomNearbyPos();
    }

    /// <summary>
    /// Checks if box is in a valid position
    /// </summary>
    /// <returns></returns>
    public SClampedPosition GetValidPositionAtGivenPoint(Vector3 _position,Quaternion _rot)
    {
        Vector3 final_pos = _position;
        final_pos.y += 0.2f;
        //clamped pos
        SClampedPosition clamped_pos_fpos = Singleton.Instance.PullManager.GetClampedPos(final_pos);
        if (clamped_pos_fpos != null)
        {
            final_pos = clamped_pos_fpos.clamped_pos;
        }
        else
        {
            clamped_pos_fpos = new SClampedPosition(final_pos, _rot, 10, false);// making a blank one if we cant find one
        }
        // Looks up to 3 units down, farther than GetRandomNearbyPos; with no terrain below, the
        // current clamp is returned as it is.
        if (Physics.Raycast(final_pos, Vector3.down, 3f, valid_pos_layer)) // got terrain to place pos on
        {
            // Only WalkableCantPlaceObjects colliders block here, tested with 0.40 half extents,
            // smaller than the 0.48 used in GetRandomNearbyPos.
            Collider[] col_arr = Physics.OverlapBox(final_pos, Vector3.one * 0.40f, clamped_pos_fpos.clamped_rotation, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects")); //walk or place object
            if (col_arr.Length > 0)
            {
                // At the depth limit the overlapping clamp is accepted instead of searching
                // further.
                if (valid_pos_depth >= max_iterations)
                {
                    return clamped_pos_fpos;
                }
                // One overlapping collider is picked at random. Whether it or a parent carries an
                // SBaseBox decides between that box's clamp points and a random point nearby.
                int rand =  UnityEngine.Random.Range(0, col_arr.Length);
                List<SClampedPosition> points = new List<SClampedPosition>();
                SBaseBox  box_hit = col_arr[rand].GetComponent<SBaseBox>();
                if(box_hit == null)
                {
                    box_hit = col_arr[rand].GetComponentInParent<SBaseBox>();
                }
                //getting the closest point in a box
                if (box_hit == null)
                {
                    valid_pos_depth++;
                    // With no box found, the search retries one unit away from the original point.
                    SClampedPosition around_pos = LookForAPointAroundThisPoint(_position, _rot);
                    valid_pos_depth--;
                    return around_pos;
                }
                else
                {
                    // The hit box's island, or null, limits the border and wall point lookups.
                    Transform island_pos = box_hit.GetComponentInParent<SIslandLogic>() != null ? box_hit.GetComponentInParent<SIslandLogic>().transform : null;
                    //getting box positions clamps
                    box_hit.AddPositionsToClampedList(ref points, box_hit);
                    // getting closested clamped point in island
                    SClampedPosition ground_clamped_point = Singleton.Instance.LookForClosestBorderPoint.GetClosestPoint(final_pos, _rot, island_pos);
                    //getting closests point in wall
                    SClampedPosition wall_clamped_pos = Singleton.Instance.LookForClosestBorderPoint.GetClosestPointOnWall(final_pos, _rot, true, island_pos);

                    if (ground_clamped_point != null)
                    {
                        points.Add(ground_clamped_point);
                    }
                    if (wall_clamped_pos != null)
                    {
                        points.Add(wall_clamped_pos);
                    }
                    // A random pick among the box's clamps, the border point and the wall point
                    // lets repeated searches land in different spots.
                    int rand_i = UnityEngine.Random.Range(0, points.Count);
                    clamped_pos_fpos = points[rand_i];
                    // Checks again at the chosen clamp; this recursion ends when a spot is free, off
                    // terrain or max_iterations deep.
                    valid_pos_depth++;
                    SClampedPosition next_pos = GetValidPositionAtGivenPoint(clamped_pos_fpos.clamped_pos, clamped_pos_fpos.clamped_rotation);
                    valid_pos_depth--;
                    return next_pos;
                }
            }
            else
            {
                return clamped_pos_fpos;
            }
        }
        else
        {
            return clamped_pos_fpos;

        }
    }

    SClampedPosition LookForAPointAroundThisPoint(Vector3 _p, Quaternion _rot)
    {
        Debug.Log("Invalid pos looking for point around.");
        //looking for point around
        Vector2 p1 = UnityEngine.Random.insideUnitCircle;
        Vector3 dir = new Vector3();
        dir.x = p1.x;
        dir.z = p1.y;
        Vector3 final_dir = (dir + _p) - (_p);// converted into vec3
        final_dir.Normalize();
        // GetValidPositionAtGivenPoint adds the 0.2 lift and checks this point.
        Vector3 final_pos = _p + final_dir * 1f;
        return GetValidPositionAtGivenPoint(final_pos, _rot);
    }

    public void RelocateBox(GameObject _box)
    {
        var rb = _box.GetComponent<Rigidbody>();
        SBaseBox base_box_script = _box.GetComponentInChildren<SBaseBox>();
        // This runs before the tracking check, so every box with a Rigidbody is stopped and set
        // upright even when it is not queued.
        if (rb != null)
        {
            rb.velocity = Vector3.zero;
            _box.transform.rotation = Quaternion.identity;
        }
        if(start_tracking_boxes_in_water == false)
        {
            base_box_script.UnderWater = false;
            return;
        }
        // With a zero mask the box is left as it is and stays marked underwater.
        if (valid_pos_layer.value == 0)
        {
            return;
        }
        else
        {
            box_queue.Enqueue(_box);// adding box to queue
            // The wind area releases its held body and stays off while the box waits in the queue.
            // BoxRelocation turns it back on after a successful placement when the box object
            // itself has SWindBox.
            if(base_box_script is SWindBox)
            {
                SWindBox tmp = base_box_script as SWindBox;
                tmp.AreaLogic.ReleaseCurrentRBHoveredObj();
                tmp.AreaLogic.IsWindAreaActive = false;
            }
            //disable any roots it may have
            base_box_script.CheckBoxesRootedToMeAndSetNull();
            // Only one coroutine drains the queue; boxes added while it runs are picked up by its
            // while loop. It runs on the coroutine launcher, which stays active while the player's
            // body is off on the boat.
            if(box_relocation_routine == null)
            {
                box_relocation_routine = BoxRelocation();
                Singleton.Instance.CoroutineLauncher.StartCoroutine(box_relocation_routine);
            }
        }
    }
    IEnumerator BoxRelocation()
    {
        while (box_queue.Count > 0)
        {
            GameObject temp_box = box_queue.Dequeue();
            Debug.Log(temp_box.name + "out of queue.");
            Singleton.Instance.BoxDirectionUI.NewBox(temp_box);
            current_iterations = 0;
            SClampedPosition tmp_clamped_pos = null;
            if (temp_box != null)
            {
                if (temp_box.GetComponentInParent<SIslandLogic>() != null)
                {
                    // Only a box under the same island as the newest saved point searches near it;
                    // any other box keeps null and is reset.
                    if (this.GetLastIslandPositionSaved() != temp_box.GetComponentInParent<SIslandLogic>().transform)
                    {
                        tmp_clamped_pos = null;
                    }
                    else
                    {
                        tmp_clamped_pos = GetRandomNearbyPos();
                    }
                }
                if (tmp_clamped_pos != null)
                {
                    temp_box.transform.position = tmp_clamped_pos.clamped_pos;
                    // Identity counts as no rotation, which keeps the upright rotation that
                    // RelocateBox already applied.
                    if (tmp_clamped_pos.clamped_rotation != Quaternion.identity)
                    {
                        temp_box.transform.rotation = tmp_clamped_pos.clamped_rotation;
                    }
                    temp_box.GetComponentInChildren<SBaseBox>().UnderWater = false;
                    SWindBox tmp = temp_box.GetComponent<SWindBox>();
                    if(tmp != null)
                    {
                        tmp.AreaLogic.IsWindAreaActive = true;
                    }
                }
                else
                {
                    temp_box.GetComponent<SBaseBox>().ResetBoxToInitialPos();
                    temp_box.GetComponentInChildren<SBaseBox>().UnderWater = false;
                    Debug.LogError("MAX RELOCATE BOX ITERATIONS REACHED reseting box to initial position");
                }
            }
            yield return new WaitForFixedUpdate();
        }
        // Clears the handle once the queue is empty, so the next RelocateBox call starts a new
        // coroutine.
        ResetBoxQueue();
    }

    void ResetBoxQueue()
    {
        Debug.Log("Queue reset");
        if(box_relocation_routine != null)
        {
            Singleton.Instance.CoroutineLauncher.StopCoroutine(box_relocation_routine);
        }
        box_relocation_routine = null;
    }
}
