/*
 * Magnetic crate behaviour on top of SBaseBox. A child SMagnetTrigger reports other magnetic boxes
 * entering and leaving range, and each pairing is kept on both boxes. While the box is free
 * (PLACE_STATE.NONE), FixedUpdate periodically pairs its closest face with the closest face of
 * each paired magnet. It then steers and turns the rigidbody toward or away from the nearest such
 * face, depending on the poles. When the box arrives, is blocked or collides while repelled, it
 * tries to snap to a steep IslandTerrain wall or to the nearest magnetic box, or else gets pushed
 * away. Pulling, leaving, equipping or falling resets this state and fires OnMagnetPull, which
 * releases every box snapped onto this one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

[System.Serializable]
public class SMagneticBox : SBaseBox, SIMagnetAffected
{
	#region Private Variables
	[SerializeField]
	private MAGNETIC_POLE my_magnetic_pole;

	/// <summary>
	/// Horizontal-ish normal of the wall the box is stuck to. StickToTerrain sets it,
	/// LogicCollisionWithMagnet copies it from the anchor magnet, and ResetMagnet zeroes it;
	/// AddPositionsToClampedList passes it on while in WALL state.
	/// </summary>
	private Vector3 vector_wall_to_box;

	/// <summary>
	/// Shared ray and hit reused by every raycast helper below; each helper sets origin and
	/// direction before casting, so no state carries over between them.
	/// </summary>
	private Ray my_ray;
	private RaycastHit raycast_hit;
	/// <summary>
	/// Snap target: the anchor face centre plus one unit along that face's direction.
	/// </summary>
	private Vector3 pos_forced;
	[SerializeField]
	private MeshFilter mesh_cube_logic;

	/// <summary>
	/// Child trigger whose SphereCollider radius becomes range_magnet in Awake; without it
	/// range_magnet stays 0.
	/// </summary>
	private SMagnetTrigger trigger_magnet_force;

	/// <summary>
	/// Seconds accumulated while free; once it passes magnets_data.time_racalculate_faces, the face
	/// pairings are rebuilt and the counter returns to zero.
	/// </summary>
	private float actual_time_to_recalculate;
	private float range_magnet;
	/// <summary>
	/// Despite the prefix, debug_angle and debug_dot drive the turning in CalculateVelocityMagnet.
	/// </summary>
	private float debug_angle;
	private float debug_dot;
	private float debug_distance_close_face;
	#endregion

	#region Protected Variables
	/// <summary>
	/// The six pole faces of this box, filled from the mesh normals in PaintPoles; other boxes read
	/// it directly when pairing faces.
	/// </summary>
	protected SMagnetPoleCube magnetic_cube= new SMagnetPoleCube();
    #endregion

    #region Private Variables
	/// <summary>
	/// Magnets paired with this one. AddMagnetAffected keeps the pairing mutual, so if A lists B
	/// then B lists A.
	/// </summary>
	private List<SMagneticBox> list_magnet_affected = new List<SMagneticBox>() ;
	/// <summary>
	/// Magnets currently inside this box's own trigger; a pairing is only dropped once neither side
	/// has the other in this list.
	/// </summary>
	private List<SMagneticBox> list_magnet_in_my_range = new List<SMagneticBox>();
	/// <summary>
	/// One connection per paired magnet in NORMAL state, rebuilt by ReCalculateAllFaces and cleared
	/// whenever a pairing is removed.
	/// </summary>
	private List<SMagnetConnection> list_magnet_connections = new List<SMagnetConnection>();
	/// <summary>
	/// The magnet this box is snapped onto; while set, this box listens to its OnMagnetPull with
	/// FreeFromMagnet.
	/// </summary>
	private SMagneticBox stick_magnet;

	/// <summary>
	/// Scratch values of the closest connection, overwritten by the face searches each time they
	/// run.
	/// </summary>
	private Vector3 pos_face_own, pos_face_other, dir_face_own, dir_face_other;

	private PLACE_STATE actual_place_state;
	/// <summary>
	/// Fired when this box is pulled, equipped, falls or is freed; boxes snapped onto it subscribe
	/// FreeFromMagnet, so release cascades down a chain.
	/// </summary>
	private UnityEvent OnMagnetPull = new UnityEvent();
	public UnityEvent OnChangePlaceState = new UnityEvent();
	private bool forcing_position;
	private float distance_to_pos_fornt_face;

	private float distance_faces;
	private float min_distance_faces;
	/// <summary>
	/// Set by CustomPlacement when not called from the pull manager, so Start runs the stick logic
	/// once the pole faces exist.
	/// </summary>
	private bool has_to_check_after_create;

	/// <summary>
	/// Repel velocity is (horizontal velocity direction * 2 + anchor face direction * 2) * 2;
	/// moving along +x next to a face pointing +z gives (4, 0, 4).
	/// </summary>
	private float force_other_face = 2f;
	private float force_actual_vel = 2f;
	private float force_final = 2f;

	private SMagnetData magnets_data;

	private GameObject magnet_particles;
	#endregion
	#region Public Properties
	public MAGNETIC_POLE MyMagneticPole
	{
		get { return my_magnetic_pole; }
	}

	public MeshFilter MeshCubeLogic
	{
		get
		{
			return mesh_cube_logic;
		}
	}

	public PLACE_STATE ActualPlaceState
	{
		get { return actual_place_state; }
	}

    /// <summary>
    /// Subclasses may override this to skip terrain sticking and go straight to magnet sticking.
    /// </summary>
    public virtual bool CanStickToWalls
    {
        get { return true; }
    }
    #endregion
    /// <summary>
    /// NONE is free and steered by magnets, WALL is stuck to terrain, OTHER_MAGNET is snapped onto
    /// stick_magnet, and REPEL is pushed away until the next collision.
    /// </summary>
    public enum PLACE_STATE
	{
		NONE,WALL,OTHER_MAGNET,REPEL
	}

	#region Unity Functions
	/// <summary>
	/// Registers the trigger enter/exit callbacks and reads the magnet range from the trigger's
	/// sphere radius.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		// FixedUpdate and the steering code read their timing and force values from this asset.
		magnets_data = Resources.Load<SMagnetData>("MagnetsData/MagnetData");
		trigger_magnet_force = GetComponentInChildren<SMagnetTrigger>();
		if(trigger_magnet_force != null)
		{
			trigger_magnet_force.OnTriggerEnterEvent.AddListener(MagnetEnters);
			trigger_magnet_force.OnTriggerExitEvent.AddListener(MagnetExits);
			range_magnet = trigger_magnet_force.GetComponent<SphereCollider>().radius;
		}
		else
		{
			Debug.LogError("[Solo] Trigger magnet not added");
		}
	}

	/// <summary>
	/// Faces are built here, so stick logic deferred by CustomPlacement runs only afterwards, since
	/// the face searches index magnetic_cube.list_face_cube.
	/// </summary>
	public override void Start()
	{
		allow_to_sleep = false;
		base.Start();
		BuildPolesCube();

		// If several children carry the tag, the last one wins; if none do, magnet_particles stays
		// null.
		for(int i = 0; i < transform.childCount;i++)
		{
			if (transform.GetChild(i).CompareTag("MagnetParticle"))
			{
				magnet_particles = transform.GetChild(i).gameObject;
			}


		}


		if(has_to_check_after_create)
		{
			DoLogicStickFromCustomPlacement();
		}
	}

	/// <summary>
	/// Magnet logic only runs in BOX_STATE.NORMAL. Inside FixedUpdate, Time.deltaTime returns the
	/// fixed step, so the recalc timer counts physics time.
	/// </summary>
	private void FixedUpdate()
	{
		RemoveLostMagnets();
		if(actual_state== BOX_STATE.NORMAL)
		{
			if(actual_place_state== PLACE_STATE.NONE)
			{
				actual_time_to_recalculate += Time.deltaTime;
				if(actual_time_to_recalculate > magnets_data.time_racalculate_faces)
				{
					ReCalculateAllFaces();
					actual_time_to_recalculate = 0f;
				}
				CalculateVelocityMagnet();
			}

			// Walks backwards because MagnetExits removes entries. Magnets farther than the
			// trigger radius plus 0.7 are dropped even without an exit event; with a radius of 2
			// the cut-off is 2.7.
			for(int i = list_magnet_in_my_range.Count-1; i >=0; i--)
			{
				if (Vector3.Distance(list_magnet_in_my_range[i].transform.position, transform.position)
						> range_magnet + 0.7f)
				{
					MagnetExits(list_magnet_in_my_range[i]);
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Unity's null comparison also catches destroyed boxes. Pairings are rebuilt only if at least
	/// one entry was removed.
	/// </summary>
	private void RemoveLostMagnets()
	{
        bool has_changes = false;
		for(int i = list_magnet_in_my_range.Count-1; i >=0; i--)
		{
			if(list_magnet_in_my_range[i] == null)
			{
				list_magnet_in_my_range.RemoveAt(i);
                has_changes = true;
			}
		}

        for (int i = list_magnet_affected.Count - 1; i >= 0; i--)
        {
            if (list_magnet_affected[i] == null)
            {
                list_magnet_affected.RemoveAt(i);
                has_changes = true;
            }
        }
        if(has_changes)
        {
            ReCalculateAllFaces();
        }
	}

	private void BuildPolesCube()
	{
		PaintPoles();
	}

	/// <summary>
	/// Vertices are sorted by exact axis-aligned local normals. Up, -x and +z are painted red;
	/// down, +x and -z are painted green. Face indices are 0 up, 1 down, 2 -x, 3 +x, 4 +z and 5 -z.
	/// Vertices with any tilted normal match no branch.
	/// </summary>
	private void PaintPoles()
	{
		if(mesh_cube_logic == null)
		{
			mesh_cube_logic = GetComponent<MeshFilter>();
		}
		Mesh mesh = mesh_cube_logic.sharedMesh;
		mesh.RecalculateNormals();
		List<Color> list_colors = new List<Color>();

		// Initialize must run before points are added, and BuildFaces runs only after every vertex
		// has been assigned.
		InitializeMagneticCube();

		
		Vector3[] normals = mesh.normals;
		Vector3[] vertex = mesh.vertices;


		for(int i=0;i<mesh.vertexCount;i++)
		{
			if (Vector3.Dot(normals[i], Vector3.up) == 1)
			{
				list_colors.Add(Color.red); 
				magnetic_cube.AddPointToface(vertex[i],0);
			}
			else if (Vector3.Dot(normals[i], Vector3.up) == -1)
			{
				list_colors.Add(Color.green); 
				magnetic_cube.AddPointToface(vertex[i],1);
			}
			else if (Vector3.Dot(normals[i], Vector3.right) == 1)
			{
				list_colors.Add(Color.green); 
				magnetic_cube.AddPointToface(vertex[i],3);
			}
			else if (Vector3.Dot(normals[i], Vector3.right) == -1)
			{
				list_colors.Add(Color.red); 
				magnetic_cube.AddPointToface(vertex[i],2);
			}
			else if (Vector3.Dot(normals[i], Vector3.forward) == 1)
			{
				list_colors.Add(Color.red); 
				magnetic_cube.AddPointToface(vertex[i],4);
			}
			else if (Vector3.Dot(normals[i], Vector3.forward) == -1)
			{
				list_colors.Add(Color.green); 
				magnetic_cube.AddPointToface(vertex[i],5);
			}
		}
		magnetic_cube.BuildFaces();
		mesh.SetColors(list_colors);
	}

    /// <summary>
    /// The base floating check only runs while free; a box stuck to a wall or magnet skips it.
    /// </summary>
    public override void CheckIfBoxIsFloating()
    {
        if(actual_place_state == PLACE_STATE.NONE)
        {
            base.CheckIfBoxIsFloating();
        }
    }
    /// <summary>
    /// Subclasses may override this to initialize the pole cube differently.
    /// </summary>
    public virtual void InitializeMagneticCube()
	{
		magnetic_cube.Initialize(this, false);
	}

	public override void BoxStateChanged()
	{
			base.BoxStateChanged();
	}

	/// <summary>
	/// ResetMagnet first drops this box's own anchor subscription, then OnMagnetPull frees boxes
	/// snapped onto this one, before the base pull runs.
	/// </summary>
	public override void PullObject()
	{
		ResetMagnet();
		if (OnMagnetPull != null) OnMagnetPull.Invoke();
		base.PullObject();
	}

	public override void LeaveObject()
	{
		ResetMagnet();
		base.LeaveObject();
	}

	/// <summary>
	/// Unlike PullObject, this only notifies dependants and does not reset this box's own
	/// placement.
	/// </summary>
	public override void DoFall()
	{
		if (OnMagnetPull != null) OnMagnetPull.Invoke();
		base.DoFall();
	}

    /// <summary>
    /// The base pre-equip runs first, then placement is reset and dependants are released.
    /// </summary>
    public override void OnCarriablePreEquip()
    {
        base.OnCarriablePreEquip();
        ResetMagnet();
        if (OnMagnetPull != null) OnMagnetPull.Invoke();
    }

    public override void OnCarriablePostEquip()
    {
        base.OnCarriablePostEquip();
    }


    #region Trigger Functions
    /// <summary>
    /// Range entries are deduplicated, and AddMagnetAffected pairs both boxes.
    /// </summary>
    private void MagnetEnters(SMagneticBox _other_magnet)
	{
		if(!list_magnet_in_my_range.Contains(_other_magnet))
		{
			list_magnet_in_my_range.Add(_other_magnet);
		}
		AddMagnetAffected(_other_magnet);
	}

	/// <summary>
	/// Leaving this trigger alone does not unpair; RemoveMagnetAffected keeps the pairing while the
	/// other box still has this one in range.
	/// </summary>
	private void MagnetExits(SMagneticBox _other_magnet)
	{
		if(list_magnet_in_my_range.Contains(_other_magnet))
		{
			list_magnet_in_my_range.Remove(_other_magnet);
		}
		RemoveMagnetAffected(_other_magnet);
	}

	/// <summary>
	/// Each paired magnet first drops anything outside its strict radius, then this box clears both
	/// lists and refreshes its trigger.
	/// </summary>
	public void RefreshMagnetTriggers()
	{
		for(int i = 0; i < list_magnet_affected.Count; i++)
		{
			list_magnet_affected[i].RefreshMagnetsOnRange();
		}
		list_magnet_affected.Clear();
		list_magnet_in_my_range.Clear();
		trigger_magnet_force.Refresh();
	}

	/// <summary>
	/// The mutual call stops after one bounce. A.Add(B) adds B and calls B.Add(A), which adds A and
	/// calls A.Add(B), which finds B already listed.
	/// </summary>
	public void AddMagnetAffected(SMagneticBox _other_magnet)
	{
		if (!list_magnet_affected.Contains(_other_magnet))
		{
			list_magnet_affected.Add(_other_magnet);
			_other_magnet.AddMagnetAffected(this);
		}
	}

    /// <summary>
    /// Unpairs only when the other box no longer sees this one and the pair exists. The other side
    /// then drops this box if it is out of its own range, and connections are cleared on both sides
    /// until the next recalculation.
    /// </summary>
    public void RemoveMagnetAffected(SMagneticBox _other_magnet)
	{
		if (!_other_magnet.list_magnet_in_my_range.Contains(this) && list_magnet_affected.Contains(_other_magnet))
		{
			list_magnet_affected.Remove(_other_magnet);
			_other_magnet.RemoveOtherMagnet(this);
            list_magnet_connections.Clear();

        }
	}

	public void RemoveOtherMagnet(SMagneticBox _other_magnet)
	{
		if(!list_magnet_in_my_range.Contains(_other_magnet) && list_magnet_affected.Contains(_other_magnet))
		{
			list_magnet_affected.Remove(_other_magnet);
			list_magnet_connections.Clear();
		}
	}

	/// <summary>
	/// Uses the bare trigger radius, without the 0.7 margin FixedUpdate allows.
	/// </summary>
	private void RefreshMagnetsOnRange()
	{
		for (int i = list_magnet_in_my_range.Count - 1; i >= 0; i--)
		{
			float distance = Vector3.Distance(list_magnet_in_my_range[i].transform.position, transform.position);
			if (distance > range_magnet)
			{
				MagnetExits(list_magnet_in_my_range[i]);
			}
		}
	}
	#endregion

	/// <summary>
	/// Picks the connection with the shortest face-to-face distance and records a distance-based
	/// force factor for it. The factor is clamped to 0.1..1.5 and then scaled by
	/// force_modifier_by_distance.
	/// </summary>
	private void CalculateVelocityMagnet() 
	{
		Vector3 velocity_magnet = Vector3.zero;
		min_distance_faces = 5000f;
		int closer_magnet = -1;
        float force_modifier = 0;
		for (int i = 0; i < list_magnet_connections.Count; i++)
		{
			SFacePoleCube local_face_cube = list_magnet_connections[i].own_face;
			SFacePoleCube other_face_cube = list_magnet_connections[i].other_face;

			Vector3 distance_magnets = other_face_cube.GetPosFaceInWorld() - local_face_cube.GetPosFaceInWorld();
			if (distance_magnets.magnitude < min_distance_faces)
			{
				min_distance_faces = distance_magnets.magnitude;
				closer_magnet = i;

                force_modifier = TGScriptUtils.LinearFormula(0,1,range_magnet,0,distance_magnets.magnitude);
                force_modifier = Mathf.Clamp(force_modifier, 0.1f, 1.5f) * magnets_data.force_modifier_by_distance;
            }
		}

		if (list_magnet_connections.Count > 0)
		{
			SFacePoleCube local_face_cube = list_magnet_connections[closer_magnet].own_face;
			SFacePoleCube other_face_cube = list_magnet_connections[closer_magnet].other_face;
			pos_face_own = local_face_cube.GetPosFaceInWorld();
			pos_face_other = other_face_cube.GetPosFaceInWorld();
			dir_face_own = local_face_cube.GetDirectionFaceInWorld();
			dir_face_other = other_face_cube.GetDirectionFaceInWorld();
			
			// With gravity on, a step is skipped while falling with x and z velocities below
			// 0.025; the comparisons are signed.
			if (MyRigidbody.useGravity)
			{
				if(MyRigidbody.velocity.y < 0 && MyRigidbody.velocity.x < 0.025f && MyRigidbody.velocity.z < 0.025f)
				{
					return;
				}
			}

			distance_faces = Vector3.Distance(pos_face_own, pos_face_other);
			// Faces closer than 0.025 count as arrived: horizontal velocity is cancelled and
			// sticking is attempted.
			if (distance_faces < 0.025f)
			{
				velocity_magnet = MyRigidbody.velocity;
				velocity_magnet.z = 0;
				velocity_magnet.x = 0;
				MyRigidbody.velocity = velocity_magnet;
				DoLogicStickFromCustomPlacement();
				return;
			}

			// Only magnets whose box centres are within 0.1 in height are steered toward.
			float distance_height = Mathf.Abs(list_magnet_connections[closer_magnet].own_face.own_cube.magnetic_box_linked.Center.y - list_magnet_connections[closer_magnet].other_face.own_cube.magnetic_box_linked.Center.y);
			if (distance_height > 0.1f ) return;
			// The target is one face-direction step out from the other face, measured from a point
			// half a unit up the box. Iron or opposite poles move the box toward it; equal poles
			// move it away.
			Vector3 pos_force = pos_face_other + dir_face_other - (transform.position + transform.up * 0.5f);
			if (local_face_cube.face_pole == MAGNETIC_POLE.IRON || other_face_cube.face_pole == MAGNETIC_POLE.IRON)
			{
				Debug.DrawRay(pos_face_own, pos_force, Color.green);
				velocity_magnet += pos_force.normalized * magnets_data.force_magnets* force_modifier;
			}
			else
			{
				if(local_face_cube.face_pole == other_face_cube.face_pole)
				{
					Debug.DrawRay(pos_face_own, -pos_force, Color.white);
					velocity_magnet += -pos_force.normalized * magnets_data.force_magnets *force_modifier;

				}
				else
				{
					Debug.DrawRay(pos_face_own, pos_force, Color.blue);
					velocity_magnet += pos_force.normalized * magnets_data.force_magnets * force_modifier;
				}
			}


			// Turn angle is own face versus the reversed other face; its sign comes from (own ×
			// up) · other. For example, 90° with speed_to_turn 0.1 rotates 9° about world up this
			// step.
			debug_angle = Vector3.Angle(dir_face_own, dir_face_other * -1);
			Debug.DrawRay(pos_face_other, dir_face_other, Color.cyan);
			Vector3 cross_local = Vector3.Cross(dir_face_own, Vector3.up);
			debug_dot = Vector3.Dot(cross_local, dir_face_other);
			float sign_dot = Mathf.Sign(debug_dot);
			Quaternion rotation = Quaternion.AngleAxis(debug_angle * magnets_data.speed_to_turn * sign_dot, Vector3.up);

			// Tiny angles or nearly parallel directions are ignored to avoid jitter around
			// alignment.
			if (debug_angle > 0.001f && Mathf.Abs(debug_dot) > 0.005f)
			{
				MyRigidbody.MoveRotation(MyRigidbody.rotation * rotation);
			}

			distance_to_pos_fornt_face = pos_force.magnitude;
			// Beyond 0.01 from the target the box moves, keeping its vertical velocity, unless a
			// ray finds an obstacle. When blocked or arrived, the final assignment leaves velocity
			// at zero and sticking is attempted.
			if (distance_to_pos_fornt_face > 0.01f)
			{
				if (CanMoveInNewDirection(velocity_magnet))
				{
					velocity_magnet.y = MyRigidbody.velocity.y;
					Debug.DrawRay(transform.position, velocity_magnet, Color.magenta);
					MyRigidbody.velocity = velocity_magnet;
				}
				else
				{
					velocity_magnet = MyRigidbody.velocity;
					velocity_magnet.z = 0;
					velocity_magnet.x = 0;
					MyRigidbody.velocity = velocity_magnet;
					MyRigidbody.velocity = Vector3.zero;
					DoLogicStickFromCustomPlacement();
				}
			}
			else
			{
				velocity_magnet = MyRigidbody.velocity;
				velocity_magnet.z = 0;
				velocity_magnet.x = 0;
				MyRigidbody.velocity = velocity_magnet;
				MyRigidbody.velocity = Vector3.zero;
				DoLogicStickFromCustomPlacement();
			}
		}
		else
		{
			// With no connections, horizontal drift is cancelled every step while free; vertical
			// velocity is kept.
			velocity_magnet = MyRigidbody.velocity;
			velocity_magnet.z = 0;
			velocity_magnet.x = 0;
			MyRigidbody.velocity = velocity_magnet;
		}
	}

	/// <summary>
	/// Brute force over all face pairs (6 × 6 for cubes) for each paired magnet in NORMAL state,
	/// keeping the closest pair. Each pass yields at most one connection per magnet.
	/// </summary>
	private void ReCalculateAllFaces()
	{
		list_magnet_connections.Clear();
		for (int i = 0; i < list_magnet_affected.Count; i++)
		{
			if (list_magnet_affected[i].actual_state == BOX_STATE.NORMAL)
			{
				float distance_faces = 5000f;
				int local_face = -1, other_face = -1;
				for (int i_local = 0; i_local < magnetic_cube.list_face_cube.Count; i_local++)
				{
					pos_face_own = magnetic_cube.list_face_cube[i_local].GetPosFaceInWorld();
					for (int i_other = 0; i_other < list_magnet_affected[i].magnetic_cube.list_face_cube.Count; i_other++)
					{
						float distance = Vector3.Distance(pos_face_own, list_magnet_affected[i].magnetic_cube.list_face_cube[i_other].GetPosFaceInWorld());
						if (distance_faces > distance)
						{
							distance_faces = distance;
							local_face = i_local;
							other_face = i_other;
						}
					}
				}

				SMagnetConnection magnet_connection = new SMagnetConnection();
				magnet_connection.own_face = magnetic_cube.list_face_cube[local_face];
				magnet_connection.other_face = list_magnet_affected[i].magnetic_cube.list_face_cube[other_face];
				list_magnet_connections.Add(magnet_connection);
			}
		}
	}

	/// <summary>
	/// Casts horizontally from half a unit up, 0.43 units long (0.55 minus 0.12), against
	/// WalkableCantPlaceObjects; any hit means the move is blocked.
	/// </summary>
	private bool CanMoveInNewDirection(Vector3 _new_direction)
	{
		_new_direction.y = 0;
		my_ray.origin = transform.position+transform.up*0.5f;
		my_ray.direction = _new_direction;
        float distance_ray = 0.55f;
		Debug.DrawRay(my_ray.origin, my_ray.direction * (distance_ray - 0.1f), Color.red);
		if (Physics.Raycast(my_ray, out raycast_hit, distance_ray - 0.12f, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects")))
		{
			return false;
		}

		return true;
	}
	/// <summary>
	/// Skipped while under wind. Terrain walls take priority when CanStickToWalls allows; otherwise
	/// the nearest magnet is tried.
	/// </summary>
	private void DoLogicStickFromCustomPlacement()
	{
		if(actual_state == BOX_STATE.AFFECTED_BY_WIND)
		{
			return;
		}
		bool can_placed_on_custom_place = false ;
        
		if (LookForTerrainToStick(out can_placed_on_custom_place) && CanStickToWalls)
		{
			if(can_placed_on_custom_place)
			{
				// The body is made kinematic and stilled before it is rotated against the wall.
				ForceRBParametersToMagnet();
				StickToTerrain();
				ChangePlaceState(PLACE_STATE.WALL);
				ChangeStateBox(BOX_STATE.NORMAL);
                SetActiveMagnetParticles(true);
                AkSoundEngine.PostEvent("EBoxMagnet", this.gameObject);
                return;
			}
            LookForMagnetsToStick();
        }
        else
        {
            LookForMagnetsToStick();
        }
	}

	/// <summary>
	/// Only REPEL and NONE react. In REPEL a collision ends the push: the box sticks to a wall,
	/// snaps to or repels from a magnet, or returns to NONE. The wall branch returns before
	/// rotation is frozen.
	/// </summary>
	public override void OnCollisionEnter(Collision _collision)
	{
		if (actual_place_state == PLACE_STATE.REPEL)
		{
            bool can_placed_on_custom_place = false;
            if (LookForTerrainToStick(out can_placed_on_custom_place) && CanStickToWalls)
            {
                if (can_placed_on_custom_place)
                {
                    ForceRBParametersToMagnet();
                    StickToTerrain();
                    ChangePlaceState(PLACE_STATE.WALL);
                    ChangeStateBox(BOX_STATE.NORMAL);
                    CheckCollisionToChangeState(_collision);
                    SetActiveMagnetParticles(true);
                    AkSoundEngine.PostEvent("EBoxMagnet", this.gameObject);
                    return;
                }

                LookForMagnetsToStick();
                CheckCollisionToChangeState(_collision);
				// After a wall was found but not used, the box stays REPEL only if the magnet
				// search repelled it again.
				if (actual_place_state != PLACE_STATE.OTHER_MAGNET)
				{
					ChangePlaceState(PLACE_STATE.NONE);
				}
			}
			else
			{
                LookForMagnetsToStick();
                CheckCollisionToChangeState(_collision);
                if (IsOnGround())
                {
                    ChangePlaceState(PLACE_STATE.NONE);
                }
            }
		}
		else if (ActualPlaceState == PLACE_STATE.NONE)
		{
			base.OnCollisionEnter(_collision);
			ChangePlaceState(PLACE_STATE.NONE);
		}
		MyRigidbody.freezeRotation = true;
	}

	/// <summary>
	/// Casts 2 units down onto IslandTerrain, but counts as grounded only when the hit is nearer
	/// than 0.65.
	/// </summary>
	private bool IsOnGround()
	{
		my_ray.origin = Center;
		my_ray.direction = Vector3.down;		
		if (Physics.Raycast(my_ray, out raycast_hit,2f, 1 << LayerMask.NameToLayer("IslandTerrain")))
		{
			if (raycast_hit.distance < 0.65f)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// Casts 1 unit along each local axis (up, down, right, left, forward, back) and stops at the
	/// first IslandTerrain hit nearer than 0.75 whose normal·up is below 0.2. A floor (dot 1)
	/// fails; an upright wall (dot 0) passes.
	/// </summary>
	private bool LookForTerrainToStick(out bool _is_wall)
	{
		_is_wall = false;
		List<Vector3> vector_rays = new List<Vector3>();
		vector_rays.Add(transform.up);
		vector_rays.Add(transform.up * -1);
		vector_rays.Add(transform.right);
		vector_rays.Add(transform.right * -1);
		vector_rays.Add(transform.forward);
		vector_rays.Add(transform.forward * -1);
		my_ray.origin = Center;
		for (int i = 0; i < vector_rays.Count; i++)
		{
			my_ray.direction = vector_rays[i];
			if (Physics.Raycast(my_ray, out raycast_hit, 1f, 1 << LayerMask.NameToLayer("IslandTerrain")))
			{
				if (raycast_hit.distance < 0.75f)
				{
					float normal_dot_up = Vector3.Dot(raycast_hit.normal, Vector3.up);
					if (normal_dot_up < 0.2f)
					{
						_is_wall = true;
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Acts only while free or repelled. It takes the nearest SBaseBox other than itself within 2
	/// units; if that box is not magnetic or is 1.4 or more away, the state falls back to NONE even
	/// if a magnet lies slightly farther.
	/// </summary>
	private void LookForMagnetsToStick()
	{
		if (actual_place_state == PLACE_STATE.NONE || actual_place_state == PLACE_STATE.REPEL)
		{
			Collider[] magnet_found = Physics.OverlapSphere(Center, 2f, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects"));
			int number_of_colliders = magnet_found.Length;
			float smaller_distance_to_magnet = 5000f;
			SBaseBox closer_magnet = null;

			for (int i = 0; i < number_of_colliders; i++)
			{
				SBaseBox magnet_component = magnet_found[i].GetComponentInChildren<SBaseBox>();
				if (magnet_component != null && magnet_component != this)
				{
					float distance_to_magnet = Vector3.Distance(magnet_component.Center, Center);
					if (distance_to_magnet < smaller_distance_to_magnet)
					{
						smaller_distance_to_magnet = distance_to_magnet;
						closer_magnet = magnet_component;
					}
				}
			}
			if (closer_magnet != null)
			{
				SMagneticBox magnet_component = closer_magnet.GetComponentInChildren<SMagneticBox>();
				if(magnet_component != null && smaller_distance_to_magnet< 1.4f)
				{
					LogicCollisionWithMagnet(magnet_component);
				}
				else
				{
				    ChangePlaceState(PLACE_STATE.NONE);
				}
			}
			else
			{
				ChangePlaceState(PLACE_STATE.NONE);
			}
		}
	}
	/// <summary>
	/// Casts 2 units from every vertex along its world normal. The nearest IslandTerrain hit with
	/// normal·up below 0.2 sets vector_wall_to_box; if none qualifies, the previous value is kept.
	/// The rotation is then aligned with it.
	/// </summary>
	private void StickToTerrain()
	{
		Mesh mymesh = mesh_cube_logic.GetComponent<MeshFilter>().sharedMesh;
		float distance_to_wall = 5000f;
		for(int i =0;i< mymesh.vertexCount;i++)
		{
			Debug.DrawRay(mesh_cube_logic.transform.TransformPoint(mymesh.vertices[i]), mymesh.normals[i], Color.red, 3);
			my_ray.origin = mesh_cube_logic.transform.TransformPoint(mymesh.vertices[i]);
			my_ray.direction = mesh_cube_logic.transform.TransformDirection(mymesh.normals[i]);
			Debug.DrawRay(my_ray.origin, my_ray.direction * 2, Color.white, 2f);
			if (Physics.Raycast(my_ray, out raycast_hit,2f, 1 << LayerMask.NameToLayer("IslandTerrain")))
			{
				

				float distance_dot_wall = Vector3.Dot(raycast_hit.normal, Vector3.up);
				if (raycast_hit.distance < distance_to_wall && distance_dot_wall < 0.2f)
				{
					vector_wall_to_box = raycast_hit.normal;
					distance_to_wall = raycast_hit.distance;
				}
			}
		}

		Debug.DrawRay(transform.position, vector_wall_to_box * 10, Color.green,20f);
		
		float last_angle = 5000f;
		for(int i = 0; i < magnetic_cube.list_face_cube.Count; i++)
		{
			if(Mathf.Abs(Vector3.Dot(Vector3.up, magnetic_cube.list_face_cube[i].GetDirectionFaceInWorld()))< 0.2f)
			{
					float angle = Vector3.Angle(magnetic_cube.list_face_cube[i].GetDirectionFaceInWorld(), vector_wall_to_box);
					if(angle < last_angle)
					{
						last_angle = angle;
					}
			}
		}
		MyRigidbody.MoveRotation( TGScriptUtils.GetAlignedRotationWithVector(MyRigidbody.rotation, vector_wall_to_box,false));
    }

	/// <summary>
	/// Iron on either face, or opposite poles, attract; equal poles repel.
	/// </summary>
	private void LogicCollisionWithMagnet(SMagneticBox _other_magnet)
	{

		SFacePoleCube own_face_cube, other_face_cube;
		bool should_attract = false;
		CalculateFacesToStick(_other_magnet, out own_face_cube, out other_face_cube);
		if(own_face_cube.face_pole == MAGNETIC_POLE.IRON || other_face_cube.face_pole == MAGNETIC_POLE.IRON )
		{
			should_attract = true;
		}
		else
		{
			if (own_face_cube.face_pole != other_face_cube.face_pole)
			{
				should_attract = true;
			}
		}

		if (should_attract)
		{
			// Attraction snaps kinematically: motion is stopped, the box moves one unit out from
			// the anchor face, inherits the anchor's wall normal and subscribes to the anchor's
			// OnMagnetPull.
			MyRigidbody.useGravity = false;
			MyRigidbody.velocity = Vector3.zero;
			MyRigidbody.angularVelocity = Vector3.zero;
			MyRigidbody.Sleep();
			EnableKinematic();
			pos_forced = other_face_cube.GetPosFaceInWorld() + other_face_cube.GetDirectionFaceInWorld()*1f;
			Debug.DrawRay(other_face_cube.GetPosFaceInWorld(), other_face_cube.GetPosFaceInWorld() + other_face_cube.GetDirectionFaceInWorld() * 1f, Color.black,20f);
			MyRigidbody.MovePosition(pos_forced);
			vector_wall_to_box = _other_magnet.vector_wall_to_box;

			Debug.DrawRay(transform.position, vector_wall_to_box, Color.green, 20f);

			StartCoroutine(FreezeAfterFrame());
			SFacePoleCube own_cube_face_to_use_rotation;
			
			GetOwnCloseFaceWithoutUpRotations(out  own_cube_face_to_use_rotation, _other_magnet);
			ChangePlaceState(PLACE_STATE.OTHER_MAGNET);
			stick_magnet = _other_magnet;
			stick_magnet.OnMagnetPull.AddListener(FreeFromMagnet);
			stick_magnet.SetActiveMagnetParticles(true);
            SetActiveMagnetParticles(true);

            AkSoundEngine.PostEvent("EBoxMagnet", this.gameObject);

            Vector3 closest_vector = TGScriptUtils.GetClosestTransformVector(other_face_cube.own_cube.magnetic_box_linked.transform, Vector3.forward);
			Vector3 closest_vector2 = TGScriptUtils.GetClosestTransformVector(other_face_cube.own_cube.magnetic_box_linked.transform, Vector3.up);
            MyRigidbody.MoveRotation(TGScriptUtils.GetAlignedRotationWithVector(MyRigidbody.rotation, closest_vector, closest_vector2,false));

			// The final position lowers the snap point by half a unit along the box's up axis.
			MyRigidbody.MovePosition(pos_forced - transform.up*0.5f);
		}
		else
		{
			// Repulsion hands the box back to physics with gravity and the push velocity. REPEL
			// then lets OnCollisionEnter resolve where it lands.
			DisableKinematic();
			pos_forced = other_face_cube.GetPosFaceInWorld() + other_face_cube.GetDirectionFaceInWorld() * 1f;
			MyRigidbody.useGravity = true;
			Vector3 velocity_base = MyRigidbody.velocity;
			velocity_base.y = 0;

			MyRigidbody.velocity = (velocity_base.normalized * force_actual_vel + other_face_cube.GetDirectionFaceInWorld().normalized * force_other_face) * force_final;

			Debug.DrawRay(Center, MyRigidbody.velocity, Color.black, 4f);
			MyRigidbody.angularVelocity = Vector3.zero;
			ChangePlaceState(PLACE_STATE.REPEL);
		}
	}

	private void GetOwnCloseFaceWithoutUpRotations(out SFacePoleCube _face_own_rotations, SMagneticBox _other_magnet)
	{
		// Considers only own faces whose local centre has y exactly 0, i.e. side faces, and
		// returns the one closest to any face of the other box.
		float distance_magnet = 5000f;
		int local_face = -1;
		for (int i_local = 0; i_local < magnetic_cube.list_face_cube.Count; i_local++)
		{
			pos_face_own = magnetic_cube.list_face_cube[i_local].GetPosFaceInWorld();
			for (int i_other = 0; i_other < _other_magnet.magnetic_cube.list_face_cube.Count; i_other++)
			{
				if (magnetic_cube.list_face_cube[i_local].pos_center_face.y == 0)
				{
					float distance = Vector3.Distance(pos_face_own, _other_magnet.magnetic_cube.list_face_cube[i_other].GetPosFaceInWorld());
					if (distance_magnet > distance)
					{
						distance_magnet = distance;
						local_face = i_local;
					}
				}
			}
		}
		_face_own_rotations = magnetic_cube.list_face_cube[local_face];
	}

	private void CalculateFacesToStick(SMagneticBox _other_magnet, out SFacePoleCube _own_face, out SFacePoleCube _other_face)
	{
		// Only pairs that face each other qualify: the reversed own direction · other direction
		// must exceed 0.5, i.e. within 60°. An own face pointing +x and another face pointing -x
		// give 1. The closest qualifying pair wins.
		float distance_faces = 5000f;
		int local_face = -1;
		int other_face = -1;
        float distance_magnet;
        bool dot_condition = false;
        for (int i_local = 0; i_local < magnetic_cube.list_face_cube.Count; i_local++)
		{
			for (int i_other = 0; i_other < _other_magnet.magnetic_cube.list_face_cube.Count; i_other++)
			{
				dot_condition = false;
				Vector3 own_vector = magnetic_cube.list_face_cube[i_local].GetDirectionFaceInWorld() * -1;
				Vector3 other_vector = _other_magnet.magnetic_cube.list_face_cube[i_other].GetDirectionFaceInWorld();
				Debug.DrawRay(magnetic_cube.list_face_cube[i_local].GetPosFaceInWorld(), own_vector, Color.red,10);
				Debug.DrawRay(_other_magnet.magnetic_cube.list_face_cube[i_other].GetPosFaceInWorld(), other_vector, Color.black,10);
				float dot_vectors = Vector3.Dot(own_vector.normalized, other_vector.normalized);
				if(dot_vectors > 0.5f)
				{
					dot_condition = true;
				}
				if (dot_condition)
				{
					distance_magnet = Vector3.Distance(magnetic_cube.list_face_cube[i_local].GetPosFaceInWorld(), _other_magnet.magnetic_cube.list_face_cube[i_other].GetPosFaceInWorld());
					if (distance_faces > distance_magnet)
					{
						distance_faces = distance_magnet;
						local_face = i_local;
						other_face = i_other;
					}
				}
			}
		}
		_own_face = magnetic_cube.list_face_cube[local_face];
		_other_face = _other_magnet.magnetic_cube.list_face_cube[other_face];
	}

	/// <summary>
	/// Stills the body and makes it kinematic so it stays where it is stuck.
	/// </summary>
	private void ForceRBParametersToMagnet()
	{
		if(MyRigidbody != null)
		{
			MyRigidbody.useGravity = false;
			MyRigidbody.Sleep();
			MyRigidbody.velocity = Vector3.zero;
			EnableKinematic();
		}		
	}

	/// <summary>
	/// Returns to NONE, clears the stored wall normal and snap target, and unsubscribes from the
	/// anchor so its later pulls no longer reach this box.
	/// </summary>
	private void ResetMagnet()
	{
		ChangePlaceState(PLACE_STATE.NONE);
		vector_wall_to_box = Vector3.zero;
		pos_forced = Vector3.zero;
		if(stick_magnet!=null)
		{
			stick_magnet.OnMagnetPull.RemoveListener(FreeFromMagnet);
			stick_magnet = null;
		}
	}

	/// <summary>
	/// The anchor leaves the lists before ResetMagnet clears stick_magnet.
	/// </summary>
	private void FreeFromMagnet()
	{
		if (list_magnet_affected.Contains(stick_magnet))
		{
			list_magnet_affected.Remove(stick_magnet);
		}

		if (list_magnet_in_my_range.Contains(stick_magnet))
		{
			list_magnet_in_my_range.Remove(stick_magnet);
		}
		ResetMagnet();

		// With the anchor gone, the body is unconstrained, put back in NORMAL with gravity, and
		// DoFall plus the explicit invoke notify boxes snapped onto this one so they fall too.
		list_magnet_connections.Clear();
		MyRigidbody.constraints = RigidbodyConstraints.None;
		ChangeStateBox(BOX_STATE.NORMAL);
		ChangePlaceState(PLACE_STATE.NONE);
		if(stick_magnet != null)
		{
			stick_magnet.OnMagnetPull.RemoveListener(FreeFromMagnet);
			stick_magnet = null;
		}
		DisableKinematic();
		MyRigidbody.useGravity = true;
		DoFall();
		if (OnMagnetPull != null) OnMagnetPull.Invoke();
	}


	IEnumerator FreezeAfterFrame()
	{
		
		yield return new WaitForEndOfFrame();
	}
	/// <summary>
	/// The event fires only on a real change; setting the current state again is silent.
	/// </summary>
	public void ChangePlaceState(PLACE_STATE _new_state)
	{
		if (actual_place_state != _new_state)
		{
			actual_place_state = _new_state;
			if (OnChangePlaceState != null) OnChangePlaceState.Invoke();
		}
	}

	/// <summary>
	/// Without a box to place, the base handles it. Otherwise top/bottom and side slots are
	/// offered, plus wall slots when stuck to a wall, built from the stored wall normal.
	/// </summary>
	public override void AddPositionsToClampedList(ref List<SClampedPosition> _list_clamped_positions, SBaseBox _box_to_place)
	{
		if(_box_to_place == null)
		{
			base.AddPositionsToClampedList(ref _list_clamped_positions, _box_to_place);
			return;
		}
		AddTopDownClampedPositions(ref _list_clamped_positions);
		AddSideClampedPositions(ref _list_clamped_positions);
		if(ActualPlaceState== PLACE_STATE.WALL)
		{
			AddWallPositionsClamped(ref _list_clamped_positions, _box_to_place, vector_wall_to_box);
		}
	}

	public override SGhostBoxManager.GHOSTBOXTYPE GetCustomGhostType()
    {
		return SGhostBoxManager.GHOSTBOXTYPE.MAGNET;
    }

	/// <summary>
	/// Simulate(0) with its default restart resets the particle system, so Play starts the effect
	/// fresh each time the box sticks.
	/// </summary>
	public void SetActiveMagnetParticles(bool _active)
	{
		magnet_particles.SetActive(_active);
		if(_active)
		{
			magnet_particles.GetComponent<ParticleSystem>().Simulate(0f);
			magnet_particles.GetComponent<ParticleSystem>().Play(true);
		}
	}

	/// <summary>
	/// The pull manager path sticks immediately; other placements wait for Start, when the pole
	/// faces exist.
	/// </summary>
	public override void CustomPlacement(bool _from_pull_manager = false)
	{
		if(_from_pull_manager)
		{
			DoLogicStickFromCustomPlacement();
		}
		else
		{
			has_to_check_after_create = true;
		}
		
		base.CustomPlacement(_from_pull_manager);
	}

	private IEnumerator RutineDiableKinematic()
	{
		yield return null;
		yield return null;
		DisableKinematic();
    }

	#region Save / Load Things
	public override void LoadElement()
	{
		base.LoadElement();
		PlaceAsLoaded(true);
	}

	/// <summary>
	/// The argument is ignored and true is always passed on; after base placement the box tries to
	/// stick to a wall or magnet.
	/// </summary>
	public override void PlaceAsLoaded(bool _called_from_base=true)
	{
		base.PlaceAsLoaded(true);
		DoLogicStickFromCustomPlacement();
	}
    #endregion
}
