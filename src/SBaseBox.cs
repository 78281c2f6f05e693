/*
 * Drives a pushable, pullable physics box through its life: it starts kinematic in Awake and
 * switches to gravity-driven physics in DoLogicAfterLoad, which Start registers on the
 * islands-loaded event. While the game state is NORMAL, each Update samples the box's velocity,
 * decides whether it is falling, floating or at rest, and freezes it kinematic again after half a
 * second of near-zero motion. A box can be rooted to another box; FixedUpdate then moves it along
 * with that root until the chain's base falls onto something else or the target cell holds the
 * player. The BOX_STATE value gates landing, wind and pull handling, snap positions built from the
 * box's axes and tagged children feed placement, and persistence goes through the SBaseBoxData
 * behind DataToSave.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

using System.Linq;

/// <summary>
/// CanBePulled casts DataToSave to SBaseBoxData, so any subclass that overrides DataToSave must
/// still return that type or a type derived from it.
/// </summary>
public class SBaseBox : MonoBehaviour, SIPhysicObject, SIPulleableObject, ICustomPlacement, SISaveElement {

    /// <summary>
    /// RelocateBox dereferences this, so it must be assigned before a relocation can happen.
    /// </summary>
    [SerializeField]
    private Transform root_transform;
    /// <summary>
    /// Optional landing effect: Start hides it, and CheckCollisionToChangeState restarts it when
    /// the box lands upright on terrain.
    /// </summary>
    [SerializeField]
    private GameObject particles_smoke_land;
    public Transform RootTransform { get { return root_transform; } }

    /// <summary>
    /// Holds the world positions of the ClampedPos-tagged children, in the same order as
    /// list_transform_clampled_positions. It stays null when the box has no such children, so
    /// CachedClampedPositions can return null.
    /// </summary>
    protected Vector3[] list_cached_clampled_positions;
    public Vector3[] CachedClampedPositions { get { return list_cached_clampled_positions; } }
    /// <summary>
    /// AffectedByWind sets this; ReleaseFromWind and PullObject clear it, and PullObject also tells
    /// the area to let go of the box first.
    /// </summary>
    public SAreaForce WindAreaAffecting { get; set; }
    [SerializeField]
    protected SBaseBoxData box_data = new SBaseBoxData();
    [System.Serializable]
    public enum BOX_STATE
    {
        NORMAL,
        LEAVE,
        PULL,
        AFFECTED_BY_WIND
    }
    /// <summary>
    /// Change this through ChangeStateBox so that BoxStateChanged runs. LoadElement assigns it
    /// directly and so skips that hook.
    /// </summary>
    public BOX_STATE actual_state;
    protected Rigidbody my_rigidbody;
    /// <summary>
    /// Fetches the Rigidbody on first access, so other scripts can read it even before this box's
    /// Awake has run.
    /// </summary>
    public Rigidbody MyRigidbody {
        get {
            if (my_rigidbody == null)
            {
                my_rigidbody = GetComponent<Rigidbody>();
            }
            return my_rigidbody;
        }    
    }

    bool is_in_wall;
    public bool IsInWall { get { return is_in_wall; } }
    bool under_water;
    public bool UnderWater { get { return under_water;} set { under_water = value; } }

    /// <summary>
    /// These three axes feed every side, top and wall snap position and the wall probe directions,
    /// so they define which faces the box treats as its sides.
    /// </summary>
    public Vector3 UpBox { get { return TGScriptUtils.GetClosestTransformVector(transform, Vector3.up); } }
    public Vector3 ForwardBox { get { return TGScriptUtils.GetClosestTransformVector(transform, Vector3.forward); } }
    public Vector3 RightBox { get { return TGScriptUtils.GetClosestTransformVector(transform, Vector3.right); } }

    /// <summary>
    /// The pivot sits on the bottom face of a unit box, so the center is half a unit along
    /// transform.up. For example, an upright box with its pivot at (2,0,3) has its center at
    /// (2,0.5,3), and Bottom gives back (2,0,3).
    /// </summary>
    public Vector3 Center { get { return this.transform.position + this.transform.up * 0.5f; } }
    public Vector3 Bottom { get { return Center - UpBox * 0.5f; } }
    IOCarriableObject component_carriable;

    /// <summary>
    /// Sampled in Update only while the box has no root, so a rooted box keeps the last value it
    /// had before it was rooted.
    /// </summary>
    [SerializeField]
    protected Vector3 box_vel;
    /// <summary>
    /// Half the squared speed. A speed of 0.1 gives 0.005, which is under the 0.01 rest threshold;
    /// about 0.1414 is the speed where the value reaches 0.01.
    /// </summary>
    [SerializeField]
    protected float box_vel_mag;
    
    public List<SStickyBox> ListStickyBoxesSticked { get { return list_sticky_boxex_sticked; } }

    public bool IsStickedToBox {
        get {
            if (list_sticky_boxex_sticked.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    bool is_vanished;
    public bool IsVanished { get { return is_vanished; } set { is_vanished = value; } }

    public virtual bool ValueGravityAtPushed { get { return true; }}

    /// <summary>
    /// True as soon as any sticky box this box is attached to reports that it is stuck to a wall.
    /// </summary>
    public bool IsStickedToStickWall {
        get {
            if (!IsStickedToBox) { return false; }
            for (int i = 0; i < list_sticky_boxex_sticked.Count; i++)
            {
                if (list_sticky_boxex_sticked[i].IsStickedToWall)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public bool IsStickedToSpecificBox(SStickyBox _sticky_box)
    {
        if (list_sticky_boxex_sticked.Contains(_sticky_box))
        {
            return true;
        }
        return false;
    }
    bool has_to_do_logic_after_start;

    /// <summary>
    /// Reads and writes through DataToSave rather than box_data, so the flag lives in whatever save
    /// record a subclass supplies.
    /// </summary>
    public bool CanBePulled {
        get {
            return ((SBaseBoxData)DataToSave).can_be_pulled; } 
        set {
            ((SBaseBoxData)DataToSave).can_be_pulled = value; } 
    }
    public virtual SBaseSaveData DataToSave { get { return box_data; } }

    bool can_be_modified = true;
    public bool CanBeModified {
        get { return can_be_modified; }
        set { can_be_modified = value; }
    }


    /// <summary>
    /// Leaves the body kinematic so the box stays still until DoLogicAfterLoad enables physics. The
    /// stored rotation is world-space, and ResetBoxToInitialPos restores it as world-space.
    /// </summary>
    public virtual void Awake()
    {
        if (!gameObject.activeInHierarchy)
        {
            Destroy(gameObject);
        }
        // Mask of the three layers that count as support in CheckIfBoxIsFloating.
        terrain_box_layer = 1 << LayerMask.NameToLayer("IslandTerrain") | 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects") | 1 << LayerMask.NameToLayer("ShadowPuzzlePlatform");
        if (my_rigidbody == null)
        {
            my_rigidbody = GetComponent<Rigidbody>();
        }
        EnableKinematic();
        local_start_pos = transform.localPosition;
        local_start_rot = transform.rotation;
    }

    SBaseBox rooted_box;
    /// <summary>
    /// The event fires only when a non-null root is set; clearing the root is silent. CheckIfWater
    /// writes the field directly, so clearing there raises nothing.
    /// </summary>
    public SBaseBox RootedBox { get { return rooted_box; } set 
                                                { 
                                                     rooted_box = value; 
                                                     if (value != null)
                                                     {
                                                         OnBoxRootedToOtherBox.Invoke();
                                                     } 

                                                } 
    }

    /// <summary>
    /// While this is true, Update skips all falling, floating and water logic; FixedUpdate is not
    /// affected.
    /// </summary>
    public bool BoxIsWaitingDelayFallInCaves { get; set; }
    private Vector3 local_start_pos;
    public Vector3 LocalStartPos { get { return local_start_pos; } set { local_start_pos = value; } }
    private Quaternion local_start_rot;
    public Quaternion LocalStartRot { get { return local_start_rot; } set { local_start_rot = value; } }

    /// <summary>
    /// Passed as the value of the "SBoxType" sound switch before the pick-and-drop event is posted;
    /// subclasses override it to choose their variant.
    /// </summary>
    public virtual string SwitchBoxTypeSound { get { return "Default"; } }

    /// <summary>
    /// CheckIfImOnMyIsland compares the island below the box against this value; Start falls back
    /// to the nearest parent SIslandLogic when nothing has assigned it.
    /// </summary>
    SIslandLogic my_island_logic;
    public SIslandLogic MyIslandLogicParent { get { return my_island_logic; } set { my_island_logic = value; } }
    
    /// <summary>
    /// The extra argument 10 goes to the manager's own AddListener overload. If the islands have
    /// already loaded, this registration alone does not run the logic, which is why the checks
    /// below may call it directly.
    /// </summary>
    public virtual void Start()
    {
        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(DoLogicAfterLoad, 10);

        if (particles_smoke_land != null)
        {
            particles_smoke_land.SetActive(false);
        }



        // Hooks the equip events of a carriable component on this box or a child so that carrying
        // disables the collider and detaches sticky boxes.
        component_carriable = GetComponentInChildren<IOCarriableObject>();
        if (component_carriable != null)
        {
            component_carriable.OnPreEquip.AddListener(OnCarriablePreEquip);
            component_carriable.OnPostEquip.AddListener(OnCarriablePostEquip);
        }

        AddAllClampedPositionsTransforms();
        if (has_to_do_logic_after_start)
        {
            DoLogicAfterLoad();
        }
        // Runs the after-load logic at once only when islands are already loaded and
        // do_check_if_floating_logic was cleared before Start; with its default value of true this
        // branch does not run.
        if (!has_to_do_logic_after_start && !do_check_if_floating_logic && Singleton.Instance.IslandsManager.AllIslandsAreLoaded)
        {
            DoLogicAfterLoad();
            Debug.Log("logic after load new when not created by player or start.");
        }
        
        // Sets is_in_wall and the wall vector that AddPositionsToClampedList uses for the extra
        // wall snap positions.
        CheckIfPlacedInWall();

        if (my_island_logic == null)
        {
            my_island_logic = GetComponentInParent<SIslandLogic>();
        }
    }

    protected List<Transform> list_transform_clampled_positions = new List<Transform>();

    /// <summary>
    /// GetComponentsInChildren includes the box's own transform, so a tag on the root also counts.
    /// The backward loop stores the tagged transforms in reverse hierarchy order. The method
    /// appends without clearing, and the cache array is sized once here, so it relies on running
    /// only once, from Start.
    /// </summary>
    void AddAllClampedPositionsTransforms()
    {
        List<Transform> all_child_transforms = new List<Transform>();
        all_child_transforms.AddRange(GetComponentsInChildren<Transform>());

        for (int i = all_child_transforms.Count - 1; i >= 0; i--)
        {
            if (all_child_transforms[i].CompareTag("ClampedPos"))
            {
                list_transform_clampled_positions.Add(all_child_transforms[i]);
            }
        }

        if (list_transform_clampled_positions.Count > 0)
        {
            list_cached_clampled_positions = new Vector3[list_transform_clampled_positions.Count];
            UpdateCachedClampedPositions();
        }
    }

    /// <summary>
    /// Turns on gravity and dynamic physics and re-arms the floating check. Until this runs, the
    /// kinematic body set in Awake keeps the box fixed.
    /// </summary>
    public virtual void DoLogicAfterLoad()
    {
        MyRigidbody.useGravity  = true;
        DisableKinematic();
        do_check_if_floating_logic = true;

    }

    /// <summary>
    /// The base version only plays the pick-and-drop sound; subclasses add any push behaviour.
    /// </summary>
    public virtual void PushObject()
    {
        LaunchSoundEvent();
    }

    /// <summary>
    /// Prepares the box to be dragged. It detaches from wind, frees any upside-down wind box
    /// resting above, becomes fully dynamic with no drag or constraints, forgets its wall contact,
    /// and leaves every sticky, root and island structure it was part of.
    /// </summary>
    public virtual void PullObject()
    {
        if (WindAreaAffecting != null)
        {
            WindAreaAffecting.ReleaseCurrentRBHoveredObj(false);
            WindAreaAffecting = null;
        }

        // Starts the ray at the top face (center plus half a unit) so CheckIfWindBoxOnTop looks
        // only at what sits above the box.
        Vector3 last_ray_start = Center + Vector3.up * 0.5f;
        CheckIfWindBoxOnTop(last_ray_start);
        do_check_if_floating_logic = true;
        MyRigidbody.drag = 0.0f;
        DisableKinematic();
        MyRigidbody.constraints = RigidbodyConstraints.None;

        ChangeStateBox(BOX_STATE.PULL);
        is_in_wall = false;
        vector_wall_to_box_base = Vector3.zero;
        // The stuck sticky boxes must be notified before the list is cleared at the Clear call
        // below; clearing first would leave them still attached to this box.
        NotifyBoxTakenToStuckBoxes();
        Singleton.Instance.StickyBoxManager.SetRootInStructure(this, true);
        RootedBox = null;
        list_sticky_boxex_sticked.Clear();
        LaunchSoundEvent();

        // Uses the island the character is on, not my_island_logic, to make the other boxes drop
        // this one as their root.
        if (Singleton.Instance.CharacterManager.CurrentIsland != null)
        {
            if (Singleton.Instance.CharacterManager.CurrentIsland.GetComponent<SIslandLogic>() != null)
            {
                Singleton.Instance.CharacterManager.CurrentIsland.GetComponent<SIslandLogic>().ForceBoxesToLooseSpecificRoot(this);
            }
        }
    }

    public virtual void LeaveObject()
    {
        ChangeStateBox(BOX_STATE.LEAVE);
    }

    public virtual void OnCarriablePreEquip()
    { 

    }

    /// <summary>
    /// Disables the collider while the box is carried, refreshes the pathfinding graph in a 3×3×3
    /// region around the box, and releases any sticky boxes attached to it.
    /// </summary>
    public virtual void OnCarriablePostEquip()
    {
        GetComponent<Collider>().enabled = false;
        Singleton.Instance.AstarPathManager.UpdateGraph(this.transform.position, new Vector3(3, 3, 3));
        NotifyBoxTakenToStuckBoxes();
    }

    /// <summary>
    /// Inspector mirror of IsFalling(); it is refreshed at the top of Update, even for vanished
    /// boxes.
    /// </summary>
    [SerializeField]
    bool is_falling;

    /// <summary>
    /// A rooted box skips velocity sampling and the fall and rest checks because its root drives
    /// its movement. The water check runs for every box in NORMAL game state.
    /// </summary>
    public virtual void Update()
    {
        is_falling = IsFalling();

        if (IsVanished || BoxIsWaitingDelayFallInCaves)
        {
            return;
        }


        if (Singleton.Instance.StateMachine.actual_state == GAME_STATE.NORMAL)
        {
            if (RootedBox == null)
            {
                box_vel = MyRigidbody.velocity;
                // Stores half the squared speed. For example, a velocity of (0,-2,0) gives 2.0,
                // far above the 0.01 rest threshold used by CheckIfFalling and TimeToSleep.
                box_vel_mag = Mathf.Pow(box_vel.magnitude, 2.0f) * 0.5f;
                CheckIfFalling();
                CheckIfBoxIsFloating();
            }

            // under_water becomes true inside CheckIfWater, which stops the relocation from
            // repeating on every frame while the box stays below -1.
            if (Center.y <= -1.0f && !under_water)
            {

                CheckIfWater();
            }
        }
    }

    /// <summary>
    /// Root-following runs in the physics step because it moves the body with MoveRotation and
    /// MovePosition. The speed clamp applies on every step, whatever the game state.
    /// </summary>
    public virtual void FixedUpdate()
    {
        if (IsVanished)
        {
            return;
        }

        if (Singleton.Instance.StateMachine.actual_state == GAME_STATE.NORMAL && RootedBox != null)
        {
            if (CheckIfNeedToRemoveRoot())
            {
                Debug.Log("StopRootedMovement");
                RootedBox = null;
            }
            else
            {
                AlignBoxWithRootedBox();
            }
        }

        ClampMaxVelocity(); 
    }

    /// <summary>
    /// Keeps the direction and caps the length. For example, with a cap of 10, a velocity of
    /// (0,-20,0) becomes (0,-10,0).
    /// </summary>
    public void ClampMaxVelocity()
    {
        MyRigidbody.velocity = Vector3.ClampMagnitude(MyRigidbody.velocity, Singleton.Instance.StickyBoxManager.max_velocity);
    }

    /// <summary>
    /// Returns true when the root link must be dropped. That happens in two cases: the root is a
    /// sticky box lying directly above whose structure is not fixed, or the chain's base is falling
    /// and this box has come down on terrain or on an unrelated box.
    /// </summary>
    bool CheckIfNeedToRemoveRoot()
    {
        if (RootedBox is SStickyBox)
        {
            Vector3 dir_from_rooted_box = RootedBox.Center - Center;

            // The offset is not normalized, so the dot product is just the height difference
            // between the centers. A unit box stacked directly on top gives 1.0, which is above
            // 0.99.
            if (Vector3.Dot(Vector3.up, dir_from_rooted_box) > 0.99f)
            {
                SBaseBox rooted_root_box = RootedBox.RecursiveRoot(RootedBox, 0);
                if (!Singleton.Instance.StickyBoxManager.BoxIsFixed(rooted_root_box))
                {
                    Debug.Log("Remove root sticky because is not valid as fixed");
                    return true;
                }

            }
        }

        // The ground probe below only matters while the base of the chain is falling; otherwise
        // the root stays.
        if (!StructureOfBoxMoving())
        {
            return false;
        }

        ray_casting.origin = Center;
        ray_casting.direction = Vector3.down;

        layer_collide = 1 << (LayerMask.NameToLayer("IslandTerrain"));
        layer_collide = layer_collide | 1 << (LayerMask.NameToLayer("WalkableCantPlaceObjects"));
        box_colliding = null;

        // A length of 0.52 reaches 0.02 past the bottom face of an upright unit box. Hitting this
        // box's own root, or a box rooted to this one, keeps the link; terrain or any other box
        // breaks it.
        if (Physics.Raycast(ray_casting, out wd, 0.52f, layer_collide))
        {
            box_colliding = wd.transform.GetComponent<SBaseBox>();
            if (box_colliding != null)
            {
                if (box_colliding.RootedBox != this && RootedBox != box_colliding)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

        }

        return false;
    }

    SBaseBox box_colliding;
    LayerMask layer_collide;
    SBaseBox root_box_recursive;
    /// <summary>
    /// True only when the box is rooted and the base of its chain has a sampled vertical speed of
    /// -1.3 or lower. The base is unrooted, so its own Update keeps box_vel current.
    /// </summary>
    public bool StructureOfBoxMoving()
    {

        root_box_recursive = null;

        if (RootedBox != null)
        {
            root_box_recursive = RecursiveRoot(this);
            if (root_box_recursive != null && root_box_recursive.box_vel.y <= -1.3f)
            {
                return true;
            }
        }
        else
        {
            return false;
        }
        return false;
    }

    /// <summary>
    /// Follows RootedBox links to the box at the base of the chain. For example, if A is rooted to
    /// B and B to C, and C has no root, the call on A returns C at depth 2. A box rooted to itself
    /// logs an error and is returned. Any longer loop stops at depth 40 and returns the box reached
    /// there.
    /// </summary>
    public SBaseBox RecursiveRoot(SBaseBox _box_check, int _deep = 0)
    {

        if (_deep >= 40)
        {
            return _box_check;
        }

        if (_box_check.RootedBox == null)
        {
            return _box_check;
        }

        if (_box_check.RootedBox == _box_check)
        {
            Debug.LogError("Recursive root - Root in my RootedBox is myself ");
            return _box_check;
        }

        return RecursiveRoot(_box_check.RootedBox, _deep + 1);
    }

    GameObject aux;

    public void ActivateFromStarfall()
    {
        LogicActivateStarfall(true);
    }

    public void DeactivateFromStarfall()
    {
        LogicActivateStarfall(false);
    }

    /// <summary>
    /// Records the activation in the save data before toggling the GameObject, so PlaceAsLoaded can
    /// tell later whether to restore the saved transform.
    /// </summary>
    protected virtual void LogicActivateStarfall(bool _value)
    {
        box_data.is_starfall_activated = _value;
        gameObject.SetActive(_value);
    }

    /// <summary>
    /// Gate for CheckIfBoxIsFloating. DoLogicAfterLoad and PullObject set it to true, and Start
    /// reads it to decide on the immediate after-load call.
    /// </summary>
    protected bool do_check_if_floating_logic = true;

    Bounds bound_check_player_inside;
    /// <summary>
    /// A reusable overlap buffer for PlaceToPlaceBoxIsFree, created on first use with ten slots, so
    /// at most ten character colliders are examined per test.
    /// </summary>
    Collider[] all_colliders_check_place;


    /// <summary>
    /// CheckIfBoxesOnTopOnCollission also calls this by hand, passing the lower box's collision on
    /// so that landing logic runs for each box stacked above.
    /// </summary>
    public virtual void OnCollisionEnter(Collision collision)
    {
        CheckSurface(collision);

        CheckCollisionToChangeState(collision);
    }

    /// <summary>
    /// Holds the pending TimeToSleep enumerator; a non-null value blocks CheckIfFalling from
    /// starting another rest timer.
    /// </summary>
    IEnumerator sleep_coroutine;

    bool routine_started = false;

    protected LayerMask terrain_box_layer;

    /// <summary>
    /// Ignored while the box is being pulled. The smoke plays only on terrain with a tilt under
    /// about 41 degrees (up-dot above 0.75). Simulate(0) resets the particle system before Play so
    /// each landing replays it from the start.
    /// </summary>
    public void CheckCollisionToChangeState(Collision collision)
    {
        if (actual_state != BOX_STATE.PULL)
        {
            if (particles_smoke_land != null)
            {
                if (collision.gameObject.layer == LayerMask.NameToLayer("IslandTerrain") && Vector3.Dot(transform.up, Vector3.up) > 0.75f)
                {
                    particles_smoke_land.SetActive(true);
                    particles_smoke_land.GetComponent<ParticleSystem>().Simulate(0);
                    particles_smoke_land.GetComponent<ParticleSystem>().Play(true);
                }
            }

            if (collision.gameObject.layer == LayerMask.NameToLayer("IslandTerrain") || collision.gameObject.layer == LayerMask.NameToLayer("WalkableCantPlaceObjects"))
            {
                // Wind keeps the state it set, so touching ground does not cancel a box that wind
                // is holding.
                if (actual_state != BOX_STATE.AFFECTED_BY_WIND)
                {
                    ChangeStateBox(BOX_STATE.NORMAL);
                }
            }
            CheckIfBoxesOnTopOnCollission(collision);
        }

    }

    /// <summary>
    /// ChangeStateBox does nothing when the state is unchanged, so repeated calls only replace the
    /// affecting area.
    /// </summary>
    public virtual void AffectedByWind(SAreaForce _areaforce,bool _set_at_max_height = false)
    {
        ChangeStateBox(BOX_STATE.AFFECTED_BY_WIND);
        WindAreaAffecting = _areaforce;
    }

    public UnityEvent OnBoxReachEndWindBox = new UnityEvent();
    public UnityEvent OnBoxResting = new UnityEvent();
	public UnityEvent OnBoxStuckToOtherBox = new UnityEvent();
	public UnityEvent OnBoxRootedToOtherBox = new UnityEvent();

	/// <summary>
	/// Lets StickyBoxManager rebuild this box's structure when wind has lifted it to the top, then
	/// raises the event for listeners.
	/// </summary>
	public virtual void DoSomethingWhenReachedTopOfWindBox(bool _special_upsidedown_reach_top = false)
    {
        Singleton.Instance.StickyBoxManager.SetRootInStructure(this, true, true, _special_upsidedown_reach_top);

        if (OnBoxReachEndWindBox != null)
        {
            OnBoxReachEndWindBox.Invoke();
        }
    }

    /// <summary>
    /// A box being pulled keeps its PULL state; any other state goes back to NORMAL.
    /// </summary>
    public virtual void ReleaseFromWind()
    {
        if (actual_state != BOX_STATE.PULL)
        {
            ChangeStateBox(BOX_STATE.NORMAL);
        }

        if (WindAreaAffecting != null)
        {
            WindAreaAffecting = null;
        }
    }

    public void ResetBox()
    {
        MyRigidbody.drag = 0.0f;
        MyRigidbody.constraints = RigidbodyConstraints.None;
    }

    LayerMask layer_check_floating;

    /// <summary>
    /// Casts one unit down from the center onto terrain only. If the island found there differs
    /// from my_island_logic, the box is relocated; an unassigned my_island_logic therefore causes a
    /// relocation on any island, while no hit does nothing.
    /// </summary>
    public void CheckIfImOnMyIsland()
    {
        RaycastHit hit_bellow = new RaycastHit();

        if (Physics.Raycast(Center, Vector3.down, out hit_bellow, 1, 1 << LayerMask.NameToLayer("IslandTerrain")))
        {
            SIslandLogic island_logic = hit_bellow.transform.GetComponentInParent<SIslandLogic>();
            if (island_logic != null && island_logic != my_island_logic)
            {
                RelocateBox();
            }
        }
    }

    public virtual void DisableKinematic()
    {
        MyRigidbody.isKinematic = false;
    }

    public virtual void EnableKinematic()
    {
        MyRigidbody.isKinematic = true;
    }

    /// <summary>
    /// Moves this box so it sits beside its root. The offset from the root's center is mapped by
    /// GetClosestTransformVector onto the root's transform, and that vector plus the root's center
    /// is the target cell. If the player occupies the cell, the box is unrooted and pushed out
    /// instead.
    /// </summary>
    private void AlignBoxWithRootedBox()
    {

        if (RootedBox == null)
        {
            Debug.LogError("Trying to align box but RootBox is Null");
            return;
        }

        Vector3 rooted_box_pos = RootedBox.Center;
        Vector3 box_position = Center;

        Vector3 dir_to_root = box_position - rooted_box_pos;

        Vector3 vec_closest_component = TGScriptUtils.GetClosestTransformVector(RootedBox.transform, dir_to_root);

        if (PlaceToPlaceBoxIsFree(RootedBox.Center + vec_closest_component))
        {
            Vector3 forward_offset = TGScriptUtils.GetClosestTransformVector(RootedBox.transform, Vector3.forward);
            Vector3 right_forward_offset = TGScriptUtils.GetClosestTransformVector(RootedBox.transform, Vector3.up);
            // The rotation is built from the root's forward and up vectors, so the box takes on
            // the root's orientation.
            Quaternion rot_aligned = TGScriptUtils.GetAlignedRotationWithVector(transform.rotation, forward_offset, right_forward_offset);

            MyRigidbody.MoveRotation(rot_aligned);

            // The target is a center position; subtracting half of transform.up turns it into the
            // pivot, because Center equals position plus up times 0.5.
            MyRigidbody.MovePosition(RootedBox.Center + vec_closest_component - transform.up * 0.5f);
        }
        else
        {
            RootedBox = null;
            DisableKinematic();
            Vector3 dir_to_velocity = dir_to_root;
            // Keeps the horizontal offset but limits the vertical part to 0..0.5 before scaling by
            // 6. For example, an offset of (1,0.8,0) becomes a velocity of (6,3,0).
            dir_to_velocity.y = Mathf.Clamp(dir_to_velocity.y, 0, 0.5f);

            MyRigidbody.velocity = dir_to_velocity * 6.0f;
        }
    }

    /// <summary>
    /// Overlaps a unit cube at the target on the Character layer, and the first enabled
    /// Player-tagged collider decides the result. The cell is blocked only if the player's
    /// position, raised by 0.5, falls inside a 1.15-wide cube around the target; other characters
    /// never block it.
    /// </summary>
    protected bool PlaceToPlaceBoxIsFree(Vector3 _position_to_stick)
    {
        if (all_colliders_check_place == null)
        {
            all_colliders_check_place = new Collider[10];
        }

        // AREA TEST
        int number_cols = Physics.OverlapBoxNonAlloc(_position_to_stick, Vector3.one * 0.5f, all_colliders_check_place, transform.rotation, 1 << LayerMask.NameToLayer("Character"));
        if (number_cols > 0)
        {
            for (int i = 0; i < number_cols; i++)
            {
                if (all_colliders_check_place[i] == null)
                {
                    continue;
                }
                if (all_colliders_check_place[i].enabled)
                {
                    if (all_colliders_check_place[i].CompareTag("Player"))
                    {
                        // Half-extent 0.575 in each axis. For example, with a target of (0,1.5,0),
                        // a player at (0.5,1,0) is tested at (0.5,1.5,0), which is inside, so the
                        // cell is blocked; at (0.6,1,0) the test point is outside, so the cell is
                        // free.
                        bound_check_player_inside = new Bounds(_position_to_stick, Vector3.one * 1.150f);

                        if (bound_check_player_inside.Contains(Singleton.Instance.CharacterController.transform.position + Vector3.up * 0.5f))
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
        }
        else
        {
            return true;
        }

        return true;
    }

    /// <summary>
    /// Ignores duplicates, so each sticky box appears at most once and is notified once.
    /// </summary>
    public void AddStickyBoxToBeSticked(SStickyBox _sticky_box)
    {
        if (!list_sticky_boxex_sticked.Contains(_sticky_box))
        {
            list_sticky_boxex_sticked.Add(_sticky_box);
        }
    }

    /// <summary>
    /// The sticky boxes this box is attached to; IsStickedToBox, NotifyBoxTakenToStuckBoxes and
    /// DoUnstick all work from it.
    /// </summary>
    protected List<SStickyBox> list_sticky_boxex_sticked = new List<SStickyBox>();

    public void RemoveStickyBoxToBeSticked(SStickyBox _sticky_box)
    {
        if (list_sticky_boxex_sticked.Contains(_sticky_box))
        {
            list_sticky_boxex_sticked.Remove(_sticky_box);
        }
        else
        {
            return;
        }

    }

    /// <summary>
    /// The base version ignores the position and rotation arguments; it only freezes the body and
    /// raises the event.
    /// </summary>
    public virtual void SetBoxAsSticked(Vector3 _pos_to_stick, Quaternion _rot_stick)
    {
        EnableKinematic();
        OnBoxStuckToOtherBox.Invoke();
    }

    /// <summary>
    /// Tells each attached sticky box that this box is leaving, without clearing the list;
    /// DoUnstick and PullObject clear it afterwards.
    /// </summary>
    public void NotifyBoxTakenToStuckBoxes()
    {
        for (int i = 0; i < list_sticky_boxex_sticked.Count; i++)
        {
            list_sticky_boxex_sticked[i].BoxStickedIsTaken(this);
        }
    }

    public bool FallingRoutineStarted { get { return routine_started; } }

    /// <summary>
    /// Runs only in NORMAL state and while allow_to_sleep is true. A fast fall with drag still set
    /// triggers DoFall. A still, awake, dynamic box starts the rest timer. A body that physics has
    /// already put to sleep is frozen and treated as resting at once.
    /// </summary>
    public virtual void CheckIfFalling()
    {
        if (actual_state == BOX_STATE.NORMAL && allow_to_sleep)
        {
            if (MyRigidbody.velocity.y <= -1.3f && MyRigidbody.drag > 0.0f)
            {
                DoFall();
                Debug.Log("Falling setting drag to 0f on " + this.gameObject.name);
            }
            // After TimeToSleep ends it clears routine_started but leaves the enumerator stored;
            // this call clears it so the start condition below can pass again.
            if (!routine_started)
            {
                StopFallTimerRoutine();
            }

            // The 0.01 threshold corresponds to a speed under about 0.141, and the two flags make
            // sure only one timer runs at a time.
            if (!MyRigidbody.IsSleeping() && box_vel_mag < 0.01f && !MyRigidbody.isKinematic && !routine_started && sleep_coroutine == null)
            {
                sleep_coroutine = TimeToSleep();
                StartCoroutine(sleep_coroutine);
            }

            if (MyRigidbody.IsSleeping() && !MyRigidbody.isKinematic)
            {
                EnableKinematic();
                DoSomethingOnRest();
            }
        }

    }

    /// <summary>
    /// A rooted box reports the base of its chain, so a box stacked on a falling structure counts
    /// as falling even though its own body is moved by root-following.
    /// </summary>
    public bool IsFalling() {

        SBaseBox box_check = null;
        if (RootedBox != null)
        {
            box_check = RecursiveRoot(RootedBox, 0);
        }
        else
        {
            box_check = this;
        }

        if (box_check.MyRigidbody.velocity.y <= -1.3f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts as a bridge position only when walkable ground lies within 0.6 below the center (half
    /// a unit for an upright box, plus slack) and the hit object's parent has SBridgeBoxLogic.
    /// </summary>
    public bool IsOnBridgeExtension()
    {
        ray_casting.origin = Center;
        ray_casting.direction = Vector3.down;
        // This holds the layer index, not a mask; the shift in the raycast turns it into a
        // one-layer mask.
        LayerMask box_layers = LayerMask.NameToLayer("WalkableCantPlaceObjects");

        bool is_correct_place = false;

        if (Physics.Raycast(ray_casting, out wd, 2.0f, 1 << box_layers.value))
        {
            if (wd.distance > 0.6f)
            {
                is_correct_place = false;
            }
            else
            {
                if (wd.transform.parent.GetComponent<SBridgeBoxLogic>() != null)
                {
                    is_correct_place = true;
                }
            }
        }

        return is_correct_place;
    }

    /// <summary>
    /// Catches boxes that lost their support. A frozen box with a sampled vertical speed of exactly
    /// zero and no support layer within 0.6 below cancels any rest timer and falls. A moving
    /// dynamic box whose gravity is off gets its gravity back through DoFall.
    /// </summary>
    public virtual void CheckIfBoxIsFloating()
    {
        if (!do_check_if_floating_logic)
        {
            return;
        }

        // A box both stuck to a sticky box and rooted is held by that structure, so it is never
        // considered floating.
        if (IsStickedToBox && RootedBox != null)
        {
            return;
        }

        if (actual_state == BOX_STATE.NORMAL)
        {
            if (box_vel.y == 0.0f && MyRigidbody.isKinematic)
            {
                if (!Physics.Raycast(Center, Vector3.down, 0.6f, terrain_box_layer))
                {
                    if (FallingRoutineStarted)
                    {
                        StopFallTimerRoutine();
                    }

                    DoFall();

                }
            }
            if (Mathf.Abs(box_vel_mag) > 0.0f && !MyRigidbody.isKinematic && !MyRigidbody.useGravity)
            {
                DoFall();
            }
        }
    }

    /// <summary>
    /// Does nothing unless an enumerator is stored; otherwise it stops the timer and resets both
    /// markers together.
    /// </summary>
    public void StopFallTimerRoutine()
    {
        if (sleep_coroutine != null)
        {
            StopCoroutine(sleep_coroutine);
            sleep_coroutine = null;
            routine_started = false;
        }
    }

    /// <summary>
    /// Waits until the box has stayed still in NORMAL state for more than half a second, then
    /// freezes it. At 60 frames per second that takes about 31 frames. Gaining a root, leaving
    /// NORMAL, or rising above 0.01 ends the wait without freezing.
    /// </summary>
    private IEnumerator TimeToSleep()
    {
        float time_passed = 0.0f;
        routine_started = true;

        while (true)
        {
            if (rooted_box != null)
            {
                break;
            }

            time_passed += Time.deltaTime;
            if (actual_state != BOX_STATE.NORMAL)
            {
                routine_started = false;
                break;
            }

            if (box_vel_mag > 0.01f)
            {

                routine_started = false;
                break;
            }

            if (time_passed > 0.5f)
            {
                // Kinematic is set before the velocity is zeroed and the body put to sleep, so the
                // box stays exactly where it came to rest.
                EnableKinematic();
                MyRigidbody.velocity = Vector3.zero;
                MyRigidbody.Sleep();

                routine_started = false;
                DoSomethingOnRest();

                break;
            }
            yield return null;
        }
    }
	
    /// <summary>
    /// Runs when the box comes to rest. It refreshes a 3×5×3 pathfinding region and lets
    /// StickyBoxManager root the structure. Only after that is RootedBox read, so a sticky root can
    /// check this box. It then raises OnBoxResting and finally relocates the box if it rests on
    /// another island.
    /// </summary>
    public virtual void DoSomethingOnRest()
    {
        Singleton.Instance.AstarPathManager.UpdateGraph(this.transform.position, new Vector3(3, 5, 3));
        Singleton.Instance.StickyBoxManager.SetRootInStructure(this, false, true);

        if (RootedBox != null && RootedBox is SStickyBox)
        {
            SStickyBox sticky_box = (SStickyBox)(RootedBox);
            sticky_box.CheckBoxToStick(this);

        }

        OnBoxResting.Invoke();
        CheckIfImOnMyIsland();
    }

    /// <summary>
    /// Scratch ray and hit shared by several queries; each call overwrites them, so a hit must be
    /// read straight after its raycast.
    /// </summary>
    protected UnityEngine.Ray ray_casting = new Ray();
    protected RaycastHit wd = new RaycastHit();

    /// <summary>
    /// Outside PULL, any contact whose normal is within about 26 degrees of world up (dot above
    /// 0.9) zeroes the velocity, so a landing box stops instead of sliding or bouncing.
    /// </summary>
    private void CheckSurface(Collision collision)
    {
        if (actual_state != BOX_STATE.PULL)
        {
            for (int i = 0; i < collision.contacts.Length; i++)
            {
                if (Vector3.Dot(collision.contacts[i].normal, Vector3.up) > 0.9f && MyRigidbody != null)
                {
                    MyRigidbody.velocity = Vector3.zero;
                }
            }
        }
    }
    /// <summary>
    /// Returning early on an unchanged state means BoxStateChanged runs only on real transitions.
    /// </summary>
    public void ChangeStateBox(BOX_STATE _new_state)
    {
        if (_new_state == actual_state)
        {
            return;
        }

        actual_state = _new_state;
        BoxStateChanged();
    }

    /// <summary>
    /// Not floating only when terrain or walkable ground lies within 0.6 below the center. A box
    /// resting on the ground gives about 0.5 and is not floating; a hit at 0.7, or no hit at all
    /// within 2, counts as floating.
    /// </summary>
    public bool IsFloating()
    {
        layer_check_floating = LayerMask.GetMask(new string[] { "IslandTerrain", "WalkableCantPlaceObjects" });
        ray_casting.origin = Center;
        ray_casting.direction = Vector3.down;
        if (Physics.Raycast(ray_casting, out wd, 2.0f, layer_check_floating))
        {
            if (wd.distance < 0.6f)
            {
                return false;
            }

            return true;
        }

        return true;
    }

    /// <summary>
    /// Hands the box back to physics with gravity and no drag. It frees any upside-down wind box
    /// above and notifies attached sticky boxes, but leaves the list itself uncleared.
    /// </summary>
    public virtual void DoFall()
    {
        MyRigidbody.WakeUp();
        MyRigidbody.drag = 0.0f;
        MyRigidbody.useGravity = true;
        DisableKinematic();
        CheckIfWindBoxOnTop(Center + Vector3.up * 0.5f);

        NotifyBoxTakenToStuckBoxes();
    }

    /// <summary>
    /// In the base class only NORMAL does any work; subclasses override this to react to the other
    /// states.
    /// </summary>
    public virtual void BoxStateChanged()
    {
        switch (actual_state)
        {
            case BOX_STATE.NORMAL:
                // Snap positions are cached in Start and again whenever the box settles in NORMAL.
                UpdateCachedClampedPositions();
                break;

            case BOX_STATE.LEAVE:

                break;

            case BOX_STATE.PULL:

                break;

            case BOX_STATE.AFFECTED_BY_WIND:

                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Writes into the array in place. The loop is bounded by the transform list, so a box with no
    /// tagged children loops zero times even though the array is null.
    /// </summary>
    public void UpdateCachedClampedPositions()
    {
        for (int i = 0; i < list_transform_clampled_positions.Count; i++)
        {
            ref Vector3 item_to_change = ref list_cached_clampled_positions[i];
            item_to_change = list_transform_clampled_positions[i].position;
        }
    }

    public virtual SGhostBoxManager.GHOSTBOXTYPE GetCustomGhostType()
    {
        return SGhostBoxManager.GHOSTBOXTYPE.DEFAULT;
    }

    /// <summary>
    /// Called after the box is placed: it roots the structure, returns the state to NORMAL, probes
    /// for walls again and refreshes a 3×3×3 pathfinding region.
    /// </summary>
    public virtual void CustomPlacement(bool _from_pull_manager = false)
    {
        Singleton.Instance.StickyBoxManager.SetRootInStructure(this, false, true);
        ChangeStateBox(BOX_STATE.NORMAL);
        CheckIfPlacedInWall();

        Singleton.Instance.AstarPathManager.UpdateGraph(this.transform.position, new Vector3(3, 3, 3));

    }


    public virtual void ObjectPlaceInWall(SObjectPlacement.CorrectPlace _correct_place)
    {

    }

    public BaseBoxDestroyEvent OnBaseBoxDestroyed = new BaseBoxDestroyEvent();
    /// <summary>
    /// Only raises the event with this box; the base class does not destroy the GameObject itself.
    /// </summary>
    public virtual void DestroyBaseBox()
    {
        OnBaseBoxDestroyed.Invoke(this);
    }

    #region CLAMPED_POSITIONS

    /// <summary>
    /// Appends candidate snap positions around this box in a fixed order: four sides, top, tagged
    /// children, and then, if a wall was found, the wall positions. The second parameter is not
    /// read in the base version.
    /// </summary>
    public virtual void AddPositionsToClampedList(ref List<SClampedPosition> _list_clamped_positions, SBaseBox _box_to_place)
    {
        AddAdjacentToClamp(ref _list_clamped_positions);
        AddTransformPositionsToClampedList(ref _list_clamped_positions);

        if (is_in_wall)
        {
            AddWallPositionsClamped(ref _list_clamped_positions, this, vector_wall_to_box_base);
        }

    }

    public void AddAdjacentToClamp(ref List<SClampedPosition> _list_clamped_positions)
    {
        AddSideClampedPositions(ref _list_clamped_positions);
        AddTopDownClampedPositions(ref _list_clamped_positions);
    }

    /// <summary>
    /// Each side position is the center moved 1.01 along a horizontal box axis and lowered by half
    /// a unit to pivot level. For an upright box with its pivot at the origin, the right-hand
    /// position is (1.01,0,0), rotated to match the box's axes.
    /// </summary>
    public virtual void AddSideClampedPositions(ref List<SClampedPosition> _list_clamped_positions)
    {
        _list_clamped_positions.Add(new SClampedPosition((Center + RightBox * offset) - UpBox * 0.5f, Quaternion.LookRotation(ForwardBox, UpBox)));
        _list_clamped_positions.Add(new SClampedPosition((Center + (RightBox * offset) * -1) - UpBox * 0.5f, Quaternion.LookRotation(ForwardBox, UpBox)));

        _list_clamped_positions.Add(new SClampedPosition((Center + ForwardBox * offset) - UpBox * 0.5f, Quaternion.LookRotation(ForwardBox, UpBox)));
        _list_clamped_positions.Add(new SClampedPosition((Center + (ForwardBox * offset) * -1) - UpBox * 0.5f, Quaternion.LookRotation(ForwardBox, UpBox)));
    }

    /// <summary>
    /// Snap spacing just over one unit, so a box placed beside or on top of this one does not
    /// overlap it.
    /// </summary>
    protected float offset = 1.01f;

    public void AddTopDownClampedPositions(ref List<SClampedPosition> _list_clamped_positions)
    {
        // For an upright box with its pivot at the origin, this gives (0,1.01,0): the pivot of a
        // box stacked on top.
        _list_clamped_positions.Add(new SClampedPosition((Bottom) + UpBox * offset, Quaternion.LookRotation(ForwardBox, UpBox)));
    }

    /// <summary>
    /// The wall vector points from the wall to the box; a zero vector adds nothing. The cross
    /// product of the wall-facing axis and the up axis gives a direction along the wall face. From
    /// that, four diagonal positions (above and below, either side) and one directly below are
    /// built. For example, with axis (1,0,0) and up (0,1,0), the along-wall vector is (0,0,1), and
    /// the first position is (0,1.01,-1.01) for a pivot at the origin.
    /// </summary>
    public virtual void AddWallPositionsClamped(ref List<SClampedPosition> _list_clamped_positions, SBaseBox _box_to_place, Vector3 _wall_vector)
    {
        Vector3 up_closest, closest_vector_direction_wall;
        Vector3 vec_at_wall = Vector3.zero;

        if (_wall_vector != Vector3.zero)
        {
            closest_vector_direction_wall = TGScriptUtils.GetClosestTransformVector(transform, _wall_vector);
            up_closest = TGScriptUtils.GetClosestTransformVector(transform, Vector3.up);
            vec_at_wall = Vector3.Cross(closest_vector_direction_wall, up_closest);
            vec_at_wall.Normalize();
        }
        else
        {
            return;
        }

        SClampedPosition aux_clamp_0 = new SClampedPosition((Bottom - vec_at_wall * offset) + Vector3.up * offset, transform.rotation);
        _list_clamped_positions.Add(aux_clamp_0);

        SClampedPosition aux_clamp_1 = new SClampedPosition((Bottom + vec_at_wall * offset) + Vector3.up * offset, transform.rotation);
        _list_clamped_positions.Add(aux_clamp_1);

        SClampedPosition aux_clamp_2 = new SClampedPosition((Bottom - vec_at_wall * offset) - Vector3.up * offset, transform.rotation);
        _list_clamped_positions.Add(aux_clamp_2);

        SClampedPosition aux_clamp_3 = new SClampedPosition((Bottom + vec_at_wall * offset) - Vector3.up * offset, transform.rotation);
        _list_clamped_positions.Add(aux_clamp_3);

        SClampedPosition aux_clamp_4 = new SClampedPosition((Bottom + Vector3.down * offset), transform.rotation);
        _list_clamped_positions.Add(aux_clamp_4);
    }

    public SClampedPosition GetTopFaceClampedPos()
    {
        return new SClampedPosition((Bottom) + UpBox * offset, Quaternion.LookRotation(ForwardBox, UpBox));
    }

    /// <summary>
    /// Reads the tagged transforms live, with their own rotations, rather than the cached array.
    /// </summary>
    public void AddTransformPositionsToClampedList(ref List<SClampedPosition> _list_clamped_positions)
    {
        for (int i = 0; i < list_transform_clampled_positions.Count; i++)
        {
            _list_clamped_positions.Add(new SClampedPosition(list_transform_clampled_positions[i].position, list_transform_clampled_positions[i].rotation));
        }
    }

    #endregion

    /// <summary>
    /// The ray reaches 2 units, but only a hit within 0.6 counts as grounded. _box_below is still
    /// filled for a hit between 0.6 and 2. It is null when nothing is hit or the hit object has no
    /// SBaseBox.
    /// </summary>
    public bool IsGrounded(out SBaseBox _box_below, bool _boxes_valid = false)
    {

        ray_casting.origin = Center;
        ray_casting.direction = Vector3.down;

        LayerMask box_layers = 1 << LayerMask.NameToLayer("IslandTerrain");
        if (_boxes_valid)
        {
            box_layers = box_layers | 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects");
        }

        bool is_correct_place = false;

        _box_below = null;

        if (Physics.Raycast(ray_casting, out wd, 2.0f, box_layers))
        {
            if (wd.distance > 0.6f)
            {
                is_correct_place = false;
            }
            else
            {
                is_correct_place = true;
            }
            _box_below = wd.transform.GetComponent<SBaseBox>();
        }

        return is_correct_place;
    }

    #region WIND_HOOKS

    /// <summary>
    /// Only the first walkable hit within 6 units above is examined, and it is ignored if it is
    /// this box. An upside-down wind box found there has its rest timer stopped and is released
    /// from wind and from its sticky boxes.
    /// </summary>
    public void CheckIfWindBoxOnTop(Vector3 _ray_start_pos)
    {
        RaycastHit wd = new RaycastHit();
        Debug.DrawRay(_ray_start_pos, Vector3.up, Color.yellow, 2);

        if (Physics.Raycast(_ray_start_pos, Vector3.up, out wd, 6.0f, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects")))
        {
            if (wd.transform != this.transform)
            {
                SWindBox wind_box_interection = wd.transform.GetComponent<SWindBox>();
                if (wind_box_interection != null)
                {
                    if (wind_box_interection.IsUpsideDown)
                    {
                        if (wind_box_interection.FallingRoutineStarted)
                        {
                            wind_box_interection.StopFallTimerRoutine();
                        }
                        wind_box_interection.ReleaseFromWind();
                        wind_box_interection.DoUnstick();
                    }
                }
            }
        }
    }
    #endregion

    #region STICKYBOX CHECKS

    /// <summary>
    /// Looks just above each cached tagged position, from 0.36 below to 0.14 above it, and detaches
    /// any other box found there. The cache holds the positions from when the box last entered
    /// NORMAL, or from Start.
    /// </summary>
    public void CheckIfStickyBoxesOnTopForCustomPositions()
    {
        if (list_transform_clampled_positions.Count == 0)
        {
            return;
        }

        for (int i = 0; i < list_cached_clampled_positions.Length; i++)
        {

            RaycastHit[] res = Physics.RaycastAll(list_cached_clampled_positions[i] + -Vector3.up * 0.36f, Vector3.up, 0.5f, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects"));

            for (int j = 0; j < res.Length; j++)
            {
                if (res[j].transform != this.transform)
                {
                    SBaseBox box_to_unstuck = res[j].transform.GetComponent<SBaseBox>();
                    if (box_to_unstuck != null)
                    {
                        if (box_to_unstuck.FallingRoutineStarted)
                        {
                            box_to_unstuck.StopFallTimerRoutine();
                        }
                        box_to_unstuck.NotifyBoxTakenToStuckBoxes();

                        if (box_to_unstuck is SStickyBox)
                        {
                            SStickyBox sticky_box_to_unstuck = (SStickyBox)box_to_unstuck;
                            sticky_box_to_unstuck.UnStickToBoxes();
                        }

                    }
                }
            }
        }
    }

    public void CheckIfBoxesOnTopOnCollission(Collision _c)
    {
        // A length of 0.6 reaches 0.1 past the top face, so only a box resting directly on this
        // one is hit. Each box reached repeats this in its own OnCollisionEnter, so the landing
        // climbs the whole stack until a pulled box stops it.
        RaycastHit[] res = Physics.RaycastAll(Center, Vector3.up, 0.6f, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects"));

        for (int i = 0; i < res.Length; i++)
        {
            if (res[i].transform != this.transform)
            {
                SBaseBox box_to_unstuck = res[i].transform.GetComponent<SBaseBox>();
                if (box_to_unstuck != null)
                {
                    box_to_unstuck.OnCollisionEnter(_c);
                }
            }
        }
    }

    /// <summary>
    /// Notifies before clearing; in the reverse order no sticky box would hear that it was
    /// released.
    /// </summary>
    public void DoUnstick()
    {
        NotifyBoxTakenToStuckBoxes();
        list_sticky_boxex_sticked.Clear();
    }

    /// <summary>
    /// When false, CheckIfFalling does nothing, so the box neither starts the rest timer nor
    /// freezes on its own.
    /// </summary>
    protected bool allow_to_sleep = true;

    #endregion

    void OnDrawGizmos()
    {

    }

    #region SPECIFIC_PLACEMENT

    /// <summary>
    /// Walks down the stack: a 0.51 ray reaches just past the bottom face, each wind box found
    /// below has CantLift cleared, and the walk continues from that box until no box is below.
    /// </summary>
    public void CheckAndUnblockWindboxUnderMine()
    {
        RaycastHit wd = new RaycastHit();

        if (Physics.Raycast(Center, Vector3.down, out wd, 0.51f, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects")))
        {
            SBaseBox base_box = wd.transform.GetComponent<SBaseBox>();
            if (base_box != null)
            {
                if (base_box.GetComponent<SWindBox>() != null)
                {
                    SWindBox windbox_checked = base_box.GetComponent<SWindBox>();
                    if (windbox_checked.CantLift)
                    {
                        windbox_checked.CantLift = false;
                    }
                }
                base_box.CheckAndUnblockWindboxUnderMine();
            }
        }
    }

    #endregion

    List<Vector3> list_all_directions = new List<Vector3>();
    #region CHECK_IF_PLACED_IN_WALL

    /// <summary>
    /// Probes the four horizontal box axes in a fixed order (forward, back, left, right), and the
    /// first hit wins. For example, terrain 0.5 to the right sets is_in_wall and stores -RightBox,
    /// the direction from the wall back to the box.
    /// </summary>
    private void CheckIfPlacedInWall()
    {
        list_all_directions.Clear();
        list_all_directions.Add(ForwardBox);

        list_all_directions.Add(-ForwardBox);

        list_all_directions.Add(-RightBox);

        list_all_directions.Add(RightBox);

        for (int i = 0; i < list_all_directions.Count; i++)
        {
            if (DoesRayHitWall(list_all_directions[i]))
            {
                is_in_wall = true;
                vector_wall_to_box_base = list_all_directions[i] * -1;
                return;
            }
        }

        is_in_wall = false;
        vector_wall_to_box_base = Vector3.zero;
    }

    Vector3 vector_wall_to_box_base;

    /// <summary>
    /// The ray is one unit long, but only a hit under 0.65 counts: the half-width of 0.5 plus a
    /// small margin, so just a touching face qualifies.
    /// </summary>
    private bool DoesRayHitWall(Vector3 _direction)
    {
        Ray ray_aux = new Ray(Center, _direction);
        RaycastHit ray_hit;

        LayerMask layer = 1 << LayerMask.NameToLayer("IslandTerrain");

        if (Physics.Raycast(ray_aux, out ray_hit, 1.0f, layer))
        {
            if (ray_hit.distance < 0.65f)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    #endregion

    public void RelocateBox()
    {
        Singleton.Instance.RelocateBoxManager.RelocateBox(root_transform.gameObject);
    }

    /// <summary>
    /// Walks every box GetBoxesAround reports, clears any root that points here, and recurses so
    /// that a whole chain hanging from this box becomes unrooted. Copying into a local list keeps
    /// the walk independent of the collection the manager returns.
    /// </summary>
    public void CheckBoxesRootedToMeAndSetNull()
    {
        List<SBaseBox> rooted_boxes = new List<SBaseBox>();
        rooted_boxes.AddRange(Singleton.Instance.StickyBoxManager.GetBoxesAround(this));

        for (int i = 0; i < rooted_boxes.Count; i++)
        {
            if (rooted_boxes[i].RootedBox == this)
            {
                rooted_boxes[i].RootedBox = null;
                rooted_boxes[i].CheckBoxesRootedToMeAndSetNull();
            }
        }
    }

    /// <summary>
    /// Position is restored in local space but rotation in world space, matching how Awake and the
    /// load methods store them.
    /// </summary>
    public void ResetBoxToInitialPos()
    {
        this.transform.localPosition = local_start_pos;
        this.transform.rotation = local_start_rot;
    }

    /// <summary>
    /// Clears the root field directly, so no root event fires. It needs a MeshRenderer on the box
    /// or a child: a visible box is marked under water and relocated, and a hidden one snaps back
    /// to its start pose.
    /// </summary>
    public virtual void CheckIfWater()
    {
        if (rooted_box != null)
        {
            rooted_box = null;
        }

        if (GetComponentInChildren<MeshRenderer>().enabled)
        {
            under_water = true;
            RelocateBox();
        }
        else
        {
            ResetBoxToInitialPos();
        }
    }

    /// <summary>
    /// Fills DataToSave rather than box_data, so subclass records get the base fields too: initial
    /// pose, current transform, state and rigidbody data, in that order, before and after
    /// PrepareToSave.
    /// </summary>
    public virtual void SaveElement()
    {
        SBaseBoxData box_data_checked = ((SBaseBoxData)(DataToSave));

        if (box_data_checked == null)
        {
            Debug.LogError("Box data NULL in SaveElement SBaseBox");
            return;
        }

        box_data_checked.transform_data.SetInitialLocalTransform(local_start_pos, local_start_rot);
        box_data_checked.transform_data.SetAsTransform(transform);

        box_data_checked.PrepareToSave(this.transform);

        box_data_checked.box_state = actual_state;
        box_data_checked.rigidbody_data.SetAsRigidbody(MyRigidbody);
    }

    /// <summary>
    /// Only boxes with an SGUID load. The saved record replaces box_data, and the state and
    /// rigidbody are restored from it. A missing record is replaced by fresh default data and
    /// logged with the parent generator's name.
    /// </summary>
    public virtual void LoadElement()
    {
        if (GetComponent<SGUID>() != null)
        {
            box_data = (SBaseBoxData)Singleton.Instance.SaveManager.GetSaveDataFromGUID(GetComponent<SGUID>().GUID);
            if (box_data != null)
            {
                actual_state = box_data.box_state;
                box_data.rigidbody_data.SetRigidbodyAsData(MyRigidbody);
            }
            else
            {
                box_data = new SBaseBoxData();
                string diag = string.Empty;
                if (GetComponentInParent<IslandGenerator>() != null)
                {
                    diag = GetComponentInParent<IslandGenerator>().name;
                }
                Debug.LogError("Box data NULL in LoadElement SBaseBox " + this.name + diag);
                Debug.LogError("Box data Created");
            }

            // Unity cannot start a coroutine on an inactive object, so an inactive box gets no
            // delayed wall probe.
            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(CheckWallDelayed());
            }
        }
    }

    /// <summary>
    /// Only a box that starfall had activated takes its saved transform and start pose; any other
    /// box keeps its scene placement.
    /// </summary>
    public virtual void PlaceAsLoaded(bool _called_from_base = true)
    {
        if(box_data != null)
        {
            if (box_data.is_starfall_activated)
            {
                box_data.transform_data.SetObjectAsData(this.transform);
                local_start_pos = (Vector3)box_data.transform_data.initial_local_pos_element;
                local_start_rot = (Quaternion)box_data.transform_data.initial_rot_element;
            }
        }
        else
        {
            Debug.LogError("Box Data in PlaceAsLoaded is NULL");
        }
       
    }

    public virtual void CustomLogicAfterLoadAndBoxPlaced()
    {
        this.CustomPlacement(true);
    }

    /// <summary>
    /// Re-runs the wall probe 0.25 seconds after loading.
    /// </summary>
    private IEnumerator CheckWallDelayed()
    {
        yield return new WaitForSeconds(0.25f);
        CheckIfPlacedInWall();
    }

    /// <summary>
    /// Takes the other record as this box's data and its start pose from the record's initial
    /// transform; the casts need those stored values to be a Vector3 and a Quaternion.
    /// </summary>
    public virtual void SetDataAsOtherBox(SBaseBoxData _other_data)
    {
        box_data = _other_data;
        local_start_pos = (Vector3)box_data.transform_data.initial_local_pos_element;
        local_start_rot = (Quaternion)box_data.transform_data.initial_rot_element;
    }

    /// <summary>
    /// The switch is set on the player character's object before the event is posted there, so the
    /// event plays the variant chosen by SwitchBoxTypeSound.
    /// </summary>
    public void LaunchSoundEvent()
    {
        AkSoundEngine.SetSwitch("SBoxType", SwitchBoxTypeSound, Singleton.Instance.CharacterController.gameObject);
        AkSoundEngine.PostEvent("EBoxPickAndDrop", Singleton.Instance.CharacterController.gameObject);
    }
}
