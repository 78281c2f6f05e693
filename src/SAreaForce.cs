/*
 * Lifts and pushes rigidbodies above a wind box: each frame Update casts short rays from the wind
 * box centre along this object's up axis, and a box or the player found there goes to
 * OnWindZoneEnter. That method sets locked and current_rigidbody and starts the
 * ObjectGotToHoverPos coroutine, which carries the body to hover_point and holds it there.
 * CheckBoundsObject and ReleaseHoveredObj let the body go, and ResetAreaForce clears the shared
 * state. When the wind box lies upside down, WindBoxToHoverDistance instead raises the wind box
 * itself off the surface below. CheckBoxesOnTopWhileGoingUp gathers boxes stacked on a lifted body
 * so they travel with it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SAreaForce : MonoBehaviour
{
    /// <summary>
    /// Recomputed at the start of every Update from the parent position, so it follows the wind box
    /// as it moves or turns.
    /// </summary>
    public Vector3 HoverPoint { get { return hover_point; } }

    /// <summary>
    /// True once the held body has arrived. ObjectGotToHoverPos, WindBoxToHoverDistance,
    /// TreatAsIfHoveredAtMaxHeight and CheckBoxesAfterLoad set it, and ResetAreaForce clears it.
    /// </summary>
    public bool ReachedTop { get { return reached_top; } set { reached_top = value; } }

    /// <summary>
    /// While true, OnWindZoneEnter turns every body away, so a new body is taken only after the
    /// current one is released or the lock is cleared.
    /// </summary>
    public bool Locked { get { return locked; } set { locked = value; } }

    /// <summary>
    /// The body being carried or held: a box rigidbody or the player's. It is null when the area is
    /// free.
    /// </summary>
    public Rigidbody CurrentRigidbody { get { return current_rigidbody; } set { current_rigidbody = value; } }

    /// <summary>
    /// When false, OnWindZoneEnter returns at once and CheckIfUpsideDownBehaviour is not started
    /// from Update.
    /// </summary>
    public bool IsWindAreaActive { get { return active; } set { active = value; } }

    public SWindBox WindBox { get{ return wind_box_logic; } }

    [SerializeField]
    private int level_height = 6;
    [SerializeField]
    private float force;
    [SerializeField]
    private Transform parent;

    private LayerMask ignore_layer;
    private LayerMask collision_layer;
    private Vector3 hover_point;
    [SerializeField]
    private bool reached_top;
    private bool is_stuck;
    private Vector3 ground_point;
    private Vector3 push_dir;
    [SerializeField]
    private bool locked;
    private Rigidbody current_rigidbody;
    /// <summary>
    /// Box logic of the wind box itself; it supplies the wind box's centre, root and sticky links.
    /// </summary>
    private SBaseBox box_logic;
    private Collider my_collider;
    private SWindBox wind_box_logic;
    /// <summary>
    /// Set by CheckBoxesAfterLoad when a restored box is found already held. Update then checks
    /// that box's bounds every frame and releases it once it drifts out, without running the hover
    /// coroutine.
    /// </summary>
    private bool after_load;
    /// <summary>
    /// Set for 0.1 s after a stuck player is dropped, so Update skips the ray scan that would grab
    /// the player again at once.
    /// </summary>
    private bool on_cooldown;
    private bool active = true;
    /// <summary>
    /// Handle of the running ObjectGotToHoverPos coroutine, kept so StopHoverCoroutine can stop it
    /// before another one starts.
    /// </summary>
    private IEnumerator object_to_hover_routine;

    private bool ray_hit_something;
    private Ray my_ray_down;
    private RaycastHit ray_hit_down;
    private Ray my_ray;
    private RaycastHit ray_hit;
    /// <summary>
    /// Shared by SimpleRayWindZoneCheck and CheckThereIsNothingBetweenObjectAndWindbox.
    /// RayCastCheckBetweenBox reads whatever the last ray left in it.
    /// </summary>
    private RaycastHit check_box_between_raycast = new RaycastHit();
    /// <summary>
    /// Bodies stacked on the held or lifted body, rebuilt by CheckBoxesOnTopWhileGoingUp.
    /// ReleaseHoveredObj drops them and clears the list.
    /// </summary>
    private Rigidbody[] other_rbs;
    private RaycastHit going_up_ray_cast_hit;
    private Ray my_lift_box_ray = new Ray();

    [SerializeField]
    private LayerMask upsidedown_ray_layer;
    private Ray upsidedown_ray = new Ray();
    private RaycastHit upsidedown_ray_hit = new RaycastHit();
    private GameObject current_hit_go = null;
    /// <summary>
    /// Height of the last surface the upside-down wind box levitated from. Starting at infinity
    /// makes the first hit count as new, and hits within 0.0001 of it do not restart the
    /// levitation.
    /// </summary>
    private float current_hit_go_height = Mathf.Infinity;
    private Vector3 temp_origin_ray;
    private RaycastHit ray_hit_top_check;
    /// <summary>
    /// Handle of the running WindBoxToHoverDistance coroutine.
    /// </summary>
    private IEnumerator levitate_wind_box_routine;

    private void Awake()
    {
        my_collider = GetComponent<Collider>();
        box_logic = parent.GetComponent<SBaseBox>();
        wind_box_logic = parent.GetComponent<SWindBox>();
    }

	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Example: with level_height 6, this object's up equal to world up and the parent at
        // (0,0,0), hover_point is (0,3,0). When tilted, the point swings along the tilted axis.
        ground_point = parent.transform.position;
        hover_point = ground_point + ((transform.up) * ((0.5f) * level_height));

        // ------------ IF IS UPSIDEDOWN ------------ // 
        if (wind_box_logic.CantLift && !reached_top)
            return;

        // Upside-down handling runs only in the box's normal state. The early return above keeps a
        // wind box that another one marked CantLift idle until it has reached the top.
        if (box_logic.actual_state == SBaseBox.BOX_STATE.NORMAL)
        {
            // A dot below -0.98 means up points within about 11 degrees of straight down. A locked
            // area is already holding or lifting, so it is left alone.
            if (Vector3.Dot(transform.up, Vector3.up) < -0.98f && active && !locked)
            {
                CheckIfUpsideDownBehaviour();
            }

            // Keeps tracking the surface below for as long as the wind box lifts itself, even
            // after it stops pointing down.
            if (wind_box_logic.LiftingMyself)
            {
                UpsideDownUpdate();
            }
        }
        // ------------------------------------------ //

        if (on_cooldown)
            return;

        // Skipped while the cooldown runs, so a player just released is not caught by the next
        // ray.
        UpdateObjectRayCheck();

        if (after_load)
        {
            // After a load no coroutine holds the box, so this per-frame bounds test is what lets
            // it go; after_load stays set until the box leaves the column.
            if (current_rigidbody != null)
            {
                // CheckBoundsObject already releases the body when it returns true. The release
                // call below then finds current_rigidbody null and does nothing.
                bool check = CheckBoundsObject(current_rigidbody, false);
                if (check)
                {
                    after_load = false;
                    ReleaseCurrentRBHoveredObj();
                }
            }
        }
    }

    /// <summary>
    /// Single entry point for the per-frame ray scan; the scan tests the four sides before the
    /// middle.
    /// </summary>
    private void UpdateObjectRayCheck()
    {
        // SIDES -> MIDDLE (WHEN STICKED CHECKS FROM MIDDLE)
        RayCastCheckBetweenBox();
    }

    /// <summary>
    /// Scans a cross of five upward rays over the wind box, so a body only partly over it is still
    /// found. Each ray's hit is handled by SimpleRayWindZoneCheck. Afterwards the held body is
    /// released when no ray handed in a body and the central ray, cast last, hit nothing.
    /// </summary>
    private void RayCastCheckBetweenBox()
    {
        if (current_rigidbody != null)
        {
            // A held player is tracked by the hover coroutine and its own bounds checks, so the
            // ray scan is skipped entirely.
            if (current_rigidbody.transform.CompareTag("Player"))
            {
                return;
            }
        }

        // Reset before the scan; only a ray that hands a body to OnWindZoneEnter sets it.
        ray_hit_something = false;

        // Offsets of 0.4 units along the wind box's right and forward axes, then the centre.
        SimpleRayWindZoneCheck(wind_box_logic.transform.right * 0.4f);
        SimpleRayWindZoneCheck(-wind_box_logic.transform.right * 0.4f);

        SimpleRayWindZoneCheck(wind_box_logic.transform.forward * 0.4f);
        SimpleRayWindZoneCheck(-wind_box_logic.transform.forward * 0.4f);

        SimpleRayWindZoneCheck(Vector3.zero);

        // Here check_box_between_raycast holds the central ray's result. A ray that hits the held
        // body returns early without setting ray_hit_something, so the collider test is what keeps
        // a body still above the centre from being dropped. Upside-down wind boxes keep their
        // body.
        if (!ray_hit_something && CurrentRigidbody != null && !check_box_between_raycast.collider && !wind_box_logic.IsUpsideDown)
        {
            ReleaseCurrentRBHoveredObj();
        }
    }

    /// <summary>
    /// Casts one ray 2.5 units along this object's up, from the wind box centre plus _p, on the
    /// WalkableCantPlaceObjects and Character layers, and reacts to the first thing hit.
    /// </summary>
    private void SimpleRayWindZoneCheck(Vector3 _p)
    {
        Debug.DrawRay(wind_box_logic.Center + _p, transform.up * 2.5f);
        if (Physics.Raycast(wind_box_logic.Center + _p, transform.up, out check_box_between_raycast, 2.5f, (1 << LayerMask.NameToLayer("WalkableCantPlaceObjects")) | (1 << LayerMask.NameToLayer("Character"))))
        {
            // When another box is above, the held body is released with fixed-structure treatment
            // and the new box is offered to OnWindZoneEnter. A hit on the held body itself changes
            // nothing.
            if (check_box_between_raycast.transform.GetComponent<SBaseBox>() != null)
            {
                // IF ITS THE SAME BOX
                if (check_box_between_raycast.transform.GetComponent<Rigidbody>() == CurrentRigidbody)
                    return;

                // Unlocked first, because OnWindZoneEnter refuses everything while locked.
                locked = false;
                ReleaseCurrentRBHoveredObj(true);
                OnWindZoneEnter(check_box_between_raycast.transform.GetComponent<Collider>());
                ray_hit_something = true;
            }
            else if (check_box_between_raycast.transform.CompareTag("Player"))
            {
                // Dot from -0.01 to 0.5 means the axis points between level and about 30 degrees
                // above horizontal. At that tilt the player is taken only within 1.5 units; at
                // other tilts, anywhere along the 2.5-unit ray.
                if (Vector3.Dot(transform.up, Vector3.up) >= -0.01f && Vector3.Dot(transform.up, Vector3.up) < 0.5f)
                {
                    if (check_box_between_raycast.distance < 1.5f)
                    {
                        OnWindZoneEnter(check_box_between_raycast.transform.GetComponent<Collider>());
                        ray_hit_something = true;
                    }
                }
                else
                {
                    OnWindZoneEnter(check_box_between_raycast.transform.GetComponent<Collider>());
                    ray_hit_something = true;
                }
            }
            else if (check_box_between_raycast.transform.name == "bridge_01")
            {
                // CONTROLLING OBJECTS
                if (CurrentRigidbody != null)
                    if (CurrentRigidbody.transform.CompareTag("Player"))
                        return;

                // INSTANCES
                if (CurrentRigidbody != null)
                {
                    // A bridge hit releases the held body unless the bridge lies in that body's
                    // own hierarchy, in which case the ray is only seeing the held object itself.
                    Transform[] rb_controled_transform = CurrentRigidbody.transform.GetComponentsInChildren<Transform>();
                    for (int i = 0; i < rb_controled_transform.Length; i++)
                    {
                        if (rb_controled_transform[i] == check_box_between_raycast.transform)
                            return;
                    }
                }

                locked = false;
                ReleaseCurrentRBHoveredObj();
            }
        }
    }

    /// <summary>
    /// Returns true only when the central upward ray, up to 2.5 units, first hits some object other
    /// than _r; a miss or a hit on _r returns false. OnWindZoneEnter refuses the body when this is
    /// true. It overwrites check_box_between_raycast.
    /// </summary>
    private bool CheckThereIsNothingBetweenObjectAndWindbox(Rigidbody _r)
    {
        if (Physics.Raycast(wind_box_logic.Center, transform.up, out check_box_between_raycast, 2.5f, (1 << LayerMask.NameToLayer("WalkableCantPlaceObjects")) | (1 << LayerMask.NameToLayer("Character"))))
        {
            if (_r.transform.gameObject != check_box_between_raycast.transform.gameObject)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Decides whether a body entering the wind may be taken, and how. The guards run in order and
    /// each refuses the body: inactive area, area already locked, no rigidbody, or another object
    /// first on the central ray. Bodies are handled only while up is not close to straight down
    /// (dot at least -0.9). The player is lifted, boxes are lifted or pushed, and any other
    /// rigidbody only has its velocity turned along up.
    /// </summary>
    public void OnWindZoneEnter(Collider _other)
    {
        if (!active)
            return;

        if (locked)
            return;

        Rigidbody _rb = _other.GetComponent<Rigidbody>();

        if (_rb == null)
            return;

        if (CheckThereIsNothingBetweenObjectAndWindbox(_rb))
            return;

        if (Vector3.Dot(transform.up, Vector3.up) >= -0.9f)
        {
            // An upside-down wind box is busy lifting itself and is not taken by another area.
            if (_rb.GetComponent<SWindBox>() && _rb.GetComponent<SWindBox>().IsUpsideDown)
                return;

            if (_other.CompareTag("Player"))
            {
                // A player who is carrying something, or who is in any state other than normal,
                // falling or parachuting, is not lifted.
                if (Singleton.Instance.CharacterManager.EquipManager.HasObjectEquipped)
                    return;

                if(Singleton.Instance.CharacterManager.ActualState.MyState != SCharacterBaseState.CHARACTER_STATE.NORMAL
                   && Singleton.Instance.CharacterManager.ActualState.MyState != SCharacterBaseState.CHARACTER_STATE.FALL
                   && Singleton.Instance.CharacterManager.ActualState.MyState != SCharacterBaseState.CHARACTER_STATE.PARACHUTE)
                {
                    return;
                }

                // The player is lifted only when up points level or higher (dot at least -0.01); a
                // downward-tilted wind box ignores the player.
                if (Vector3.Dot(transform.up, Vector3.up) >= -0.01f)
                {
                    // Another area already holds the player; this check keeps two areas from
                    // running coroutines on the same body.
                    if (Singleton.Instance.CharacterController.AffectedByWindBox)
                        return;

                    // Locked before the coroutine starts, so rays later in the same frame cannot
                    // hand in a second body.
                    locked = true;
                    // INITIALIZE PARAMETERS
                    Singleton.Instance.CharacterController.isHovering = true;
                    // The lift plays as parachute flight: a player not yet parachuting is switched
                    // into that state, and one already parachuting has its sub-state forced to
                    // flying.
                    if (Singleton.Instance.CharacterManager.ActualState.MyState != SCharacterBaseState.CHARACTER_STATE.PARACHUTE)
                    {
                        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.PARACHUTE);
                    }
                    else
                    {
                        if ((Singleton.Instance.CharacterManager.ActualState) is SCharacterStateParachute)
                        {
                            SCharacterStateParachute actual_state = (Singleton.Instance.CharacterManager.ActualState) as SCharacterStateParachute;
                            actual_state.ChangeParachuteState(SCharacterStateParachute.PARACHUTESTATE.FLYING);
                            Singleton.Instance.CharacterController.VelOnce2 = false;
                        }
                    }
                    Singleton.Instance.CharacterController.CanGlide = false;
                    // Gravity is off so that only the coroutine's velocity moves the player.
                    Singleton.Instance.CharacterController.UseGravity(false);
                    Singleton.Instance.CharacterController.AffectedByWindBox = true;
                    reached_top = false;

                    StopHoverCoroutine();
                    // Any earlier hover coroutine is stopped first so that only one drives a body.
                    // The player's Rigidbody is passed with isPlayer set to true.
                    object_to_hover_routine = ObjectGotToHoverPos(Singleton.Instance.CharacterController.GetComponent<Rigidbody>(), true);
                    StartCoroutine(object_to_hover_routine);

                    current_rigidbody = Singleton.Instance.CharacterController.MyRigibody;
                }
            }
            else if (_other.GetComponentInChildren<SBaseBox>())
            {
                // A box rooted to some other support is treated as already held at the top instead
                // of being carried. This happens when the nearest walkable object along up from
                // the wind box centre is at least 2 units away (a miss counts as 99) and the box
                // is not falling.
                if (_other.GetComponentInChildren<SBaseBox>().RootedBox != null)
                {
                    float check_distance = GetRayCheckDistance();
                    if (_other.GetComponentInChildren<SBaseBox>().RootedBox != box_logic
                        && check_distance >= 2.0f
                        && !_other.GetComponentInChildren<SBaseBox>().IsFalling())
                    {
                        TreatAsIfHoveredAtMaxHeight(_other.GetComponentInChildren<SBaseBox>());
                        return;
                    }
                }

                // Boxes stuck to a stick wall, and sticky boxes stuck to a wall, stay put.
                if (_other.GetComponentInChildren<SBaseBox>().IsStickedToStickWall)
                    return;

                if (_other.GetComponentInChildren<SStickyBox>() != null)
                    if (_other.GetComponentInChildren<SStickyBox>().IsStickedToWall)
                        return;

                // For wind boxes tilted away from vertical (dot at most 0.9), a box is pushed only
                // if nothing rides on it, it has no root, and CheckSideWaysWindboxShouldPush finds
                // its way clear.
                if (Vector3.Dot(transform.up, Vector3.up) <= 0.9f)
                {
                    if (CheckBoxesOnTopWhileGoingUp(_rb, 0.1f).Length > 0 || _other.GetComponentInChildren<SBaseBox>().RootedBox != null || CheckSideWaysWindboxShouldPush(_other.GetComponentInChildren<SBaseBox>()) == false)
                        return;
                }

                // Island terrain and island generators are not taken.
                if (_rb && _other.gameObject.layer != LayerMask.NameToLayer("IslandTerrain") && !_other.gameObject.CompareTag("IslandGenerator"))
                {
                    if (_rb.GetComponentInChildren<SBaseBox>() != null)
                    {
                        // A box being pulled is left alone. A box held by another area is taken
                        // over only when this wind box is tilted (dot between -0.9 and 0.8), and
                        // the other area releases it first; otherwise it stays with its current
                        // area.
                        if (_rb.GetComponentInChildren<SBaseBox>().actual_state == SBaseBox.BOX_STATE.PULL)
                            return;
                        else if (_rb.GetComponentInChildren<SBaseBox>().actual_state == SBaseBox.BOX_STATE.AFFECTED_BY_WIND)
                        {
                            if (CheckIfPushBehaviour(_rb))
                            {
                                _rb.GetComponentInChildren<SBaseBox>().WindAreaAffecting.ReleaseCurrentRBHoveredObj();
                            }
                            else
                                return;
                        }
                    }

                    // Starts a fresh rise: reached_top is false, the area is locked, and the
                    // coroutine owns the box until it is released.
                    reached_top = false;

                    locked = true;
                    StopHoverCoroutine();
                    object_to_hover_routine = ObjectGotToHoverPos(_rb);
                    StartCoroutine(object_to_hover_routine);

                    current_rigidbody = _rb;
                }
            }
            else if (_other.attachedRigidbody != null)
            {
                // Bodies without box logic keep their speed but are redirected along up. For
                // example, a body moving sideways at 4 units/s leaves at 4 units/s along this
                // object's up.
                float vel;
                vel = _other.attachedRigidbody.velocity.magnitude;
                _other.attachedRigidbody.velocity = transform.up.normalized * vel;
            }
        }
    }

    /// <summary>
    /// Sets the flags that ObjectGotToHoverPos sets on arrival and tells the box it is held,
    /// without starting the coroutine, so the box is parked where it is.
    /// </summary>
    public void TreatAsIfHoveredAtMaxHeight(SBaseBox _box)
    {
        // NOT EXECUTE COROUTINE BUT EXECUTE ENOUGH COMMANDS TO REACH TOP OF THE WINDBOX EVLEVATOR
        this.reached_top = true;
        this.locked = true;
        _box.AffectedByWind(this, true);
        this.current_rigidbody = _box.GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Returns false when a walkable or terrain collider lies within 0.7 units of the box centre
    /// along this object's up, or when the box is this wind box's own root. Otherwise returns true.
    /// </summary>
    private bool CheckSideWaysWindboxShouldPush(SBaseBox _base_box)
    {
        RaycastHit _on_top_check;
        _on_top_check = new RaycastHit();
        if (Physics.Raycast(_base_box.Center, transform.up, out _on_top_check, 0.7f, (1 << LayerMask.NameToLayer("WalkableCantPlaceObjects") | (1 << LayerMask.NameToLayer("IslandTerrain")))))
        {
            return false;
        }

        if (box_logic.RootedBox != null && box_logic.RootedBox == _base_box)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// True when the wind box is upside down and the surface below its centre is 2.5 units away,
    /// within 0.15. The 99 returned on a miss fails the test.
    /// </summary>
    public bool IsUpsideDownInFixedPosition()
    {
        if (wind_box_logic.IsUpsideDown && Mathf.Abs(GetRayCheckDistanceDown() - 2.5f) < 0.15f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Distance from the wind box centre along this object's up to the first walkable or terrain
    /// collider within 3.5 units, or 99 when there is none. When the box is upside down, this axis
    /// points at the ground.
    /// </summary>
    private float GetRayCheckDistanceDown()
    {
        my_ray_down.origin = box_logic.Center;
        my_ray_down.direction = transform.up.normalized;
        LayerMask check_mask = (1 << LayerMask.NameToLayer("WalkableCantPlaceObjects") | (1 << LayerMask.NameToLayer("IslandTerrain")));
        if (Physics.Raycast(my_ray_down, out ray_hit_down, 3.5f, check_mask))
        {
            return ray_hit_down.distance;
        }
        else
        {
            return 99.0f;
        }
    }

    /// <summary>
    /// Same measurement as GetRayCheckDistanceDown but against walkable objects only; 99 again
    /// means nothing within 3.5 units. It reuses the my_ray and ray_hit fields.
    /// </summary>
    private float GetRayCheckDistance()
    {
        Vector3 new_pos = transform.position;
        new_pos += (-transform.up * GetComponent<Collider>().bounds.extents.y);

        my_ray.origin = box_logic.Center;
        my_ray.direction = transform.up.normalized;
        if (Physics.Raycast(my_ray, out ray_hit, 3.5f, (1 << LayerMask.NameToLayer("WalkableCantPlaceObjects"))))
        {
            return ray_hit.distance;
        }
        else
        {
            return 99.0f;
        }
    }

    /// <summary>
    /// Tells whether _go is the first collider hit along up from the parent within 20 units on
    /// collision_layer. A miss also returns true.
    /// </summary>
    private bool CheckIfAffectsDirectly(GameObject _go)
    {
        my_ray.origin = parent.position;
        my_ray.direction = transform.up.normalized;
        if (Physics.Raycast(my_ray, out ray_hit, 20f, collision_layer))
        {
            if (ray_hit.transform.gameObject == _go)
            {
                return true;
            }
            else
                return false;
        }

        return true;
    }

    /// <summary>
    /// True when the axis points between about 53 degrees above and 64 degrees below horizontal:
    /// dot below 0.8 and above -0.9.
    /// </summary>
    private bool CheckIfPushBehaviour(Rigidbody _rb)
    {
        if (Vector3.Dot(transform.up, Vector3.up) < 0.8f && Vector3.Dot(transform.up, Vector3.up) > -0.9f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the held box to ordinary physics: releases it from the wind, lifts the constraints,
    /// and sets no drag, mass 1500 and angular drag 25. Only an unrooted box is made to fall under
    /// gravity; a rooted one keeps its kinematic state. The flag becomes the last argument of
    /// SetRootInStructure. Expects current_rigidbody to be set.
    /// </summary>
    private void ResetObjectRigidbody(bool _has_to_treat_release_box_fixed = false)
    {
        SBaseBox _box_logic = current_rigidbody.GetComponentInChildren<SBaseBox>();
        if (_box_logic != null)
        {
            _box_logic.ReleaseFromWind();
            current_rigidbody.constraints = RigidbodyConstraints.None;
            current_rigidbody.drag = 0;
            current_rigidbody.mass = 1500f;
            current_rigidbody.angularDrag = 25;
            // IF HASN'T STUCKED WITH A ROOT BOX (A BOX THAT ONLY SUPPORTS WINDBOXES AND KEEPS THEM FIXED IN POSITION)
            if (_box_logic.RootedBox == null)
            {
                _box_logic.DoFall();
                current_rigidbody.isKinematic = false;
                current_rigidbody.useGravity = true;
            }

            if (!_has_to_treat_release_box_fixed)
            {
                Singleton.Instance.StickyBoxManager.SetRootInStructure(_box_logic, false, false, false);
            }
            else
            {
                Singleton.Instance.StickyBoxManager.SetRootInStructure(_box_logic, false, false, true);
            }
        }
    }

    /// <summary>
    /// Clears every per-body flag and stops the hover coroutine. The levitation coroutine keeps
    /// running.
    /// </summary>
    public void ResetAreaForce()
    {
        reached_top = false;
        locked = false;
        current_rigidbody = null;
        is_stuck = false;
        StopHoverCoroutine();
    }

    /// <summary>
    /// Releases _rb and returns true once it leaves the column above the wind box; otherwise
    /// returns false. For boxes the test point is position + up*0.5 + down*0.5: the position itself
    /// when the box is upright, one unit lower when it is upside down. A wind box pointing at or
    /// below horizontal (dot at most -0.05) does not release here.
    /// </summary>
    private bool CheckBoundsObject(Rigidbody _rb, bool _isPlayer)
    {
        Vector3 _current_pos = _rb.position;
        if (!_isPlayer)
        {
            _current_pos = _rb.position + _rb.transform.up * 0.5f + Vector3.down * 0.5f;
        }

        // Near vertical: the body is released when it is more than the collider's x half-extent
        // plus 0.1 away horizontally, or more than 0.2 above hover_point. A half-extent of 0.5
        // gives a radius of 0.6.
        if (Vector3.Dot(transform.up, Vector3.up) > 0.8f)
        {
            if (TGScriptUtils.DistanceIgnoringYValue(_current_pos, hover_point) > GetComponent<Collider>().bounds.extents.x + 0.1f)
            {
                ReleaseHoveredObj(_rb);
                return true;
            }
            else if (_current_pos.y > hover_point.y + 0.2f)
            {
                ReleaseHoveredObj(_rb);
                return true;
            }
        }
        else if (Vector3.Dot(transform.up, Vector3.up) > -0.05f && Vector3.Dot(transform.up, Vector3.up) < 0.8f)
        {
            // Tilted: in local space, hover_point is moved to the body's local height, giving the
            // point on the wind axis level with the body.
            Vector3 local_hover = Vector3.zero;
            Vector3 local_rb = Vector3.zero;
            local_hover = transform.InverseTransformPoint(hover_point);
            local_rb = transform.InverseTransformPoint(_current_pos);
            local_hover.y = local_rb.y;
            Vector3 point_local_to_world = transform.TransformPoint(local_hover);

            // The player is released when more than 0.7 off the axis in the world XZ plane, or on
            // reaching the hover height along the axis. The pushed flag is cleared first.
            if (_isPlayer)
            {
                if (TGScriptUtils.DistanceIgnoringYValue(_current_pos, point_local_to_world) > 0.7f || local_hover.y >= transform.InverseTransformPoint(hover_point).y)
                {
                    Singleton.Instance.CharacterController.PushedSideWaysWind = false;
                    ReleaseHoveredObj(_rb);
                    return true;
                }
            }
            else
            {
                // Boxes are released when more than 0.5 off the axis, measured in local space, or
                // on reaching the hover height.
                if (Vector3.Distance(transform.InverseTransformPoint(_current_pos), local_hover) > 0.5f || local_hover.y >= transform.InverseTransformPoint(hover_point).y)
                {
                    ReleaseHoveredObj(_rb);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Ends the hold on _rb: stops the hover coroutine, then either restores the player's glide and
    /// wind flags or resets the box and the boxes stacked on it, and finally clears the area's
    /// state.
    /// </summary>
    public void ReleaseHoveredObj(Rigidbody _rb, bool _has_to_treat_release_box_fixed = false)
    {
        StopHoverCoroutine();
        if (_rb.CompareTag("Player"))
        {
            Singleton.Instance.CharacterController.CanGlide = true;
            Singleton.Instance.CharacterController.isHovering = false;
            Singleton.Instance.CharacterController.AffectedByWindBox = false;
        }
        else
        {
            ResetObjectRigidbody(_has_to_treat_release_box_fixed);
            if (other_rbs != null)
            {
                for (int i = 0; i < other_rbs.Length; i++)
                {
                    // A null entry, such as a stacked box destroyed while being carried, is logged
                    // and skipped so the loop goes on.
                    if (other_rbs[i] == null)
                    {
                        Debug.LogError("Secondary box lifted is null. This is a null check to avoid crash.");
                        continue;
                    }
                    other_rbs[i].useGravity = true;
                    other_rbs[i].isKinematic = true;
                }
                other_rbs = null;
            }
        }

        ResetAreaForce();
    }

    /// <summary>
    /// Release helper for callers that do not hold the body reference; it does nothing while the
    /// area is free.
    /// </summary>
    public void ReleaseCurrentRBHoveredObj(bool _has_to_treat_release_box_fixed = false)
    {
        if (current_rigidbody != null)
        {
            ReleaseHoveredObj(current_rigidbody, _has_to_treat_release_box_fixed);
        }
    }

    /// <summary>
    /// Stops the stored hover coroutine, if one was started. It is called before every new start so
    /// that no two run on this area.
    /// </summary>
    public void StopHoverCoroutine()
    {
        if (object_to_hover_routine != null)
        {
            StopCoroutine(object_to_hover_routine);
        }
    }

    /// <summary>
    /// Coroutine that carries _rb to hover_point and holds it there, one physics step per loop.
    /// While rising, a near-vertical wind box eases the body's velocity toward the hover point, and
    /// a tilted one pushes it along up at force. After each step, ReachedTopCheck and IsStuckCheck
    /// update the phase. At the top, a box is parked kinematic and asleep and a player is kept
    /// still, while CheckBoundsObject runs every step. The loop ends when a check releases the
    /// body.
    /// </summary>
    private IEnumerator ObjectGotToHoverPos(Rigidbody _rb, bool isPlayer = false)
    {
        Vector3 initial_vel = _rb.velocity;
        Vector3 middle_pos_of_box = _rb.position;
        if (!isPlayer)
        {
            middle_pos_of_box = _rb.position + _rb.transform.up * 0.5f + Vector3.down * 0.5f;
            Singleton.Instance.StickyBoxManager.SetRootInStructure(_rb.GetComponentInChildren<SBaseBox>(), true, true, true);
            _rb.GetComponentInChildren<SBaseBox>().RootedBox = null;
            _rb.mass = 1000000;
            _rb.angularDrag = 10000;
        }
        Singleton.Instance.CharacterController.PushedSideWaysWind = false;
        // Initial direction; recomputed every step while rising.
        Vector3 dir = hover_point - middle_pos_of_box;
        Vector3 final_vel = transform.up;
        Vector3 counter_vector = -initial_vel;
        counter_vector.y = 0;
        _rb.useGravity = false;
        _rb.isKinematic = false;

        float time_started = Time.time;
        Quaternion start_rot;
        // The target rotation lines the box up with the wind box's forward axis. The player's
        // rotation is not touched.
        start_rot = TGScriptUtils.GetAlignedRotationWithVector(_rb.rotation, parent.transform.forward, false);

        bool first_time_reach_top = false;
        other_rbs = null;

        if (_rb.GetComponentInChildren<SBaseBox>() != null)
        {
            _rb.GetComponentInChildren<SBaseBox>().AffectedByWind(this);
        }

        while (true)
        {
            // A destroyed body ends the coroutine and frees the area.
            if (_rb == null)
            {
                ResetAreaForce();
                break;
            }

            // FIRST RESET WHILE LOOP MOVEMENT PARAMETERS
            if (!reached_top)
            {
                // Drag is cleared while rising because the parked phase sets it to 100.
                _rb.drag = 0;
                if (!isPlayer)
                {
                    middle_pos_of_box = _rb.position + _rb.transform.up * 0.5f + Vector3.down * 0.5f;
                }
                else
                {
                    middle_pos_of_box = _rb.position;
                }
                dir = hover_point - middle_pos_of_box;
            }

            // THEN UPDATE ROTATION WITH FIXEDUPDATE
            if (!isPlayer)
            {
                if (_rb.GetComponentInChildren<SBoxRayReceiver>() == null)
                {
                    // Boxes with a ray receiver keep their rotation; others turn toward start_rot
                    // at 40 degrees per second.
                    _rb.MoveRotation(Quaternion.RotateTowards(_rb.rotation, start_rot, Time.fixedDeltaTime * 40.0f));
                }
                float final_vel_y;
                // Vertical speed decays toward zero with a Lerp factor of deltaTime: at 0.02 it
                // loses 2 percent per step before the branches below set velocity.
                final_vel_y = Mathf.Lerp(_rb.velocity.y, 0, Time.deltaTime);
                _rb.velocity = new Vector3(_rb.velocity.x, final_vel_y, _rb.velocity.z);
            }

            // THEN UPDATE OBJECT MOVEMENT

            // REACHED TOP OF BOX
            if (reached_top)
            {
                // Parked: every step checks whether the body has left the column, and leaving ends
                // the coroutine.
                if (CheckBoundsObject(_rb, isPlayer))
                    break;

                if (!isPlayer)
                {
                    // High drag, kinematic mode, zero velocity and sleep pin the box in place,
                    // while mass and angular drag go back to their normal values.
                    _rb.drag = 100;
                    _rb.angularDrag = 25;
                    _rb.mass = 1500f;
                    _rb.constraints = RigidbodyConstraints.None;
                    current_rigidbody.isKinematic = true;
                    _rb.velocity = Vector3.zero;
                    _rb.Sleep();
                    // Runs once per arrival: the box and every box stacked on it are told they
                    // reached the top, and the stack is made kinematic.
                    if (!first_time_reach_top)
                    {
                        first_time_reach_top = true;
                        if (_rb.GetComponentInChildren<SBaseBox>() != null)
                        {
                            _rb.GetComponentInChildren<SBaseBox>().DoSomethingWhenReachedTopOfWindBox();
                        }
                        other_rbs = CheckBoxesOnTopWhileGoingUp(_rb, 0.025f);
                        for (int j = 0; j < other_rbs.Length; j++)
                        {
                            other_rbs[j].useGravity = true;
                            other_rbs[j].isKinematic = true;
                            other_rbs[j].Sleep();
                            if (other_rbs[j].GetComponentInChildren<SBaseBox>() != null)
                            {
                                other_rbs[j].GetComponentInChildren<SBaseBox>().DoSomethingWhenReachedTopOfWindBox();
                            }
                        }
                    }
                }
                else
                {
                    Singleton.Instance.CharacterController.CanGlide = true;
                    _rb.velocity = Vector3.zero;
                }
                reached_top = true;
                yield return new WaitForFixedUpdate();
            }
            else
            {
                // Near-vertical wind box: the body eases toward hover_point. Velocity moves toward
                // 1.5 times the remaining offset at a rate of deltaTime * hover_rise_speed, so it
                // slows on approach: 3 units short it aims at 4.5 units/s, 1 unit short at 1.5.
                if (Vector3.Dot(transform.up, Vector3.up) > 0.9f)
                {
                    if (_rb.useGravity)
                    {
                        _rb.useGravity = false;
                    }
                    // FIRST RISE MOVEMENT LOGIC
                    _rb.velocity = Vector3.Lerp(_rb.velocity, dir * 1.5f, Time.deltaTime * Singleton.Instance.CharacterController.hover_rise_speed);

                    
                    // Boxes stacked on the rising body become dynamic without gravity so they ride
                    // along. The lowest one is rooted to the rising body unless it already has a
                    // root, or the rising body is a wind box within about 25 degrees of upright.
                    other_rbs = CheckBoxesOnTopWhileGoingUp(_rb, 0.025f);
                    for (int i = 0; i < other_rbs.Length; i++)
                    {
                        other_rbs[i].useGravity = false;
                        other_rbs[i].isKinematic = false;
                        if (i == 0 && other_rbs[0].GetComponent<SBaseBox>().RootedBox == null)
                        {
                            // CHECK IF THE BOX ABOVE THAT MUST BE SUPPORTED BY A WIND BOX IS AN UPSIDEDOWN BOX
                            SWindBox _wind_box = _rb.GetComponent<SWindBox>();
                            if (_wind_box != null)
                            {
                                if (Vector3.Dot(_wind_box.transform.up, Vector3.up) < 0.9f)
                                {
                                    other_rbs[0].GetComponent<SBaseBox>().RootedBox = _rb.GetComponent<SBaseBox>();
                                }
                            }
                            else
                            {
                                other_rbs[0].GetComponent<SBaseBox>().RootedBox = _rb.GetComponent<SBaseBox>();
                            }
                        }
                    }

                    // END
                    if (isPlayer && TGScriptUtils.DistanceIgnoringYValue(_rb.transform.position, hover_point) > 1.0f)
                    {
                        // A player drifting more than 1 unit off hover_point horizontally is
                        // released, with speed capped at 5.
                        _rb.velocity = Vector3.ClampMagnitude(_rb.velocity, 5.0f);
                        ReleaseHoveredObj(_rb);
                        break;
                    }
                }
                else
                {
                    // Tilted wind box: velocity is blended toward up * force. Lerp clamps its
                    // factor to 1, so for boxes the velocity equals up * force from one second
                    // after the start. The player's factor is never smaller, and the pushed flag
                    // is also set.
                    if (!isPlayer)
                    {
                        _rb.velocity = Vector3.Lerp(_rb.velocity, final_vel * force, Time.time - time_started);
                    }
                    else
                    {
                        _rb.velocity = Vector3.Lerp(_rb.velocity, final_vel * force, Time.time * 1.5f - time_started);
                        Singleton.Instance.CharacterController.PushedSideWaysWind = true;
                        if (CheckBoundsObject(_rb, isPlayer))
                            break;
                    }
                }
                // The phase checks run after the physics step, so they see the moved body.
                yield return new WaitForFixedUpdate();

                // CHECK IF OBJECT IS UP (+Y) THAN BOX HEIGHT
                reached_top = ReachedTopCheck(_rb, time_started, isPlayer);
                // CHECK IF OBJECT IS STUCKED
                is_stuck = IsStuckCheck(_rb, time_started, isPlayer);
                // A stuck player stops and may glide again. The body is released only if it is
                // also outside the column, and a released player starts the short cooldown.
                if (is_stuck)
                {
                    if (isPlayer)
                    {
                        Singleton.Instance.CharacterController.CanGlide = true;
                        _rb.velocity = Vector3.zero;
                    }
                    if (CheckBoundsObject(_rb, isPlayer))
                    {
                        if (isPlayer)
                            StartCoroutine(StartCooldownRoutine());
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps on_cooldown set for 0.1 seconds of scaled time.
    /// </summary>
    private IEnumerator StartCooldownRoutine()
    {
        on_cooldown = true;
        yield return new WaitForSeconds(0.1f);
        on_cooldown = false;
    }

    /// <summary>
    /// Returns the column of rigidbodies stacked on _locked_rb, lowest first. It casts straight up
    /// from 0.5 units along the body's up, for 0.5 + _increase_ray_length units on the walkable
    /// layer, and recurses from each hit; two boxes stacked on the wind box give [lower, upper].
    /// The chain stops at a non-box, at a box stuck to a wall, or, for an upside-down wind box, at
    /// a box whose structure is fixed elsewhere. That last case also stops the levitation and roots
    /// this box.
    /// </summary>
    private Rigidbody[] CheckBoxesOnTopWhileGoingUp(Rigidbody _locked_rb, float _increase_ray_length = 0)
    {
        my_lift_box_ray.origin = _locked_rb.position + (_locked_rb.transform.up * 0.5f);
        my_lift_box_ray.direction = Vector3.up;
        // An empty array, not null, is returned on a miss or a stop, so callers can read Length
        // directly.
        Rigidbody[] to_return = new Rigidbody[0];
        Rigidbody current_rb = null; ;
        if (Physics.Raycast(my_lift_box_ray, out going_up_ray_cast_hit, 0.5f + _increase_ray_length, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects")))
        {
            if (going_up_ray_cast_hit.transform.GetComponent<SBaseBox>() != null)
            {
                if (going_up_ray_cast_hit.transform.GetComponent<SBaseBox>().IsStickedToStickWall)
                {
                    return to_return;
                }

                if (going_up_ray_cast_hit.transform.GetComponent<SBaseBox>() is SStickyBox)
                {
                    if (going_up_ray_cast_hit.transform.GetComponent<SStickyBox>().IsStickedToWall)
                    {
                        return to_return;
                    }

                    if (going_up_ray_cast_hit.transform.GetComponent<SStickyBox>().ListBoxesStickedToMe.Count > 0)
                    {
                        // For a sticky box with others stuck to it, the root of its whole
                        // structure decides.
                        SBaseBox _box_to_analyze = going_up_ray_cast_hit.transform.GetComponent<SStickyBox>().RecursiveRoot(going_up_ray_cast_hit.transform.GetComponent<SStickyBox>(), 0);
                        // An upside-down wind box that runs into a structure fixed to something
                        // other than itself stops lifting and joins that structure, and the stack
                        // is reported as empty.
                        if (_box_to_analyze != box_logic && WindBox.IsUpsideDown && Singleton.Instance.StickyBoxManager.BoxIsFixed(_box_to_analyze))
                        {
                            StopUpsidedownCoroutine();
                            wind_box_logic.StopLiftingSelf(true, true);
                            Singleton.Instance.StickyBoxManager.SetRootInStructure(box_logic, true, true, false);
                            return to_return;
                        }
                    }
                }
                else
                {
                    // For a plain box, the same test is applied to its own root.
                    if (going_up_ray_cast_hit.transform.GetComponent<SBaseBox>().RecursiveRoot(going_up_ray_cast_hit.transform.GetComponent<SBaseBox>(), 0) != box_logic && WindBox.IsUpsideDown && Singleton.Instance.StickyBoxManager.BoxIsFixed(going_up_ray_cast_hit.transform.GetComponent<SBaseBox>().RecursiveRoot(going_up_ray_cast_hit.transform.GetComponent<SBaseBox>(), 0)))
                    {
                        StopUpsidedownCoroutine();
                        wind_box_logic.StopLiftingSelf(true, true);
                        Singleton.Instance.StickyBoxManager.SetRootInStructure(box_logic, true, true, false);
                        return to_return;
                    }
                }

                current_rb = going_up_ray_cast_hit.transform.GetComponent<Rigidbody>();

                // Recursion ends when the ray above a box finds nothing. The hit body goes first,
                // followed by everything above it.
                Rigidbody[] rb_detected = CheckBoxesOnTopWhileGoingUp(going_up_ray_cast_hit.transform.GetComponent<Rigidbody>(), _increase_ray_length);
                to_return = new Rigidbody[rb_detected.Length + 1];

                to_return[0] = current_rb;
                for (int i = 1; i < to_return.Length; i++)
                {
                    to_return[i] = rb_detected[i - 1];
                }
            }
        }
        return to_return;
    }

    /// <summary>
    /// Arrival test, applied only after 0.5 seconds so that a body that has just entered is not
    /// judged at once. For tilted wind boxes (dot between -0.05 and 0.8), arrival means reaching
    /// the hover height along the axis or dropping below this object's origin. Other orientations
    /// need the body within 0.01 of the hover height.
    /// </summary>
    private bool ReachedTopCheck(Rigidbody _rb, float _time_started, bool _isPlayer)
    {
        Vector3 _current_pos = _rb.position;
        if (!_isPlayer)
        {
            _current_pos = _rb.position + _rb.transform.up * 0.5f + Vector3.down * 0.5f;
        }
        if (Time.time - _time_started > 0.5f)
        {
            if (Vector3.Dot(transform.up, Vector3.up) > -0.05f && Vector3.Dot(transform.up, Vector3.up) < 0.8f)
            {
                Vector3 local_rb;
                local_rb = transform.InverseTransformPoint(_current_pos);
                if (local_rb.y - transform.InverseTransformPoint(hover_point).y >= 0)
                {
                    return true;
                }
                else if (transform.InverseTransformPoint(_current_pos).y < 0)
                {
                    return true;
                }
            }
            else
            {
                Vector3 local_rb;
                local_rb = transform.InverseTransformPoint(_current_pos);
                if (Mathf.Abs(local_rb.y - transform.InverseTransformPoint(hover_point).y) < 0.01f)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Stuck test, active after 3 seconds. It is true when the body's speed along up drops below
    /// 0.05, when the body sits within 0.01 of the hover height, or when it has drifted off the
    /// axis by more than 0.7 (player, world XZ) or 0.5 (box, local space).
    /// </summary>
    private bool IsStuckCheck(Rigidbody _rb, float _time_started, bool _isPlayer)
    {
        Vector3 _current_pos = _rb.position;
        if(!_isPlayer)
        {
            _current_pos = _rb.position + _rb.transform.up * 0.5f + Vector3.down * 0.5f;
        }
        if (Time.time - _time_started > 3)
        {
            float local_vel;
            local_vel = transform.InverseTransformDirection(_rb.velocity).y;
            if (local_vel < 0.05f)
            {
                return true;
            }

            float local_rb_height = transform.InverseTransformPoint(_current_pos).y;
            if (Mathf.Abs(local_rb_height - transform.InverseTransformPoint(hover_point).y) < 0.01f)
            {
                return true;
            }

            Vector3 local_hover = Vector3.zero;
            Vector3 local_rb = Vector3.zero;
            local_hover = transform.InverseTransformPoint(hover_point);
            local_hover.y = transform.InverseTransformPoint(_current_pos).y;
            Vector3 point_local_to_world = transform.TransformPoint(local_hover);

            if (_isPlayer)
            {
                if (TGScriptUtils.DistanceIgnoringYValue(_current_pos, point_local_to_world) > 0.7f)
                {
                    return true;
                }
            }
            else
            {
                if(Vector3.Distance(transform.InverseTransformPoint(_current_pos), local_hover) > 0.5f)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Starts the wind box lifting itself off whatever lies within 3 units along its
    /// downward-pointing up axis. The ray starts 0.001 units out, and a hit on the parent is
    /// ignored. A hit at the recorded height does not restart the lift. When nothing sits on top of
    /// the wind box, it is also passed to SetRootInStructure.
    /// </summary>
    private void CheckIfUpsideDownBehaviour()
    {
        upsidedown_ray.origin = parent.position + transform.up * 0.001f;
        upsidedown_ray.direction = transform.up;
        if (Physics.Raycast(upsidedown_ray, out upsidedown_ray_hit, 3, upsidedown_ray_layer))
        {
            if (upsidedown_ray_hit.transform == parent)
                return;

            if (CanToGoUpInUpsideDown())
            {
                if (Mathf.Abs(upsidedown_ray_hit.point.y - current_hit_go_height) >= 0.0001f)
                {
                    UpsideDownBehaviour(parent.GetComponent<Rigidbody>(), upsidedown_ray_hit.point, upsidedown_ray_hit.rigidbody);
                    // IF IS NOT OTHER BOX ABOVE
                    if(!CheckIfBoxOnTop(parent.position))
                        Singleton.Instance.StickyBoxManager.SetRootInStructure(box_logic, false, true, true);
                }
            }
        }
    }

    /// <summary>
    /// Says whether an upside-down wind box may lift itself. Rooted to a sticky box: no when that
    /// chain's root is fixed, or when the box is stuck to a fixed sticky box. Rooted to anything
    /// else: yes. Not rooted: no when it is stuck to a fixed sticky box at the same height, in
    /// which case it is first rooted to that box and made kinematic; otherwise yes.
    /// </summary>
    private bool CanToGoUpInUpsideDown()
    {
        if (box_logic.RootedBox != null)
        {
            if (box_logic.RootedBox is SStickyBox)
            {
                SBaseBox _fixed_box = box_logic.RootedBox.RecursiveRoot(box_logic.RootedBox, 0);
                if (Singleton.Instance.StickyBoxManager.BoxIsFixed(_fixed_box))
                {
                    return false;
                }

                if(box_logic.IsStickedToBox)
                {
                    SStickyBox _box_to_check;
                    if(BoxesStickedToMeAreFixed(out _box_to_check))
                    {
                        return false;
                    }
                }
            }
            else
            {
                return true;
            }
        }
        else
        {
            SStickyBox _box_fixed;
            if (box_logic.IsStickedToBox && BoxesStickedToMeAreFixed(out _box_fixed))
            {
                if(BoxStickedFixedIsSameLevel(_box_fixed))
                {
                    box_logic.RootedBox = _box_fixed;
                    wind_box_logic.EnableKinematic();
                    return false;
                }
            }
            return true;
        }

        return true;
    }

    /// <summary>
    /// Returns the first fixed sticky box in the stuck list through _box_fixed. Returns false with
    /// null when none is fixed or the list is empty.
    /// </summary>
    public bool BoxesStickedToMeAreFixed(out SStickyBox _box_fixed)
    {
        _box_fixed = null;
        for(int i = 0; i < box_logic.ListStickyBoxesSticked.Count; i++)
        {
            if(Singleton.Instance.StickyBoxManager.BoxIsFixed(box_logic.ListStickyBoxesSticked[i]))
            {
                _box_fixed = box_logic.ListStickyBoxesSticked[i];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same level means centres within 0.1 units vertically: 1.05 and 1.0 match, 1.2 and 1.0 do
    /// not.
    /// </summary>
    public bool BoxStickedFixedIsSameLevel(SStickyBox _box_fixed)
    {
        float _distance;
        _distance = Mathf.Abs(_box_fixed.Center.y - box_logic.Center.y);
        if(_distance < 0.1f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The surface object the upside-down wind box last lifted from, written by UpsideDownUpdate.
    /// </summary>
    public GameObject CurrentUpsidedownhitGO
    {
        get
        {
            return current_hit_go;
        }
        set
        {
            current_hit_go = value;
        }
    }

    /// <summary>
    /// Paired with CurrentUpsidedownhitGO; see current_hit_go_height.
    /// </summary>
    public float CurrentHitGoHeight
    {
        get
        {
            return current_hit_go_height;
        }
        set
        {
            current_hit_go_height = value;
        }
    }

    /// <summary>
    /// Runs each frame while the wind box lifts itself. It casts 0.5 * level_height units (3 by
    /// default) from just past the parent and restarts the levitation whenever the surface below
    /// changes height, also offering that surface to OnWindZoneEnter. Losing the surface ends the
    /// lift. The ray's direction is the one CheckIfUpsideDownBehaviour last stored; only the origin
    /// is set here.
    /// </summary>
    private void UpsideDownUpdate()
    {
        temp_origin_ray = parent.position + transform.up * 0.01f;

        float dist = ((0.5f) * level_height);

        upsidedown_ray.origin = temp_origin_ray;

        Debug.DrawLine(upsidedown_ray.origin, upsidedown_ray.origin + upsidedown_ray.direction * dist, Color.blue);

        if (Physics.Raycast(upsidedown_ray, out upsidedown_ray_hit, dist, upsidedown_ray_layer))
        {
            if (wind_box_logic.LiftingMyself)
            {
                Vector3 point__ = upsidedown_ray_hit.point;
                // The 0.0001 tolerance stops the same surface from restarting the coroutine every
                // frame.
                if (Mathf.Abs(point__.y - current_hit_go_height) >= 0.0001f)
                {
                    current_hit_go = upsidedown_ray_hit.collider.gameObject;
                    current_hit_go_height = upsidedown_ray_hit.point.y;
                    StopUpsidedownCoroutine();
                    UpsideDownBehaviour(parent.GetComponent<Rigidbody>(), upsidedown_ray_hit.point, upsidedown_ray_hit.rigidbody);
                    OnWindZoneEnter(upsidedown_ray_hit.collider);
                }
            }
        }
        else
        {
            if (wind_box_logic.LiftingMyself)
            {
                StopUpsidedownCoroutine();
                wind_box_logic.StopLiftingSelf(true, true);
            }
        }
    }

    /// <summary>
    /// Used before every restart of the levitation and whenever a lift is abandoned.
    /// </summary>
    public void StopUpsidedownCoroutine()
    {
        if (levitate_wind_box_routine != null)
        {
            StopCoroutine(levitate_wind_box_routine);
        }
    }

    /// <summary>
    /// True when a walkable-layer collider lies within 0.2 units straight up from _start_pos.
    /// </summary>
    private bool CheckIfBoxOnTop(Vector3 _start_pos)
    {
        ray_hit_top_check = new RaycastHit();
        
        if (Physics.Raycast(_start_pos, Vector3.up, out ray_hit_top_check, 0.2f, (1 << LayerMask.NameToLayer("WalkableCantPlaceObjects"))))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Restarts WindBoxToHoverDistance from _init_point. It does nothing when the surface belongs
    /// to an upright wind box that is already locked.
    /// </summary>
    private void UpsideDownBehaviour(Rigidbody _rb, Vector3 _init_point, Rigidbody _other_rb = null)
    {
        if (_other_rb != null)
        {
            if (_other_rb.GetComponent<SWindBox>() != null)
            {
                if (_other_rb.GetComponent<SWindBox>().AreaLogic.Locked == true && !_other_rb.GetComponent<SWindBox>().IsUpsideDown)
                {
                    return;
                }
            }
        }

        if (levitate_wind_box_routine != null)
        {
            StopCoroutine(levitate_wind_box_routine);
        }

        levitate_wind_box_routine = WindBoxToHoverDistance(_rb, _init_point, _other_rb);
        StartCoroutine(levitate_wind_box_routine);
    }

    /// <summary>
    /// Coroutine that raises the upside-down wind box to 0.5 * level_height above the surface
    /// below, one physics step at a time. X and Z movement and rotation are frozen, so only the
    /// height changes, and gravity is off with a huge mass while it moves. Boxes found on top are
    /// carried along and rooted in a chain. On arrival the box is snapped to end_pos and made
    /// kinematic with normal mass and free constraints, and it, its sticky neighbours and its stack
    /// are notified.
    /// </summary>
    private IEnumerator WindBoxToHoverDistance(Rigidbody _rb, Vector3 _init_point,  Rigidbody _other_rb = null)
    {
        _rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        _rb.useGravity = false;
        _rb.isKinematic = false;
        wind_box_logic.RootedBox = null;
        locked = true;
        wind_box_logic.LiftingMyself = true;
        // The ground position is recorded before any movement.
        wind_box_logic.PositionOnGround = _rb.transform.position;

        Vector3 init_pos = _init_point;

        {
            _rb.mass = 1000000;

            // When standing on a box, the lift is measured from 0.5 above that box's centre rather
            // than from the raw hit point. A wind box facing the opposite way (dot at most -0.95),
            // or one that is upside down, is marked CantLift, which makes its own Update return
            // early until it reaches the top.
            if (_other_rb != null)
            {
                if (_other_rb.GetComponent<SWindBox>())
                {
                    if(Vector3.Dot(transform.up, _other_rb.transform.up) <= -0.95f)
                    {
                        if(!_other_rb.GetComponent<SWindBox>().CantLift)
                            _other_rb.GetComponent<SWindBox>().CantLift = true;
                        init_pos = _other_rb.GetComponent<SBaseBox>().Center + new Vector3(0, 0.5f, 0);
                        
                    }
                    else if (_other_rb.GetComponent<SWindBox>().IsUpsideDown)
                    {
                        if (!_other_rb.GetComponent<SWindBox>().CantLift)
                            _other_rb.GetComponent<SWindBox>().CantLift = true;
                        init_pos = _other_rb.GetComponent<SBaseBox>().Center + new Vector3(0, 0.5f, 0);                        
                    }
                    else
                        init_pos = _other_rb.GetComponent<SBaseBox>().Center + new Vector3(0, 0.5f, 0);
                }
                else if (_other_rb.GetComponent<SBaseBox>())
                {
                    init_pos = _other_rb.GetComponent<SBaseBox>().Center + new Vector3(0, 0.5f, 0);
                }
            }

            // Uses world up, not this object's up: a start at y 1.5 with level_height 6 gives
            // end_pos at y 4.5.
            Vector3 end_pos = init_pos + (Vector3.up * (0.5f * level_height));

            Quaternion start_rot = _rb.rotation;

            if (_other_rb != null)
            {
                // On a box, the target rotation aligns the wind box with that box's axes.
                if (_other_rb.GetComponent<SBaseBox>() != null)
                    start_rot = TGScriptUtils.GetAlignedRotationWithVector(parent.transform.rotation, _other_rb.transform.forward, _other_rb.transform.up, true);
            }

            Rigidbody rb_on_top_cached = null;
            
            Vector3 temp_pos = _rb.position;
            Vector3 dir = _rb.position - end_pos;
            while (true)
            {
                // Both blends use sin(deltaTime * pi/2), about 0.031 at a 0.02 step, so each step
                // closes roughly 3 percent of the remaining gap.
                _rb.rotation = Quaternion.Lerp(_rb.rotation, start_rot, Mathf.Sin(Time.deltaTime * Mathf.PI * 0.5f));
                temp_pos = Vector3.Lerp(temp_pos, end_pos, Mathf.Sin(Time.deltaTime * Mathf.PI * 0.5f));

                // A kinematic wind box becomes dynamic again once nothing roots it.
                if (_rb.isKinematic)
                {
                    if (box_logic.RootedBox == null)
                    {
                        _rb.isKinematic = false;
                    }
                }

                other_rbs = CheckBoxesOnTopWhileGoingUp(_rb, 0.025f);
                dir = end_pos - _rb.position;
                // Velocity aims at 1.5 times the remaining offset, as in the hover coroutine, and
                // ClampMaxVelocity then caps it.
                _rb.velocity = Vector3.Lerp(_rb.velocity, dir * 1.5f, Time.deltaTime * Singleton.Instance.CharacterController.hover_rise_speed);
                box_logic.ClampMaxVelocity();
                // When a different body becomes the lowest on the stack, it is passed to
                // SetRootInStructure and the wind box's root is cleared again.
                if(other_rbs.Length > 0 && other_rbs[0] != null && other_rbs[0] != rb_on_top_cached)
                {
                    rb_on_top_cached = other_rbs[0];
                    Singleton.Instance.StickyBoxManager.SetRootInStructure(rb_on_top_cached.GetComponentInChildren<SBaseBox>(), true, false, true);
                    wind_box_logic.RootedBox = null;
                }
                // Each stacked body rides dynamically without gravity. An unrooted one is rooted
                // to the body beneath it, and the first one to the wind box.
                for (int i = 0; i < other_rbs.Length; i++)
                {
                    other_rbs[i].useGravity = false;
                    other_rbs[i].isKinematic = false;
                    if (other_rbs[i].GetComponent<SBaseBox>().RootedBox == null)
                    {
                        if (i == 0)
                        {
                            other_rbs[i].GetComponent<SBaseBox>().RootedBox = _rb.GetComponent<SBaseBox>();
                        }
                        else
                        {
                            other_rbs[i].GetComponent<SBaseBox>().RootedBox = other_rbs[i - 1].GetComponent<SBaseBox>();
                        }
                    }
                }

                // Arrival is within 0.01 units of end_pos height, after which the position is
                // snapped exactly.
                float dist_to_point = _rb.transform.position.y - end_pos.y;
                if (Mathf.Abs(dist_to_point) < 0.01f)
                {
                    reached_top = true;
                    _rb.velocity = Vector3.zero;
                    _rb.Sleep();
                    _rb.position = end_pos;
                    _rb.mass = 1500f;
                    _rb.constraints = RigidbodyConstraints.None;
                    _rb.isKinematic = true;
                    if (_rb.GetComponentInChildren<SBaseBox>() != null)
                    {
                        _rb.GetComponentInChildren<SBaseBox>().DoSomethingWhenReachedTopOfWindBox(true);
                        NotifyStickBoxesWindBoxUpsdideDown();
                    }
                    // The stack is gathered again with a 0.1 extension instead of 0.025, reaching
                    // a little further above each box, and each stacked body is made kinematic and
                    // notified.
                    other_rbs = CheckBoxesOnTopWhileGoingUp(_rb, 0.1f);
                    for (int i = 0; i < other_rbs.Length; i++)
                    {
                        other_rbs[i].useGravity = true;
                        other_rbs[i].isKinematic = true;
                        if (other_rbs[i].GetComponentInChildren<SBaseBox>() != null)
                        {
                            other_rbs[i].GetComponentInChildren<SBaseBox>().DoSomethingWhenReachedTopOfWindBox();
                        }
                    }
                    break;
                }
                yield return new WaitForFixedUpdate();
            }
        }
    }

    /// <summary>
    /// After an upside-down lift, every sticky box next to this wind box re-checks for boxes to
    /// stick to.
    /// </summary>
    private void NotifyStickBoxesWindBoxUpsdideDown()
    {
        List<SBaseBox> boxes_around = Singleton.Instance.StickyBoxManager.GetBoxesAround(box_logic);
        for (int i = 0; i < boxes_around.Count; i++)
        {
            if (boxes_around[i] is SStickyBox)
            {
                SStickyBox _stick_box = (SStickyBox)boxes_around[i];
                _stick_box.CheckForNearBoxesToStick();
            }
        }
    }

    /// <summary>
    /// Restores the held state after a load. When a box in the affected-by-wind state lies within 6
    /// units along up from the wind box centre, the area locks onto it as the current body and is
    /// marked as at the top. after_load then lets Update release the box once it leaves the column.
    /// </summary>
    public void CheckBoxesAfterLoad()
    {
        RaycastHit _ray_hit;
        _ray_hit = new RaycastHit();
        if(Physics.Raycast(box_logic.Center, transform.up, out _ray_hit, 6, (1 << LayerMask.NameToLayer("WalkableCantPlaceObjects"))))
        {
            if(_ray_hit.transform.GetComponent<SBaseBox>() != null && _ray_hit.transform.GetComponent<SBaseBox>().actual_state == SBaseBox.BOX_STATE.AFFECTED_BY_WIND)
            {
                Locked = true;
                reached_top = true;
                current_rigidbody = _ray_hit.transform.GetComponent<SBaseBox>().MyRigidbody;
                after_load = true;
            }
        }
    }
}
