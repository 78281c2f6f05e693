/*
 * Drives a box that, once it rests upright and still, extends a bridge tile forward up to the
 * first obstacle, and folds the tile back when the box moves, falls, is pulled or is pushed by
 * wind. Update reads the box's scale, rigidbody velocity and kinematic flag to choose between
 * OpenBridge and CloseBridge, and while the bridge is open it re-measures the free length through
 * BridgeUpdate. Opening runs a coroutine that scales the tile along local z. When it ends, the
 * clamped placement points and the end point are moved along the tile, the tile collider turns
 * solid and the A* graph is refreshed. The open flag and the together-box flag live in BridgeData,
 * which is what gets saved and restored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Saved state added to the base box data: the open flag, which CustomLogicAfterLoadAndBoxPlaced
/// uses to reopen the bridge, and the together-box flag carried through pull, equip and placement.
/// </summary>
[System.Serializable]
public class BridgeData : SBaseBoxData
{
    public bool bridge_is_open;
    public bool is_together_box;
}



public class SBridgeBoxLogic : SBaseBox , ICustomPlacement
{
    /// <summary>
    /// Child object stretched along local z to form the bridge. Awake needs it assigned, since it
    /// reads its collider and adds a kinematic Rigidbody to it.
    /// </summary>
    [SerializeField]
    private GameObject bridge_tile = null;

    [SerializeField]
    private List<Collider> colliders_when_open = new List<Collider>();

    /// <summary>
    /// CloseBridge disables every collider in both lists.
    /// </summary>
    [SerializeField]
    private List<Collider> colliders_when_closed = new List<Collider>();


    /// <summary>
    /// Seconds per unit of length change. AnimShowBridgeRutine multiplies it by the z difference,
    /// so growing from 0.01 to 3.01 with the default of 1 takes about 3 seconds.
    /// </summary>
    [SerializeField]
    private float seconds_to_animate = 1f;

    /// <summary>
    /// Created in Awake as a child of this box at its center; UpdateCustomClampPositions later
    /// moves it to just short of the tile's far end.
    /// </summary>
    private GameObject end_of_bridge_tile_point;

    /// <summary>
    /// Collider of the tile. It stays disabled and a trigger while the bridge is closed or growing,
    /// and becomes solid only in BridgeShowAnimFinished.
    /// </summary>
    private Collider bridge_collider = null;

    /// <summary>
    /// Layers that stop the length ray; Start adds the Character layer to whatever is set in the
    /// Inspector.
    /// </summary>
    [SerializeField]
    private LayerMask collision_layers;

    private Ray my_ray;

    private RaycastHit ray_hit;

    /// <summary>
    /// LoadElement and SetDataAsOtherBox can swap this object, so state is always read through the
    /// field rather than kept elsewhere.
    /// </summary>
    private BridgeData bridge_data = new BridgeData();

    /// <summary>
    /// Event called when bridge is shown at 100% (after anim)
    /// </summary>
    public UnityEvent OnOpenBridgeFinished = new UnityEvent();

    /// <summary>
    /// Handle of the running grow coroutine. It is stopped before each restart and on close, so
    /// only one coroutine scales the tile at a time.
    /// </summary>
    private IEnumerator rutine_show;

    /// <summary>
    /// Latest scale measured by BridgeUpdate.
    /// </summary>
    private Vector3 target_local_bridge_scale = new Vector3(1, 1, 0.2f);
    /// <summary>
    /// Scale the current or last grow animation aimed at, or the folded 0.01 scale after
    /// CloseBridge; BridgeUpdate compares the fresh measurement against it.
    /// </summary>
    private Vector3 current_target_local_bridge_scale = new Vector3(1, 1, 0.2f);


    [SerializeField]
    private Animator bridge_box_door_animator;

    [SerializeField]
    private bool open_always = false;

    /// <summary>
    /// Inspector value copied into bridge_data when the box is pulled, equipped or saved, and
    /// copied back from it in CustomPlacement.
    /// </summary>
    [SerializeField]
    private bool IsGetTogetherBox = false;

    /// <summary>
    /// End point of bridge, which will be limited by 1 and not will be updated.
    /// </summary>
    public GameObject EndBridgePoint
    {
        get
        {
            return end_of_bridge_tile_point;
        }
        set
        {
            end_of_bridge_tile_point = value;
        }
    }

    public GameObject BridgeTile
    {
        get
        {
            return bridge_tile;
        }
    }

    public bool IsOpen
    {
        get
        {
            return bridge_data.bridge_is_open;
        }
    }

    private bool IsTogetherBox
    {
        get
        {
            return bridge_data.is_together_box;
        }
        set
        {
            bridge_data.is_together_box = value;
        }
    }

    public override SBaseSaveData DataToSave
    {
        get
        {
            return bridge_data;
        }
    }

    public override string SwitchBoxTypeSound
    {
        get
        {
            return "Bridge";
        }
    }

    #region MonoBehaviours
    /// <summary>
    /// Folds the bridge before anything else runs. bridge_collider must be read first because
    /// CloseBridge writes to it. The tile gets a kinematic Rigidbody so physics never moves it.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        bridge_collider = bridge_tile.GetComponent<Collider>();
        bridge_tile.AddComponent<Rigidbody>();
        bridge_tile.GetComponent<Rigidbody>().isKinematic = true;
        CloseBridge();

        end_of_bridge_tile_point = new GameObject("BridgeEndPoint");
        end_of_bridge_tile_point.transform.SetParent(transform);
        end_of_bridge_tile_point.transform.position = Center;
    }



    /// <summary>
    /// Makes the tile ignore collisions with this box's collider and with every collider under the
    /// island's parent_chunks, so the stretched tile can lie across the ground it covers. Being
    /// rooted onto another box triggers OpenBridge.
    /// </summary>
    public override void Start()
    {
        base.Start();
        // NameToLayer gives the layer index, and 1 << index is that layer's bit; the OR keeps the
        // layers already set in the Inspector.
        collision_layers |= (1 << LayerMask.NameToLayer("Character"));
        OnBoxRootedToOtherBox.AddListener(OpenBridge);
        Physics.IgnoreCollision(bridge_collider, GetComponent<Collider>(), true);
        foreach (Collider col in MyIslandLogicParent.GetComponent<IslandGenerator>().parent_chunks.GetComponentsInChildren<Collider>())
        {
            Physics.IgnoreCollision(bridge_collider, col, true);
        }
    }



    /// <summary>
    /// Only boxes in NORMAL state are handled. An x scale of 0.01 or less folds an open bridge, and
    /// full scale allows opening or re-measuring. Scales in between do neither.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (actual_state == BOX_STATE.NORMAL && transform.localScale.x <= (Vector3.one * 0.01f).x)
        {
            if (IsOpen)
            {
                CloseBridge();
            }
        }
        else if (actual_state == BOX_STATE.NORMAL && transform.localScale == Vector3.one)
        {
            // Opening needs the box kinematic, motionless and closed; any velocity at all folds an
            // open bridge on the same pass.
            if (my_rigidbody.velocity.sqrMagnitude == 0 && my_rigidbody.isKinematic && !IsOpen)
            {
                OpenBridge();
            }

            if (my_rigidbody.velocity.sqrMagnitude > 0 && IsOpen)
            {
                CloseBridge();
            }

            // The dot product drops below 0.95 once forward is more than about 18 degrees away
            // from straight down, so the length is re-measured unless the box faces the ground.
            if (IsOpen && Vector3.Dot(transform.forward, Vector3.down) < 0.95f)
            {
                BridgeUpdate();
            }
        }
    }
    #endregion

    /// <summary>
    /// Not called every update.
    /// </summary>
    public void BridgeUpdate()
    {
        // Compares against the last animation target rather than the tile's current scale, so a
        // grow already under way is not restarted while the free length holds.
        CalculateBridgeLength(out target_local_bridge_scale);

        // Every length is a whole number plus 0.01 and x and y are always 1, so this difference is
        // either 0 or at least 1. A change of one unit or more therefore restarts the animation
        // from the tile's current scale.
        float delta = Mathf.Abs((current_target_local_bridge_scale - target_local_bridge_scale).magnitude);

        //Less than is to aboid small vibration
        if (delta >= 0.05f)
        {
            ForceOpenBridgeFromUpdate();
        }
    }

    /// <summary>
    /// Tile scale for the free length ahead. A ray from the front face, a quarter unit up, stops at
    /// the first solid collider in collision_layers that is not this box or its tile (the character
    /// included). The bridge takes the whole units that fit, one per clamped position at most, plus
    /// the 0.01 of the folded tile; with nothing ahead it takes them all.
    /// </summary>
    private void CalculateBridgeLength(out Vector3 _local_scale)
    {
        // The number of clamped positions caps both the bridge length in units and the ray
        // distance.
        int max_units = list_transform_clampled_positions.Count;
        float free_length = max_units;

        my_ray = new Ray(transform.position + transform.forward * 0.5f + transform.up * 0.25f, transform.forward);
        RaycastHit[] hits = Physics.RaycastAll(my_ray, max_units, collision_layers, QueryTriggerInteraction.Ignore);
        // RaycastAll gives no order, so the loop keeps the nearest hit. Hits on this box or any of
        // its children, the tile included, are skipped.
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].transform.IsChildOf(transform))
                continue;

            if (hits[i].distance < free_length)
            {
                ray_hit = hits[i];
                free_length = ray_hit.distance;
            }
        }

        // Example: with 4 positions and the nearest hit at 2.7, z becomes Floor(2.7) + 0.01 =
        // 2.01. With no hit it is 4.01, and a hit at 0.4 gives 0.01, the same as folded.
        _local_scale = new Vector3(1f, 1f, Mathf.Floor(free_length) + 0.01f);
    }

    /// <summary>
    /// Sets the open flag as soon as growth starts, so IsOpen is true while the tile is still
    /// animating and its collider is still off.
    /// </summary>
    private void CommonOpenBridgeLogic()
    {
        bridge_tile.SetActive(true);
        bridge_collider.enabled = false;
        bridge_collider.isTrigger = true;

        if (bridge_box_door_animator != null)
        {
            bridge_box_door_animator.SetBool("open", true);
            bridge_box_door_animator.SetBool("close", false);
        }
        else
        {
            Debug.LogError("No bridge box door animator added. Check SbridgeBoxLogic script for the variable <bridge_box_door_animator>");
        }

        bridge_data.bridge_is_open = true;
    }

    /// <summary>
    /// Create bridge, opening coroutine. (NOT called every update)
    /// </summary>
    private void OpenBridge()
    {
        // Skips a bridge that is already open, a box tilted more than about 18 degrees from
        // upright, or a box moving faster than 0.01.
        if (bridge_data.bridge_is_open || Vector3.Dot(transform.up, Vector3.up) < 0.95f || my_rigidbody.velocity.magnitude > 0.01f)
            return;

        if (bridge_tile != null)
        {
            CommonOpenBridgeLogic();
            if (rutine_show != null) StopCoroutine(rutine_show);
            rutine_show = AnimShowBridgeRutine();
            StartCoroutine(rutine_show);
        }
    }

    /// <summary>
    /// OpenBridge without its guards. BridgeUpdate uses it to restart growth on a bridge that is
    /// already open.
    /// </summary>
    private void ForceOpenBridgeFromUpdate()
    {
        if (bridge_tile != null)
        {
            CommonOpenBridgeLogic();
            if (rutine_show != null) StopCoroutine(rutine_show);
            rutine_show = AnimShowBridgeRutine();
            StartCoroutine(rutine_show);
        }
    }

    /// <summary>
    /// Instant variant used after loading: it sets the measured scale at once, places the clamp
    /// points and turns the collider solid. OnOpenBridgeFinished is not raised. The rigidbody is
    /// left kinematic, which Update's open check requires.
    /// </summary>
    public void ForceOpenBridge()
    {
        if (bridge_tile != null)
        {
            CommonOpenBridgeLogic();

            Vector3 target_local_bridge_scale_aux;
            CalculateBridgeLength(out target_local_bridge_scale_aux);
            bridge_tile.transform.localScale = target_local_bridge_scale_aux;
            UpdateCustomClampPositions();
            UpdateCachedClampedPositions();
            BridgeShowAnimFinished();
            MyRigidbody.isKinematic = true;
        }
    }

    /// <summary>
    /// Starts from the tile's present scale. If the target is equal or shorter, the tile snaps to
    /// it, so a zero length difference never reaches the division in the loop.
    /// </summary>
    private IEnumerator AnimShowBridgeRutine()
    {
        Vector3 initial_local_scale = bridge_tile.transform.localScale;
        Vector3 final_local_scale;
        CalculateBridgeLength(out final_local_scale);

        float delta = seconds_to_animate * Mathf.Abs(initial_local_scale.z - final_local_scale.z);
        float actual_value = 0;

        // Recorded before any waiting, so BridgeUpdate compares new measurements against where
        // this run is heading.
        current_target_local_bridge_scale = final_local_scale;

        if (initial_local_scale.z >= final_local_scale.z)
        {
            bridge_tile.transform.localScale = final_local_scale;
            yield return new WaitForSeconds(0.3f);
            UpdateCustomClampPositions();
            UpdateCachedClampedPositions();
            BridgeShowAnimFinished();
            OnOpenBridgeFinished.Invoke();
        }
        else
        {
            while (true)
            {
                // Example: from 0.01 to 3.01 with 1 second per unit, delta is 3 and actual_value
                // gains deltaTime/3 each frame, reaching 1 after about 3 seconds.
                bridge_tile.transform.localScale = Vector3.Lerp(initial_local_scale, final_local_scale, actual_value);
                actual_value += Time.deltaTime / delta;

                if (actual_value >= 1)
                {
                    bridge_tile.transform.localScale = final_local_scale;
                    UpdateCustomClampPositions();
                    UpdateCachedClampedPositions();
                    BridgeShowAnimFinished();
                    OnOpenBridgeFinished.Invoke();
                    break;
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Called when starfall goes at playing state. Usefull to play fx or so.
    /// </summary>
    public override void DestroyBaseBox()
    {
        // Turns off the tile collider and refreshes the A* graph over a 6.5 by 3 by 6.5 region at
        // the box position.
        base.DestroyBaseBox();
        bridge_tile.GetComponentInChildren<Collider>().enabled = false;
        Singleton.Instance.AstarPathManager.UpdateGraph(transform.position, new Vector3(6.5f, 3f, 6.5f));
    }

    /// <summary>
    /// Set up cached clamped positions of the bridge, and spawn point to the end
    /// </summary>
    private void UpdateCustomClampPositions()
    {
        // This local is a BoxCollider looked up on the tile, separate from the field of the same
        // name. The far end is the collider center in world space plus half its scaled z length
        // along the tile's forward.
        BoxCollider bridge_collider = bridge_tile.GetComponent<BoxCollider>();
        Vector3 pivot_bridge_position = bridge_tile.transform.position + bridge_tile.transform.TransformVector(bridge_collider.center);
        Vector3 vector_to_end = bridge_tile.transform.forward.normalized * (bridge_collider.size.z * bridge_tile.transform.localScale.z * 0.5f);
        Vector3 final_scaled_point_pos = pivot_bridge_position + vector_to_end;

        Vector3 my_locked_position = transform.position + transform.forward * 0.5f;
        float distance_xz_to_final_scaled_point = TGScriptUtils.DistanceIgnoringYValue(final_scaled_point_pos, my_locked_position);

        // Number of whole units between the box's front face and the far end, measured in the
        // horizontal plane.
        int distance_to_points_number = Mathf.FloorToInt(distance_xz_to_final_scaled_point);

        // Example: an end 3.01 units ahead gives 3 slots, placed 0.51, 1.51 and 2.51 back from the
        // end, which is 2.5, 1.5 and 0.5 units from the face and 0.25 up along the tile axis
        // nearest world up. With 0 slots, no position moves.
        for (int i = 0; i < list_transform_clampled_positions.Count; i++)
        {
            // Check if max clamp points are setted
            if (distance_to_points_number > 0)
            {
                if (i > distance_to_points_number - 1)
                {
                    // Slots past the length stack on the last placed one. Here i is at least the
                    // slot count, which is 1 or more, so i - 1 is never negative.
                    list_transform_clampled_positions[i].position = list_transform_clampled_positions[i - 1].position;
                }
                else
                {
                    Vector3 resulted_pos = list_transform_clampled_positions[i].position;

                    resulted_pos = final_scaled_point_pos - transform.forward * (0.51f + (1.0f * i)) + TGScriptUtils.GetClosestTransformVector(bridge_tile.transform, Vector3.up) * 0.25f;

                    list_transform_clampled_positions[i].position = resulted_pos;
                }
            }
        }

        //Custom position of spawn point (Its not in custom position list cuz clarity)
        end_of_bridge_tile_point.transform.position = final_scaled_point_pos - transform.forward * 0.2f + TGScriptUtils.GetClosestTransformVector(bridge_tile.transform, Vector3.up) * 0.25f;
    }

    /// <summary>
    /// What happens when bridge is totaly placed on the floor.
    /// </summary>
    private void BridgeShowAnimFinished()
    {
        // A tile folded to 0.01 keeps its collider off and a trigger; only a scale above 0.075
        // becomes solid.
        if (bridge_collider.transform.localScale.z > 0.075f)
        {
            bridge_collider.enabled = true;
            bridge_collider.isTrigger = false;
        }

        Singleton.Instance.AstarPathManager.UpdateGraph(transform.position, new Vector3(6.5f, 3f, 6.5f));
    }

    /// <summary>
    /// close bridge
    /// </summary>
    private void CloseBridge()
    {
        // The grow coroutine must stop first, or it would rescale the tile after it is folded.
        if (rutine_show != null)
            StopCoroutine(rutine_show);

        //To call before remove cache clalmp positions. It calls to wind box anims
        CheckIfStickyBoxesOnTopForCustomPositions();

        if (list_cached_clampled_positions != null)
        {
            for (int i = 0; i < list_cached_clampled_positions.Length; i++)
            {
                CheckIfWindBoxOnTop(list_cached_clampled_positions[i]);
            }
        }

        bridge_collider.enabled = false;
        bridge_collider.isTrigger = true;
        // Folding resets the animation target too, so the next BridgeUpdate sees the full length
        // as a change.
        bridge_tile.transform.localScale = new Vector3(1f, 1f, 0.01f);
        current_target_local_bridge_scale = bridge_tile.transform.localScale;

        if (bridge_box_door_animator != null)
        {
            bridge_box_door_animator.SetBool("close", true);
            bridge_box_door_animator.SetBool("open", false);
        }
        else
        {
            Debug.LogError("No bridge box door animator added. Check SbridgeBoxLogic script for the variable <bridge_box_door_animator>");
        }
        for (int i = 0; i < colliders_when_open.Count; i++)
            colliders_when_open[i].enabled = false;
        for (int i = 0; i < colliders_when_closed.Count; i++)
            colliders_when_closed[i].enabled = false;
        // Every clamp slot collapses to the box center and the cache is rebuilt from that.
        for (int i = 0; i < list_transform_clampled_positions.Count; i++)
        {
            list_transform_clampled_positions[i].position = Center;
        }
        UpdateCachedClampedPositions();
        my_rigidbody.velocity = Vector3.zero;
        bridge_data.bridge_is_open = false;


        // Unlike the other graph refreshes in this class, this one checks the path manager for
        // null and covers a 6 by 3 by 6 region.
        if (Singleton.Instance.AstarPathManager != null)
        {
            Singleton.Instance.AstarPathManager.UpdateGraph(transform.position, new Vector3(6f, 3f, 6f));
        }
    }

    public override void DoSomethingOnRest()
    {
        base.DoSomethingOnRest();
    }

    public override void DoLogicAfterLoad()
    {
        base.DoLogicAfterLoad();

    }

    /// <summary>
    /// Box is pulled, call to close bridge quickly and bridge rigidbody change to dynamic mode.
    /// </summary>
    public override void PullObject()
    {
        // Copies the Inspector together flag into bridge_data so CustomPlacement can restore it.
        base.PullObject();
        CloseBridge();
        my_rigidbody.constraints = RigidbodyConstraints.None;
        bridge_data.is_together_box = IsGetTogetherBox;
    }

    /// <summary>
    /// Stuck boxes are told at once, but the actual fall waits one frame in WaitFrameToClose.
    /// </summary>
    public override void DoFall()
    {
        NotifyBoxTakenToStuckBoxes();
        if (wait_frame_to_close_routine != null)
        {
            StopCoroutine(wait_frame_to_close_routine);
        }

        StartCoroutine(WaitFrameToClose());
    }

    IEnumerator wait_frame_to_close_routine;

    /// <summary>
    /// Close bridge on fall
    /// </summary>
    private IEnumerator WaitFrameToClose()
    {
        yield return null;

        if (RootedBox == null)
        {
            my_rigidbody.constraints = RigidbodyConstraints.None;
            base.DoFall();
            CloseBridge();
        }
    }

    public override void LeaveObject()
    {
        my_rigidbody.constraints = RigidbodyConstraints.None;
        base.LeaveObject();

    }

    public override void OnCollisionEnter(Collision collision)
    {
        //Check collision and reset values in case bridge_box lost some property.
        ResetBridgeRigidbodyBehaviour();

        base.OnCollisionEnter(collision);
    }

    /// <summary>
    /// A box landing from LEAVE is stopped, put to sleep, rotation-locked and set to NORMAL, which
    /// lets Update open it once it is kinematic and still. A closed NORMAL box only gets its
    /// rotation lock back; an open one is left alone.
    /// </summary>
    void ResetBridgeRigidbodyBehaviour()
    {
        if (actual_state == BOX_STATE.LEAVE)
        {
            my_rigidbody.velocity = Vector3.zero;
            my_rigidbody.Sleep();
            my_rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            ChangeStateBox(BOX_STATE.NORMAL);
        }
        else if (actual_state == BOX_STATE.NORMAL)
        {
            if (!IsOpen)
            {
                my_rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
                ChangeStateBox(BOX_STATE.NORMAL);
            }
        }
    }

    public override void AddPositionsToClampedList(ref List<SClampedPosition> _list_clamped_positions, SBaseBox _box_to_place)
    {
        AddAdjacentToClamp(ref _list_clamped_positions);

        // Bridge slots are offered for placement only while the bridge is open; adjacent slots are
        // always offered.
        if (bridge_data.bridge_is_open)
        {
            AddTransformPositionsToClampedList(ref _list_clamped_positions);
        }
    }

    public override void DoSomethingWhenReachedTopOfWindBox(bool _special_upsidedown_reach_top = false)
    {
        // Always passes false to the base, whatever value was given.
        base.DoSomethingWhenReachedTopOfWindBox(false);
        OpenBridge();
    }

    public override SGhostBoxManager.GHOSTBOXTYPE GetCustomGhostType()
    {
        return SGhostBoxManager.GHOSTBOXTYPE.BRIDGE;
    }

    public override void SetBoxAsSticked(Vector3 _pos_to_stick, Quaternion _rot_stick)
    {
        base.SetBoxAsSticked(_pos_to_stick, _rot_stick);

        OpenBridge();
    }

    public override void OnCarriablePreEquip()
    {
        base.OnCarriablePreEquip();

        bridge_data.is_together_box = IsGetTogetherBox;
    }

    public override void CustomPlacement(bool _from_pull_manager = false)
    {
        // From the pull manager, the box is stopped and made kinematic before the base placement
        // runs.
        if (_from_pull_manager)
        {
            my_rigidbody.velocity = Vector3.zero;
            my_rigidbody.Sleep();
            my_rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            EnableKinematic();
        }

        // Restores the Inspector flag from the saved data before the base placement.
        IsGetTogetherBox = bridge_data.is_together_box;

        base.CustomPlacement(_from_pull_manager);

        if (RootedBox == null)
        {
            OpenBridge();
        }
        else if (RootedBox != null)
        {
            if (RootedBox is SWindBox)
            {
                SWindBox wind_box_aux = RootedBox as SWindBox;

                // On a wind box whose up is within about 26 degrees of world up (dot of 0.9 or
                // more), the bridge stays folded. On any other base, or on none, OpenBridge is
                // called, and its own guards still apply.
                if (Vector3.Dot(wind_box_aux.transform.up, Vector3.up) < 0.9f)
                {
                    OpenBridge();
                }
            }
            else
            {
                OpenBridge();
            }
        }
    }
    #region WIND BOX CALLBACKS
    public override void AffectedByWind(SAreaForce _areaforce, bool _set_at_max_height = false)
    {
        // Being raised to the maximum height keeps the bridge; any other wind folds it. The base
        // always receives false.
        if (!_set_at_max_height)
        {
            CloseBridge();
        }

        base.AffectedByWind(_areaforce, false);
    }
    #endregion
    #region SAVING & LOADING
    public override void ObjectPlaceInWall(SObjectPlacement.CorrectPlace _correct_place)
    {

    }

    public override void SaveElement()
    {
        base.SaveElement();

        bridge_data.is_together_box = IsGetTogetherBox;
    }


    public override void LoadElement()
    {
        base.LoadElement();

        // A box with no saved record (or no GUID) keeps its own BridgeData.
        bridge_data = box_data as BridgeData ?? bridge_data;
    }


    public override void PlaceAsLoaded(bool _called_from_base = true)
    {
        // The base placement runs only when this is called with false; the default true does
        // nothing.
        if (!_called_from_base)
        {
            base.PlaceAsLoaded(true);
        }
    }

    public override void CustomLogicAfterLoadAndBoxPlaced()
    {
        base.CustomLogicAfterLoadAndBoxPlaced();

        // A bridge saved as open reopens instantly, without animation.
        if (bridge_data.bridge_is_open)
        {
            ForceOpenBridge();
        }
    }


    /// <summary>
    /// Used to set box data external. Like from SBoxPromotionSystem.
    /// Usefull to transform a box to other type of box
    /// </summary>
    /// <param name="_other_data"></param>
    public override void SetDataAsOtherBox(SBaseBoxData _other_data)
    {
        base.SetDataAsOtherBox(_other_data);
        // The explicit cast throws InvalidCastException if box_data holds another non-null type
        // after the base call.
        bridge_data = (BridgeData)box_data;
    }

    protected override void LogicActivateStarfall(bool _value)
    {
        // Records the flag and shows or hides the whole object; the base method is not called.
        bridge_data.is_starfall_activated = _value;
        gameObject.SetActive(_value);
    }

    #endregion
}
