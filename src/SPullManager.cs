/*
 * Lets the player aim a screen cursor into the world, pick a pullable box near the aimed point,
 * carry it beside the character, and set it down at a snapped position. Update drives this each
 * frame. The cursor is moved by input and cast into the world to place a target marker. Then
 * either the nearest valid box is highlighted (AIM_TO_ATTRACT), or the held box follows the
 * character while a ghost copy snaps to the best clamp candidate (AIM_TO_PUSH). StartLogic and
 * StopLogic open and close aiming. AttractToPlayer and PushObject hand the visible move to a
 * shrink-and-grow coroutine, which does the reparenting and physics changes while the box is
 * scaled to zero. State such as object_to_attract, actual_state, BoxIsBlobing and the clamp lists
 * is shared across these steps, so call order matters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Awake registers this instance in Singleton, and other scripts reach it through that reference.
/// </summary>
public class SPullManager : MonoBehaviour {

	/// <summary>
	/// NONE means nothing is held and no aim is open. AIM_TO_ATTRACT means aiming with empty hands.
	/// AIM_TO_PUSH means a box is held; it stays set after AttractToPlayer closes the aim view, so
	/// Update keeps carrying the box in that state.
	/// </summary>
	public enum PULL_STATE
	{
		NONE,
		AIM_TO_ATTRACT,
		AIM_TO_PUSH,
	};

	/// <summary>
	/// Set only by StartLogic and StopLogic. It gates the wall check, the ghost colour update and
	/// the periodic clamp refresh.
	/// </summary>
	private bool is_logic_active;

	[SerializeField]
	private RectTransform sprite_aim_transform;
	private Canvas canvas_sprite;

	[SerializeField]
	private float camera_aim_soft_speed=0.2f;

	// pos of screen UI aim			
	private float pos_x_aim;
	private float pos_y_aim;

	/// <summary>
	/// Shared by most methods in this class. Each method overwrites origin and direction before
	/// casting, so no method relies on a value another one left behind.
	/// </summary>
	Ray ray_to_do_casting = new Ray();

	private RaycastHit raycast_hit;
	private IslandGenerator islang_gen_hit;

	// reference to character character is looking to
	SCharacterController char_controller;

	// object to attract
	Rigidbody object_to_attract;

	// pos of the head of the character (initial position)
	Vector3 pos_player_head;

	[SerializeField]
	float offset_z_fighting = 0.05f;

	[SerializeField]
	LayerMask collide_mask_ghost;

	// player camera
	Camera cam_player;

	// normal ghost prefab
	[SerializeField]
	GameObject prefab_box_ghost;
	// target ghsot prefab
	[SerializeField]
	GameObject prefab_box_target_ghost;

	// parent pool ghosts
	GameObject parent_pool_ghost_valid;

	/// <summary>
	/// Filled with 30 marker objects in Start. AddBoxToValid takes one marker per valid box, and
	/// DestroyAllUI returns all of them.
	/// </summary>
	PoolManager<SGhostValidPooleable> pool_ghost_valid = new PoolManager<SGhostValidPooleable>();

	// ghost box
	GameObject ghost_box_instantiated;
	// ghost target
	public GameObject ghost_target_instantiated;
	// debug ghost
	GameObject ghost_coliision;

	// gameobject to manipulate rotation as camera
	GameObject obj_looking_as_camera;
	/// <summary>
	/// Written only when the camera forward vector is non-zero, so a zero vector leaves the last
	/// valid rotation in place instead of producing an undefined LookRotation.
	/// </summary>
	Quaternion rotation_cam_forward;

	// gameobject with the ui boxes looking
	[SerializeField]
	GameObject ghost_attract_object;

	[SerializeField]
	GameObject ghost_bridge;

	// min distance to hit
	[SerializeField]
	float min_distance_to_clamp = 1.5f;

	// ** vars to place object in head
	[SerializeField]
	float distance_up = 1f;
	[SerializeField]
	float distance_forward = 1f;
	[SerializeField]
	float distance_right = 1f;

	[SerializeField]
	float speed_move_ghost = 1f;

	/// <summary>
	/// Recomputed every frame in AIM_TO_ATTRACT by SelectObjectToAttract. It is null when no valid
	/// box lies within one unit of the target marker.
	/// </summary>
	SBaseBox object_close_to_select;
	SBaseBox box_script_attracted;

	[SerializeField]
	GameObject parent_object_attract;

	/// <summary>
	/// Start overwrites this with NONE, so the initializer never takes effect at runtime.
	/// </summary>
	PULL_STATE actual_state=PULL_STATE.AIM_TO_ATTRACT;


	/// <summary>
	/// Holds the rotations the player has requested with the rotate buttons.
	/// PlaceObjectAttractedInHead applies it after the camera rotation. It is reset to identity on
	/// attract and when aiming starts with empty hands.
	/// </summary>
	Quaternion rotation_desired;
	/// <summary>
	/// Degrees applied by each RotateYAxis press. The only write in this class, in AttractToPlayer,
	/// sets the same 90.
	/// </summary>
	float amount_to_rotate=90f;


	/// <summary>
	/// Snap candidates that the scene's boxes produce for the held box. CreateClampedPositions
	/// rebuilds the list and drops every candidate whose space is occupied.
	/// </summary>
	List<SClampedPosition> list_clamped_positions = new List<SClampedPosition>();
	/// <summary>
	/// Every box found under the current island, plus any added later through AddBoxToValid.
	/// </summary>
	List<SBaseBox> list_all_boxes = new List<SBaseBox>();
	/// <summary>
	/// Boxes the player may pick. It can also hold the rigidbody box carried inside a wind box, and
	/// it can contain the same box twice.
	/// </summary>
	List<SBaseBox> list_valid_boxes = new List<SBaseBox>();

	// clamp flags
	[SerializeField]
	float min_margin_clamped_box=0.25f;


	/// <summary>
	/// The parent the held box had before pickup. LeaveObject and the push path put the box back
	/// under it.
	/// </summary>
	Transform prev_parent_object_attract;

	UnityEvent on_attract = new UnityEvent();
	UnityEvent on_leave = new UnityEvent();
	UnityEvent on_push = new UnityEvent();
	UnityEvent on_blob_push_finish = new UnityEvent();

	/// <summary>
	/// Offset of the held box inside parent_object_attract. AttractToPlayer sets it to half a unit
	/// down, and PlaceObjectAttractedInHead reapplies it every frame.
	/// </summary>
	Vector3 forced_local_position;
	/// <summary>
	/// Written only by LookAlternativePlaceToObject. CanMoveObjectToNewPosition uses it as the
	/// origin of its debug ray.
	/// </summary>
	Vector3 last_valid_forced_position;

	Quaternion forced_local_rotation;
	/// <summary>
	/// Added as a component in Start. StartLogic and AttractToPlayer hand it UpdateClampedPositions
	/// with a 0.5 argument, and StopLogic stops it.
	/// </summary>
	STimer timer_refresh_clamped;

	/// <summary>
	/// Candidates supplied by the CustomClampedPositions service. They are filtered for overlaps
	/// once, when aiming starts while holding a box.
	/// </summary>
	List<SClampedPosition> list_clamped_custom = new List<SClampedPosition>();

	[SerializeField]
	bool show_debug_primitives;

	GameObject debug_pos_clamped;
	GameObject debug_pos_col_target;
	GameObject debug_col_to_clamped;
	[SerializeField]
	Vector3 debug_pos_reference_parabola;

	SLookForClosestBorderPoint LookClosestBorderScript;
	SClampedRayPositionsManager RayClampedPositionsScript;

	[SerializeField]
	float reduced_speed_on_wall=0.25f;

	[SerializeField]
	GameObject particles_blob_prefab;
	GameObject particles_blob;

	/// <summary>
	/// Reset to 1 every frame. It becomes -1 when something other than the held box lies within 2
	/// units in front of the character, which moves the carry point behind the character.
	/// </summary>
	float forward_multiplier;

	[SerializeField]
	float distance_check_in_front;

	bool ghost_in_wall;

	[SerializeField]
	Vector2 pos_in_screen;
	[SerializeField]
	Vector2 screen_size;

	/// <summary>
	/// Screen-space rectangle around the character. SetAimSide rebuilds it each frame to decide
	/// which side the box is carried on.
	/// </summary>
	Rect rect_zoneplayer_screen=new Rect();
	RaycastHit[] all_cam_to_target_rayhits;

	bool in_front_cursor;

	/// <summary>
	/// Changes only while the cursor is inside rect_zoneplayer_screen, so moving the cursor away
	/// keeps the last chosen side.
	/// </summary>
	DIRECTIONS side_aim;

	/// <summary>
	/// Pose of the box just before pickup. PushObject falls back to it when the drop point is not
	/// on the current island, and ForcePlaceATPreviousPosition relocates near it.
	/// </summary>
	Vector3 position_previous_box;
	Quaternion rotation_previous_box;

	Vector3 pos_player;
	Vector2 pos_player_screen;
	Vector2 pos_initial_screen;
	Vector2 pos_final_screen;

	[SerializeField]
	float offset_multiplier_water=2f;

	/// <summary>
	/// Surface normal at the nearest cursor hit. ClampGhostAtTarget uses it to tell floors from
	/// walls.
	/// </summary>
	Vector3 normal_point_target;
	/// <summary>
	/// Set when the nearest cursor hit carries the MyWater tag. While it is set,
	/// CanPlaceBoxAtGhostPosition refuses placement. StopLogic clears it.
	/// </summary>
	bool hitting_water;

	Vector3 pos_away_from_cursor;

	[SerializeField]
	float input_multiplier_keyboard=1.5f;

	List<GameObject> list_hits = new List<GameObject>();

	/// <summary>
	/// Points at LinearVerticalSpeed after Start. SwitchToLinear and SwitchToNonLinear swap the
	/// mapping.
	/// </summary>
	VerticalSpeedDelegate VerticalSpeed;

	[Header("Non linear progression")]
	[SerializeField]
	float section_1 = 0.6f;
	[SerializeField]
	float section_2 = 0.85f;
	[SerializeField]
	float output_1 = 0.16f;
	[SerializeField]
	float output_2 = 0.85f;
	[SerializeField]
	float output_3 = 1.3f;


	delegate float VerticalSpeedDelegate(float _input);

	[Space(10)]
	[SerializeField]
	float distance_close_clamp;

	/// <summary>
	/// Records which source produced the snap the ghost currently uses. NOTCLAMPED means the ghost
	/// is free or has fallen back to last_valid_clamped.
	/// </summary>
	public enum CLAMPTYPE
	{
		NOTCLAMPED,
		WALL,
		BORDER,
		RAY,
		CUSTOM,
	}
	CLAMPTYPE current_clamp_type;

	Vector3 pos_ghost_clamped;
	/// <summary>
	/// The last candidate whose ghost placement passed GhostCollidingInside.
	/// PlaceGhostAsLastValidClamped returns to it when the new snap overlaps something.
	/// </summary>
	SClampedPosition last_valid_clamped;

	MaterialPropertyBlock material_block_ghost;

	/// <summary>
	/// PushObject computes the push pose, and LogicPushBox applies it once the box has shrunk to
	/// zero.
	/// </summary>
	Vector3 push_position;
	Quaternion push_rotation;

	/// <summary>
	/// The GameObject being animated. It is kept separately because StopLogic clears
	/// object_to_attract before the push animation uses the object.
	/// </summary>
	GameObject object_logic_blob;

	Collider[] all_colliders;


	List<GameObject> list_debug_clamped_pos = new List<GameObject>();

	/// <summary>
	/// Length in seconds of each scale phase of the blob animation.
	/// </summary>
	[SerializeField]
	float seconds_rutine=0.25f;
	/// <summary>
	/// Seconds the box stays at zero scale between shrinking and growing.
	/// </summary>
	[SerializeField]
	float second_disspaeared=0.25f;

	/// <summary>
	/// Arguments of the running blob coroutine. They are stored so that a later request can finish
	/// the current animation at once through ForceStopRutineBlob.
	/// </summary>
	bool actual_rutine_attract;
	GameObject actual_rutine_go;
	Transform prev_parent_object_attract_rutine;

	/// <summary>
	/// Gets a value indicating whether this SPullManager is logic active.
	/// </summary>
	/// <value><c>true</c> if is logic active; otherwise, <c>false</c>.</value>
	public bool IsLogicActive
	{
		get { return is_logic_active;}
	}

	/// <summary>
	/// Gets the real x screen position.
	/// </summary>
	/// <value>The real x screen position.</value>
	public float RealScreenXPos
	{
		get{ return pos_x_aim; }
	}
	/// <summary>
	/// Gets the real y screen position.
	/// </summary>
	/// <value>The real y screen position.</value>
	public float RealScreenYPos
	{
		get{ return pos_y_aim;}
	}
	/// <summary>
	/// True from DoBlobAndLogicAfter until two frames after the grow phase ends. While it is true,
	/// PlaceObjectAttractedInHead stops moving the carry anchor.
	/// </summary>
	public bool BoxIsBlobing{ get ; set;}

	/// <summary>
	/// Gets the camera aim soft speed.
	/// </summary>
	/// <value>The camera aim soft speed.</value>
	public float CameraAimSoftSpeed
	{
		get{ return camera_aim_soft_speed;}
	}
	/// <summary>
	/// Gets the rigidbody to attract.
	/// </summary>
	/// <value>The rigidbody to attract.</value>
	public Rigidbody RigidbodyToAttract
	{
		get{ return object_to_attract;}
	}

	public GameObject ObjectLogicBlob
	{
		get{ return object_logic_blob;}
	}
	/// <summary>
	/// Gets the parent pool ghost valid.
	/// </summary>
	/// <value>The parent pool ghost valid.</value>
	public GameObject ParentPoolGhostValid
	{
		get{ return parent_pool_ghost_valid;}
	}
	/// <summary>
	/// Gets the ghost box instantiated.
	/// </summary>
	/// <value>The ghost box instantiated.</value>
	public GameObject GhostBoxInstantiated
	{
		get{ return ghost_box_instantiated;}
	}
	/// <summary>
	/// Gets the object close to select.
	/// </summary>
	/// <value>The object close to select.</value>
	public SBaseBox ObjectCloseToSelect
	{
		get { return object_close_to_select;} // Returns the reference of the object that will attract or be pushed
	}
	/// <summary>
	/// Gets the box scrip attracted.
	/// </summary>
	/// <value>The box scrip attracted.</value>
	public SBaseBox BoxScripAttracted
	{
		get{ return box_script_attracted;}
	}
	/// <summary>
	/// Gets the state of the actual.
	/// </summary>
	/// <value>The state of the actual.</value>
	public PULL_STATE ActualState
	{
		get{ return actual_state;}
	}

	/// <summary>
	/// Gets the OnAttract event.
	/// </summary>
	/// <value>The on attract.</value>
	public UnityEvent OnAttract
	{
		get{ return on_attract;}
	}
	/// <summary>
	/// Gets the OnLeave event.
	/// </summary>
	/// <value>The OnLeave.</value>
	public UnityEvent OnLeave
	{
		get{ return on_leave;}
	}

	/// <summary>
	/// Gets the OnPush event.
	/// </summary>
	/// <value>The OnPush.</value>
	public UnityEvent OnPush
	{
		get{ return on_push;}
	}
	/// <summary>
	/// Gets the OnBlobPushEnded.
	/// </summary>
	/// <value>The OnBlobPushEnded.</value>
	public UnityEvent OnBlobPushFinished
	{
		get{ return on_blob_push_finish;}
	}
	/// <summary>
	/// Camera distance read in Start. StartLogic and StopLogic restore it, and ChangeZoom toggles
	/// between it and far_zoom.
	/// </summary>
	float default_zoom_value;
	/// <summary>
	/// Gets or sets a value indicating whether the box will be to together.
	/// </summary>
	/// <value><c>true</c> if the box will be to together; otherwise, <c>false</c>.</value>
	public bool GetTogetherActive{get;set;}

	/// <summary>
	/// Unity runs Awake before any Start, so other scripts can find this manager during their own
	/// Start.
	/// </summary>
	void Awake(){
		// Self reference
		Singleton.Instance.PullManager = this;
	}

	// Use this for initialization
	void Start () 
	{		
		// Starts idle, with no box held and no aim open.
		actual_state = PULL_STATE.NONE;
		char_controller = Singleton.Instance.CharacterController;
		// Provisional carry point used until Update computes the real one from the serialized
		// distances.
		pos_player_head = char_controller.transform.position + char_controller.transform.forward+Vector3.up;

		// Later methods use ghost_target_instantiated, ghost_coliision and ghost_box_instantiated
		// without null checks, so these prefabs are expected to be assigned.
		if(prefab_box_target_ghost!=null)
		{
			ghost_target_instantiated = Instantiate(prefab_box_target_ghost);
			ghost_target_instantiated.transform.SetParent(transform);

			ghost_target_instantiated.gameObject.SetActive(false);


			ghost_coliision = TGScriptUtils.CreatDebugPrimitive(PrimitiveType.Sphere,Vector3.zero,0.25f,true,true);
			ghost_coliision.GetComponent<Renderer>().material.color = Color.black;
			ghost_coliision.transform.SetParent(transform);

			ghost_coliision.gameObject.SetActive(false);
		}

		if(prefab_box_ghost!=null)
		{
			ghost_box_instantiated = Instantiate(prefab_box_ghost);
			ghost_box_instantiated.transform.SetParent(transform);
			ghost_box_instantiated.SetActive(false);

			// SetColorGhost reads the ghost's renderers, so it must run after the ghost is
			// instantiated.
			SetColorGhost(Color.white);
		}

		if(ghost_bridge!=null){
			// The serialized prefab reference is replaced by its scene instance, so every later
			// use of ghost_bridge touches the copy.
			ghost_bridge = Instantiate(ghost_bridge);
			
			ghost_bridge.transform.SetParent(transform);
			
			ghost_bridge.SetActive(false);
		}


		obj_looking_as_camera = new GameObject();
		obj_looking_as_camera.name = "ObjLookingAsCamera";

		obj_looking_as_camera.transform.SetParent(transform);

		cam_player = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.CHARACTER_CAM);


		parent_pool_ghost_valid = new GameObject();
		parent_pool_ghost_valid.name = "Parent_valid_ghost";

		parent_pool_ghost_valid.transform.SetParent(transform);

		// Pre-creates 30 valid-box markers, all starting unselected.
		for(int i=0;i<30;++i)
		{
			GameObject ghost_tmp = Instantiate(ghost_attract_object);

			ghost_tmp.transform.SetParent(parent_pool_ghost_valid.transform);

			// Renderer.material gives each marker its own material copy, so the _IsSelected flag
			// can differ per marker.
			ghost_tmp.transform.GetComponent<Renderer>().material.SetFloat("_IsSelected",0f);

			ghost_tmp.transform.GetComponent<Animator>().SetBool("Selected",false);


			pool_ghost_valid.Add(ghost_tmp.GetComponent<SGhostValidPooleable>());
		}

		// After a fast climb the character's height changes, so LevelClimbed rescans which boxes
		// fall inside the vertical window.
		Singleton.Instance.CharacterController.GetComponentInChildren<SFastClimbAimPull>().OnFastClimbEnded.AddListener(LevelClimbed);

		debug_col_to_clamped = TGScriptUtils.CreatDebugPrimitive(PrimitiveType.Cube,Vector3.zero,1f,true,true);
		debug_col_to_clamped.transform.SetParent(transform);
		debug_col_to_clamped.name = "Colision_to_clamped";
		debug_col_to_clamped.SetActive(false);

		debug_pos_clamped = TGScriptUtils.CreatDebugPrimitive(PrimitiveType.Cube,Vector3.zero,0.5f,true,true);
		debug_pos_clamped.transform.SetParent(transform);
		debug_pos_clamped.name = "Pos clamped";
		debug_pos_clamped.SetActive(false);

		debug_pos_col_target = TGScriptUtils.CreatDebugPrimitive(PrimitiveType.Sphere,Vector3.zero,0.5f,true,true);
		debug_pos_col_target.transform.SetParent(transform);
		debug_pos_col_target.name = "Collision_to_target";
		debug_pos_col_target.SetActive(false);

		LookClosestBorderScript = Singleton.Instance.LookForClosestBorderPoint;
		RayClampedPositionsScript = Singleton.Instance.ClampedWaterPositions;

		if(RayClampedPositionsScript==null)
		{
			Debug.Log("Ray clamped positions manager not in scene.************");
		}

		timer_refresh_clamped = this.gameObject.AddComponent<STimer>();

		// Aim movement does not read this delegate; it only selects the vertical mapping used by
		// other callers.
		VerticalSpeed = LinearVerticalSpeed;


		if(sprite_aim_transform!=null)
		{
			sprite_aim_transform.gameObject.SetActive(false);
			// The canvas scale factor converts between pixel coordinates and the canvas units used
			// by anchoredPosition.
			canvas_sprite = sprite_aim_transform.GetComponentInParent<Canvas>();
		}

		if(particles_blob_prefab!=null)
		{
			particles_blob = Instantiate(particles_blob_prefab);
			particles_blob.transform.SetParent(transform);
		}

		// Captured after the camera target is set up, so later resets restore the scene's
		// configured distance.
		default_zoom_value = Singleton.Instance.CharacterController.GetComponent<SCameraTarget>().max_far_distance;
	}

		
	/// <summary>
	/// Order per frame: wall check, camera rotation, obstacle multiplier, carry point,
	/// state-specific aim work, then ghost colour. The carry point depends on forward_multiplier,
	/// so the obstacle check must come first.
	/// </summary>
	void Update()
	{
		if(IsLogicActive)
		{
			CheckIfGhostInWall();
		}


		if(Singleton.Instance.CameraController.CamForward != Vector3.zero)
		{
			rotation_cam_forward = Quaternion.LookRotation(Singleton.Instance.CameraController.CamForward, Vector3.up);
		}

		CheckObjectAttractedCollidingForward();
		SetPositionToPlaceBoxAtPlayerHead();
	

		// This branch also runs when the aim view is closed, so a held box keeps following the
		// character and the ghost keeps tracking the cursor.
		if(actual_state == PULL_STATE.AIM_TO_PUSH)
		{
			if(object_to_attract!=null)
			{
				// here the ghost has to be shown at target pos
				PlaceGhost();
				
				// PlaceGhost moves the target marker first. The box is then carried, and
				// ClampGhostAtTarget builds the ghost pose from the new marker position.
				PlaceObjectAttractedInHead();
				ClampGhostAtTarget();
			}
		}
		else if(actual_state==PULL_STATE.AIM_TO_ATTRACT)
		{
			// With empty hands, the target marker is updated before the nearest box around it is
			// picked.
			PlaceGhost();
			SelectObjectToAttract();
		}

		if(IsLogicActive)
		{
			// Water hits also make this check fail, so the red set in
			// DoLogicRaysFromScreenAimToWorld stays in place.
			if(!CanPlaceBoxAtGhostPosition())
			{
				SetColorGhost(Color.red);
			}
			else
			{
				SetColorGhost(Color.white);
			}
		}
	}



	/// <summary>
	/// Sets the position to place box at player head.
	/// </summary>
	void SetPositionToPlaceBoxAtPlayerHead()
	{
		

		// With distance_right 1 and the aim active, side LEFT gives a carry point one unit to the
		// character's right, and any other side gives one unit to the left. With the aim closed
		// the point is on the left.
		if(is_logic_active)
		{

			if(side_aim==DIRECTIONS.LEFT)
			{
				pos_player_head = char_controller.transform.position + char_controller.transform.forward * distance_forward*forward_multiplier + Vector3.up * distance_up+ char_controller.transform.right*distance_right;
			}
			else
			{
				pos_player_head = char_controller.transform.position + char_controller.transform.forward * distance_forward*forward_multiplier + Vector3.up * distance_up+ char_controller.transform.right*-1f*distance_right;
			}

		}
		else
		{
			pos_player_head = char_controller.transform.position + char_controller.transform.forward * distance_forward*forward_multiplier + Vector3.up * distance_up + char_controller.transform.right*-1f*distance_right;
		}

	}


	/// <summary>
	/// Checks the object attracted colliding forward.
	/// </summary>
	void CheckObjectAttractedCollidingForward()
	{
		// Reset every frame, so the flip lasts only while the obstacle is present.
		forward_multiplier = 1f;

		if(object_to_attract!=null)
		{
			if(ObstacleInFront())
			{
				forward_multiplier = -1f;
			}
		}
	}
	/// <summary>
	/// Places the object attracted in head.
	/// </summary>
	void PlaceObjectAttractedInHead()
	{
		if(!BoxIsBlobing)
		{
			// Reparents only when needed, so each frame does not repeat the hierarchy change.
			if(object_to_attract.transform.parent!=parent_object_attract.transform)
			{
				object_to_attract.transform.SetParent(parent_object_attract.transform);
			}

			// The local offset is reapplied every frame because the box's world position is driven
			// only through the anchor.
			object_to_attract.transform.localPosition = forced_local_position;

			// When the carry point is crowded, it is rebuilt with half the lateral offset. With
			// distance_right 1 and the aim closed, side RIGHT ends one unit to the right (0.5 plus
			// 0.5), and side LEFT ends at the centre line.
			if(!CanMoveObjectToNewPosition())
			{
				pos_player_head = char_controller.transform.position + char_controller.transform.forward * distance_forward*forward_multiplier + Vector3.up * distance_up;

				if(side_aim==DIRECTIONS.LEFT)
				{
					pos_player_head-=char_controller.transform.right*distance_right*0.5f;
				}
				else
				{
					pos_player_head+=char_controller.transform.right*distance_right*0.5f;
				}

				if(!is_logic_active)
				{
					pos_player_head+=char_controller.transform.right*distance_right*0.5f;
				}

			}

			// A lerp by 3 times deltaTime closes about 5 percent of the remaining gap per frame at
			// 60 fps, so the box trails behind the character.
			parent_object_attract.transform.position = Vector3.Lerp(parent_object_attract.transform.position,pos_player_head,Time.deltaTime*3f);
			// Turns at most 250 degrees per second toward the camera rotation combined with the
			// player's requested rotation.
			parent_object_attract.transform.rotation = Quaternion.RotateTowards(parent_object_attract.transform.rotation,rotation_cam_forward*rotation_desired, Time.deltaTime*250f);
		}

		// Applied even while blobbing, so the box keeps its alignment relative to the anchor
		// during the animation.
		object_to_attract.transform.localRotation = forced_local_rotation;
	}
	/// <summary>
	/// Obstacles the in front.
	/// </summary>
	/// <returns><c>true</c>, if in front was obstacled, <c>false</c> otherwise.</returns>
	bool ObstacleInFront()
	{
		// Casts 2 units forward from head height against every layer. Any hit that is not the held
		// box counts as an obstacle.
		ray_to_do_casting.origin = char_controller.transform.position + Vector3.up*distance_up;
		ray_to_do_casting.direction = char_controller.transform.forward;

		RaycastHit[] all_hits = Physics.RaycastAll(ray_to_do_casting,2f);

		for(int i=0;i<all_hits.Length;++i)
		{
			if(all_hits[i].transform!=object_to_attract.transform)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Checks if ghost in wall.
	/// </summary>
	void CheckIfGhostInWall(){

		// With empty hands there is no ghost box, so the flag is simply cleared.
		if(actual_state==PULL_STATE.AIM_TO_ATTRACT)
		{
			ghost_in_wall = false;
		}
		else
		{
			ray_to_do_casting.origin = cam_player.transform.position;

			ray_to_do_casting.direction = (ghost_box_instantiated.transform.position - cam_player.transform.position);
			
			Debug.DrawRay(ray_to_do_casting.origin,ray_to_do_casting.direction*100f,Color.blue);
			
			if(Physics.Raycast(ray_to_do_casting, out raycast_hit,100f,collide_mask_ghost.value)) {
				
				// A normal with a dot product above 0.75 against world up, within about 41 degrees
				// of vertical, counts as ground. A steeper surface on the camera-to-ghost line
				// marks the ghost as inside a wall.
				if(Vector3.Dot(raycast_hit.normal,Vector3.up)>0.75f)
				{
					ghost_in_wall = false;
				}
				else
				{
					ghost_in_wall = true;
				}
				
			}
			else{
				ghost_in_wall = false;
			}
		}


	}

	/// <summary>
	/// Hides the generic ghost and shows the type-specific ghost from GhostBoxManager at the same
	/// position, turned to match the held box aligned with the ghost's forward.
	/// </summary>
	void CustomGhostPlacement(){
		ghost_box_instantiated.SetActive(false);
		
		if(box_script_attracted!=null)
		{

			GameObject ghost_box = Singleton.Instance.CharacterManager.GhostBoxManager.GetGhostBox(box_script_attracted.GetCustomGhostType());

			ghost_box.transform.position = ghost_box_instantiated.transform.position;
			ghost_box.transform.rotation = TGScriptUtils.GetAlignedRotationWithVector(object_to_attract.rotation,ghost_box_instantiated.transform.forward);

			ghost_box.SetActive(true);
		}
	}

	/// <summary>
	/// The bridge ghost is shown only for bridge boxes whose up vector is within about 26 degrees
	/// of world up (dot above 0.90). In every other case it is hidden.
	/// </summary>
	void PlaceBridgeGhost()
	{
		if(box_script_attracted!=null){
			if(box_script_attracted is SBridgeBoxLogic)
			{
				if(Vector3.Dot(object_to_attract.transform.up,Vector3.up)>0.90f)
				{
					if(!ghost_bridge.activeInHierarchy)
					{
						ghost_bridge.SetActive(true);
					}

					ghost_bridge.transform.position = ghost_box_instantiated.transform.position;
					
					ghost_bridge.transform.rotation = TGScriptUtils.GetAlignedRotationWithVector(object_to_attract.rotation,ghost_box_instantiated.transform.forward);
				}
				else
				{
					if(ghost_bridge.activeInHierarchy)
					{
						ghost_bridge.SetActive(false);
					}
				}
			}
		}
		else
		{
			if(ghost_bridge.activeInHierarchy)
			{
				ghost_bridge.SetActive(false);
			}
		}
	}

	/// <summary>
	/// A target normal with a dot product of at least 0.95 against up, within about 18 degrees, is
	/// treated as a floor. The ghost sits half a unit above the marker, and its rotation snaps to
	/// the held box's axes.
	/// </summary>
	void ClampGhostAtTarget(){

		if(Vector3.Dot(normal_point_target,Vector3.up)>=0.95f)
		{
			ghost_box_instantiated.transform.position = ghost_target_instantiated.transform.position + Vector3.up*0.5f;


			// Resetting to identity first means the closest-axis lookups below compare against
			// world axes, not against last frame's pose.
			ghost_box_instantiated.transform.rotation = Quaternion.identity;

			Vector3 closest_object_y = TGScriptUtils.GetClosestTransformVector(ghost_box_instantiated.transform, Vector3.up);
			Vector3 closest_object_z= TGScriptUtils.GetClosestTransformVector(ghost_box_instantiated.transform, Vector3.forward);
			
			ghost_box_instantiated.transform.rotation = TGScriptUtils.GetAlignedRotationWithVector(object_to_attract.rotation,closest_object_z,closest_object_y);

		}
		else
		{
			// On walls or slopes the ghost is pushed half a unit out along the normal, as well as
			// half a unit up, and faces away from the surface.
			ghost_box_instantiated.transform.position = ghost_target_instantiated.transform.position + Vector3.up*0.5f+normal_point_target*0.5f;
			
			ghost_box_instantiated.transform.rotation = Quaternion.LookRotation(normal_point_target,Vector3.up);
		}


		// The pose computed above is only the unsnapped default. ClampFinalPos may replace it with
		// a candidate.
		ClampFinalPos();

	}

	/// <summary>
	/// Determines whether this instance can move object to new position.
	/// </summary>
	/// <returns><c>true</c> if this instance can move object to new position; otherwise, <c>false</c>.</returns>
	bool CanMoveObjectToNewPosition()
	{
		// The carry point is blocked if any collider other than the held box lies within one unit
		// on the ghost collision layers. The ray set up below is only for the debug line.
		Collider[] cols = Physics.OverlapSphere(pos_player_head,1 , collide_mask_ghost.value);
		
		ray_to_do_casting.origin  = last_valid_forced_position;
		ray_to_do_casting.direction  = parent_object_attract.transform.position - last_valid_forced_position;
		
		Debug.DrawRay(ray_to_do_casting.origin,ray_to_do_casting.direction*(parent_object_attract.transform.position-last_valid_forced_position).magnitude,Color.red);
		
		for(int i=0;i<cols.Length;++i)
		{

			if(cols[i].transform!=object_to_attract.transform)
			{
				return false;
			}
		}
		
		
		return true;
	}
	/// <summary>
	/// Looks the alternative place to object.
	/// </summary>
	void LookAlternativePlaceToObject()
	{
		// Projects the character to the box's height and searches back toward the character for a
		// free spot. The result is stored in last_valid_forced_position.
		Vector3 current_pos_char = char_controller.transform.position;
		Vector3 pos_box = parent_object_attract.transform.position;

		current_pos_char.y = pos_box.y+forced_local_position.y;

		Vector3 dir_ray_point = current_pos_char - (parent_object_attract.transform.position+forced_local_position);

	

		Vector3 pos_to_place_object = Vector3.zero;



		ray_to_do_casting.origin = current_pos_char;
		ray_to_do_casting.direction = dir_ray_point*-1f;

		float distance_check = (parent_object_attract.transform.position-current_pos_char).magnitude;

		Debug.DrawRay(ray_to_do_casting.origin,ray_to_do_casting.direction*distance_check,Color.magenta);

		// Starts from the first non-held hit along the ray, or from the anchor position when
		// nothing else is hit.
		RaycastHit[] hits = Physics.RaycastAll(ray_to_do_casting, distance_check+1,collide_mask_ghost.value);

		pos_to_place_object = parent_object_attract.transform.position;

		for(int i=0;i<hits.Length;++i)
		{
			if(hits[i].transform!=object_to_attract.transform)
			{
				pos_to_place_object = hits[i].point;
				break;
			}
		}


		// Each retry advances by dir_ray_point scaled by a tenth of the start-to-character
		// distance. dir_ray_point points toward the character, so the search moves inward.
		float total_distance = (pos_to_place_object-current_pos_char).magnitude/10f;

		bool collision = false;

		// Gives up after 15 tries, leaving last_valid_forced_position unchanged.
		for(int i=0;i<15;++i)
		{
			Collider[] cols = Physics.OverlapSphere(pos_to_place_object, 1f , collide_mask_ghost.value);

			collision = false;

		
			Debug.DrawRay(pos_to_place_object,Vector3.up,Color.yellow);
			
			for(int j=0;j<cols.Length;++j)
			{


				if(cols[j].transform!=object_to_attract.transform)
				{
					collision=true;
				}
			}
			
			if(!collision)
			{

				last_valid_forced_position = pos_to_place_object;
				break;
			}
			else
			{
				pos_to_place_object+=(dir_ray_point*total_distance);
			}
		}
	}

	/// <summary>
	/// Places the ghost.
	/// </summary>
	void PlaceGhost()
	{		
		// Runs the three cursor steps in dependency order. Aim input sets pos_in_screen, the side
		// check reads it, and the world ray is cast from it.
		screen_size = new Vector2(Screen.width,Screen.height);

		ray_to_do_casting = new Ray(cam_player.transform.position,cam_player.transform.forward);

		raycast_hit = new RaycastHit();

		Camera main = Singleton.Instance.CameraController.GetComponent<Camera>();

		SetAim2DScreen();


		SetAimSide();


		DoLogicRaysFromScreenAimToWorld();






	}

	/// <summary>
	/// Sets the aim2 d screen with joystick.
	/// </summary>
	void SetAim2DScreen()
	{
		// Both right-stick axes are read raw. Under mouse input they are scaled by
		// input_multiplier_keyboard before the 0.15 dead-zone test.
		float aim_y_input = Singleton.Instance.InputManager.GetAxisValueRaw("VerticalRight");
		float aim_x_input = Singleton.Instance.InputManager.GetAxisValueRaw("HorizontalRight");

		if(Singleton.Instance.InputManager.GetActualType()==InputManager.INPUT_TYPE.MOUSE)
		{
			aim_y_input*=input_multiplier_keyboard;
			aim_x_input*=input_multiplier_keyboard;
		}

		if(Mathf.Abs(aim_y_input)>0.15f)
		{
			// Both axes scale with Screen.height, so equal input moves the cursor equally far in
			// pixels. Input 1, speed 1, sensitivity 1, height 1080 and 60 fps gives 18 pixels per
			// frame.
			pos_y_aim+=aim_y_input*speed_move_ghost*Singleton.Instance.OptionsManager.OptionsData.GameOptions.AimSensitivity*Time.deltaTime*Screen.height;
		}

		if(Mathf.Abs(aim_x_input)>0.15f)
		{
			pos_x_aim+=aim_x_input*speed_move_ghost*Singleton.Instance.OptionsManager.OptionsData.GameOptions.AimSensitivity*Time.deltaTime*Screen.height;
		}

		// Keeps a ninth of the width clear on each side. At 1920 pixels wide, x stays between
		// about 213.3 and 1706.7, while y may use the full height.
		pos_x_aim = Mathf.Clamp(pos_x_aim,Screen.width/9f,Screen.width-(Screen.width/9f));
		pos_y_aim = Mathf.Clamp(pos_y_aim,0f,Screen.height);

		// anchoredPosition is in canvas units, so pixels are divided by the scale factor here. The
		// next line multiplies back to get the pixel position used for casting.
		sprite_aim_transform.anchoredPosition = new Vector2(pos_x_aim/canvas_sprite.scaleFactor,pos_y_aim/canvas_sprite.scaleFactor);

		pos_in_screen = sprite_aim_transform.anchoredPosition*sprite_aim_transform.GetComponentInParent<Canvas>().scaleFactor;		
	}

	void SetAimSide()
	{
		Camera main = Singleton.Instance.CameraController.GetComponent<Camera>();


		pos_player = Singleton.Instance.CharacterController.transform.position;
		pos_player_screen = main.WorldToScreenPoint(Singleton.Instance.CharacterController.transform.position);
		// The rectangle runs from two carry offsets to the character's left, at foot level, to two
		// offsets to the right and two carry heights up, all projected to the screen.
		pos_initial_screen = main.WorldToScreenPoint(pos_player - (char_controller.transform.right*distance_right*2f));

		pos_final_screen = main.WorldToScreenPoint(pos_player + (char_controller.transform.right*distance_right*2f+Vector3.up*distance_up*2f));
		
		rect_zoneplayer_screen.Set(pos_initial_screen.x,pos_initial_screen.y,pos_final_screen.x-pos_initial_screen.x,pos_final_screen.y-pos_initial_screen.y);
		
		if(rect_zoneplayer_screen.Contains(pos_in_screen))
		{
			// Inside the zone, the half of the screen the cursor is on picks the side.
			if(pos_in_screen.x>Screen.width/2)
			{
				side_aim = DIRECTIONS.RIGHT;
			}
			else
			{
				side_aim= DIRECTIONS.LEFT;
			}
		}
	}


	/// <summary>
	/// Does the logic rays from screen aim to world.
	/// </summary>
	void DoLogicRaysFromScreenAimToWorld()
	{

		Camera main = Singleton.Instance.CameraController.GetComponent<Camera>();




		ray_to_do_casting = main.ScreenPointToRay(pos_in_screen);

		

		Debug.DrawRay(ray_to_do_casting.origin,ray_to_do_casting.direction*300,Color.yellow);


		// Casts 300 units, including trigger colliders, so trigger volumes on the ghost layers can
		// also hold the target.
		all_cam_to_target_rayhits = Physics.RaycastAll(ray_to_do_casting,300,collide_mask_ghost.value,QueryTriggerInteraction.Collide);

		int pos_index=-1;
		// The 5000 start value exceeds the 300-unit ray length, so any real hit replaces it.
		float min_pos = 5000;

		in_front_cursor = false;

		if(all_cam_to_target_rayhits.Length>=0)
		{
			SBaseBox col_script;

			bool in_prev_box = false;

			for(int i=0;i<all_cam_to_target_rayhits.Length;++i)
			{
				// Hits on the currently held box are skipped, so the target sees through it.
				// in_front_cursor records that the box was in the way.
				in_prev_box=false;
				col_script = all_cam_to_target_rayhits[i].transform.GetComponent<SBaseBox>();

				if(col_script!=null)
				{
					// hit the same box selected
					if(col_script == box_script_attracted)
					{
						in_prev_box = true;
						// in front of cursor
						in_front_cursor = true;
					}
				}

				if(!in_prev_box)
				{
					if(all_cam_to_target_rayhits[i].distance<min_pos)
					{
						pos_index = i;
						min_pos = all_cam_to_target_rayhits[i].distance;
					}
				}
			}
		}
		else
		{
			ghost_target_instantiated.SetActive(false);
		}
        
        
        // When nothing qualifies, the target marker keeps last frame's position and normal.
        if(pos_index!=-1)
		{
			float multiplier_offset_water = 1f;

			hitting_water = false;

			// Water hits push the marker further off the surface and mark the ghost as not
			// placeable.
			if(all_cam_to_target_rayhits[pos_index].transform.CompareTag("MyWater"))
			{
				multiplier_offset_water = offset_multiplier_water;

				SetColorGhost(Color.red);

				hitting_water = true;
			}

			// With offset_z_fighting 0.05 the marker sits 0.05 above the surface, or 0.1 on water
			// with the default multiplier of 2.
			ghost_target_instantiated.transform.position = all_cam_to_target_rayhits[pos_index].point + all_cam_to_target_rayhits[pos_index].normal*offset_z_fighting*multiplier_offset_water;

			normal_point_target = all_cam_to_target_rayhits[pos_index].normal;

			
			// Looking at a point 2 units along the normal turns the marker's forward axis to the
			// surface normal.
			ghost_target_instantiated.transform.LookAt(all_cam_to_target_rayhits[pos_index].point+all_cam_to_target_rayhits[pos_index].normal*2f);

			Debug.DrawRay(all_cam_to_target_rayhits[pos_index].point,normal_point_target*2f,Color.magenta);
			
		}

	}

	/// <summary>
	/// Sets the color ghost.
	/// </summary>
	/// <param name="_color">Color.</param>
	void SetColorGhost(Color _color){

		// Writes to the shared material asset, so every renderer using that material changes
		// colour, not just this ghost.
		List<MeshRenderer> rend = new List<MeshRenderer>();

		rend.AddRange(ghost_box_instantiated.GetComponentsInChildren<MeshRenderer>());

		for(int i=0;i<rend.Count;++i)
		{
			rend[i].sharedMaterial.SetColor("_AimColor",_color);
		}
	}

	/// <summary>
	/// Culls the object attracted.
	/// </summary>
	/// <param name="_cull">If set to <c>true</c> cull.</param>
	void CullObjectAttracted(bool _cull){
		
		List<MeshRenderer> rend = new List<MeshRenderer>();
		
		// Only MeshRenderers on the rigidbody's own object are toggled, not those on its children.
		rend.AddRange(object_to_attract.GetComponents<MeshRenderer>());
		
		for(int i=0;i<rend.Count;++i)
		{
			rend[i].enabled = !_cull;
			
		}
	}




	/// <summary>
	/// Records which horizontal side of the carried box's screen position the cursor is not on.
	/// </summary>
	void SetPositionAwayFromCursor()
	{
		Camera cam = Singleton.Instance.CameraController.GetComponent<Camera>();

		Vector3 screen_coords = cam.WorldToScreenPoint(parent_object_attract.transform.position);
		
		if(pos_in_screen.x >screen_coords.x)
		{
			pos_away_from_cursor = Vector3.left;
		}
		else
		{
			pos_away_from_cursor = Vector3.right;
		}
	}


	void SwitchToLinear()
	{
		VerticalSpeed = LinearVerticalSpeed;
	}
	void SwitchToNonLinear(){
		VerticalSpeed = NonLinearVerticalSpeed;
	}


	/// <summary>
	/// Piecewise curve through (0.1,0), (section_1,output_1), (section_2,output_2) and
	/// (1,output_3). With the defaults, an input of -0.7 lies between 0.6 and 0.85, so it uses the
	/// middle segment and is then negated.
	/// </summary>
	float NonLinearVerticalSpeed(float _joystick_input)
	{
		// setting pos 1

		Vector2 pos_1 = new Vector2(0.1f,0f);
		Vector2 pos_2 = new Vector2(section_1,output_1);
		Vector2 pos_3 = new Vector2(section_2,output_2);
		Vector2 pos_4 = new Vector2(1f,output_3);

		float output_input = _joystick_input;

		// Zero input counts as positive.
		int sign_input = (_joystick_input<0)?-1:1;

		float value_to_check = Mathf.Abs(_joystick_input);
	
		if(value_to_check<=pos_2.x)
		{
			output_input = TGScriptUtils.LinearFormula(pos_1,pos_2,value_to_check);
		}
		else if(value_to_check>pos_2.x && value_to_check<=pos_3.x)
		{
			output_input = TGScriptUtils.LinearFormula(pos_2,pos_3,value_to_check);
		}
		else if(value_to_check>pos_3.x){

			// line from pos_3 to pos_4
			output_input = TGScriptUtils.LinearFormula(pos_3,pos_4,value_to_check);

		}

		output_input*=sign_input;

		return output_input;
	}

	float LinearVerticalSpeed(float _joystick_input)
	{
		return _joystick_input;
	}


	/// <summary>
	/// Sets the opacity ghost target.
	/// </summary>
	/// <param name="_value">Value to change opacity from 1 to 0.</param>
	void SetOpacityGhostTarget(float _value)
	{		
		// Renderer.material creates per-renderer copies, so opacity changes apply only to the
		// target marker.
		List<Renderer> opacity_blocks = new List<Renderer>();
		
		opacity_blocks.AddRange(ghost_target_instantiated.GetComponentsInChildren<Renderer>());
		
		for(int i=0;i<opacity_blocks.Count;++i)
		{
			opacity_blocks[i].material.SetFloat("_Opacity",_value);
			opacity_blocks[i].material.SetFloat("_TextureOpacity",_value);
		}
	}

	void SelectObjectToAttract()
	{
		// Searches every layer within one unit of the target marker. A box must also be pullable
		// and present in list_valid_boxes.
		Collider[] all_cols = Physics.OverlapSphere(ghost_target_instantiated.transform.position,1f);


		float min_distance = 5000;
		bool founded = false;

		// The previous highlight is cleared first, so a box that left the sphere loses it even
		// when nothing new is found.
		SelectBoxUI(object_close_to_select,false);

		if(all_cols.Length>0)
		{
			for(int i=0;i<all_cols.Length;++i)
			{
				SBaseBox bas_col = all_cols[i].transform.GetComponent<SBaseBox>();

				if(bas_col!=null)
				{
					if(bas_col.CanBePulled && list_valid_boxes.Contains(bas_col))
					{
						// Distance is measured to the box's Center, and the closest box wins. Each
						// improvement moves the highlight from the old winner to the new one.
						float distance_ghost_col = Vector3.Distance (bas_col.Center,ghost_target_instantiated.transform.position);

					
						if(distance_ghost_col<min_distance)
						{
							min_distance = distance_ghost_col;

							SelectBoxUI(object_close_to_select,false);
							
							object_close_to_select = bas_col;
							
							SelectBoxUI(object_close_to_select,true);

							founded = true;
						}
					}
				}
			}
		}

		if(!founded)
		{
			object_close_to_select = null;
		}
	}

	void SelectBoxUI(SBaseBox _box,bool _selected)
	{
		if(_box==null)
		{
			return;
		}

		// Renderers under RootTransform include the pooled marker that AddBoxToValid parented
		// there, so the marker's _IsSelected flag follows too.
		Transform box_object = _box.RootTransform;

		Renderer[] rends = box_object.GetComponentsInChildren<Renderer>();

        Animator anim = _box.GetComponentInChildren<Animator>();

        if (anim != null)
        {
            anim.SetBool("Selected", _selected);
		}

		float selection_value=0f;

		if(_selected)
		{
			selection_value = 1f;
		}
		else
		{
			selection_value = 0f;
		}

		for(int i=0;i<rends.Length;++i)
		{
			rends[i].material.SetFloat("_IsSelected", selection_value);
		}



	}
	
	/// <summary>
	/// Destroys all UI.
	/// </summary>
	void DestroyAllUI(){

		// Returns every pooled marker, clearing the valid-box highlights.
		pool_ghost_valid.FreeAll();
	}

	/// <summary>
	/// Opens aiming. Empty hands start box selection; a held box starts ghost placement with fresh
	/// clamp candidates.
	/// </summary>
	public void StartLogic()
	{

		is_logic_active = true;

		Singleton.Instance.CameraManager.ChangeCurrentCameraState(CAMERA_STATE.AIM);
        // Any zoom left from ChangeZoom is undone, and the toggle is reset to match.
        Singleton.Instance.CharacterController.GetComponent<SCameraTarget>().max_far_distance = default_zoom_value;
        is_default_zoom = true;

        if (object_to_attract==null)
		{
			// Valid boxes are rebuilt around the character's current height before selection
			// begins.
			FindValidBoxes();

			actual_state = PULL_STATE.AIM_TO_ATTRACT;

			ghost_target_instantiated.SetActive(true);
			ghost_box_instantiated.SetActive(false);

			ghost_target_instantiated.GetComponentInChildren<Renderer>().material.SetColor("_TintColor",Color.white);

			box_script_attracted = null;

			SetOpacityGhostTarget(0.5f);
			rotation_desired = Quaternion.identity;
		}
		else
		{
			actual_state = PULL_STATE.AIM_TO_PUSH;

			ghost_target_instantiated.SetActive(false);
			ghost_box_instantiated.SetActive(true);
			
			ghost_target_instantiated.GetComponentInChildren<Renderer>(true).material.SetColor("_TintColor",Color.white);

			ghost_box_instantiated.transform.rotation = Quaternion.identity;


			SetOpacityGhostTarget(0f);
			// Generated and custom candidates are built now, and the timer refreshes the generated
			// ones while aiming.
			CreateClampedPositions();

			CreateCustomClampedPositions();
			timer_refresh_clamped.StartTimer(0.5f,true,UpdateClampedPositions);
		}

		// World interaction is stopped 0.2 seconds later instead of immediately.
		StartCoroutine(RefreshWorldInteractionDelayed(false));
		ghost_coliision.SetActive(false);
		ghost_bridge.SetActive(false);

		sprite_aim_transform.gameObject.SetActive(true);

		// The cursor restarts at the screen centre each time aiming opens.
		pos_x_aim = Screen.width/2f;
		pos_y_aim = Screen.height/2f;

		// This final call leaves the target marker at 0.5 opacity in both branches.
		SetOpacityGhostTarget(0.5f);
	}


	/// <summary>
	/// Closes aiming. The held references are cleared only in AIM_TO_ATTRACT or NONE, so in
	/// AIM_TO_PUSH the player keeps carrying the box.
	/// </summary>
	public void StopLogic()
	{

		is_logic_active = false;
		hitting_water=false;

        Singleton.Instance.CharacterController.GetComponent<SCameraTarget>().max_far_distance = default_zoom_value;
        is_default_zoom = true;

        // The camera is told not to return to precise aim after leaving the aim view.
        Singleton.Instance.CameraController.HasToReturnToPreciseAim = false;

		// if the player not has pull nothing
		if(actual_state == PULL_STATE.AIM_TO_ATTRACT)
		{
			// The requested rotation is reset only when nothing is held.
			rotation_desired = Quaternion.identity;

			is_logic_active=false;
			
			object_to_attract = null;
			
			box_script_attracted = null;

			StartCoroutine(RefreshWorldInteractionDelayed(true));

		}
		else if(actual_state == PULL_STATE.NONE)
		{

			is_logic_active=false;
			
			object_to_attract = null;
			
			box_script_attracted = null;

			StartCoroutine(RefreshWorldInteractionDelayed(true));
		}
		

		ghost_target_instantiated.SetActive(false);
		ghost_coliision.SetActive(false);
		ghost_box_instantiated.SetActive(false);
		ghost_bridge.SetActive(false);

		
		sprite_aim_transform.gameObject.SetActive(false);


		Singleton.Instance.CameraManager.ChangeCurrentCameraState(CAMERA_STATE.NORMAL);
		
		ghost_target_instantiated.GetComponentInChildren<Renderer>(true).material.SetColor("_TintColor",Color.white);
		
		SetColorGhost(Color.white);
		// Markers on valid boxes are returned to the pool, since selection ends with the aim view.
		DestroyAllUI();

		// Stops the periodic clamp refresh. UpdateClampedPositions would skip its work anyway
		// while the aim is closed.
		timer_refresh_clamped.Stop();
	
	}

	/// <summary>
	/// The 0.2 second wait happens before world interaction is started or stopped. A forced refresh
	/// follows either way.
	/// </summary>
	public IEnumerator RefreshWorldInteractionDelayed(bool _start){

		yield return new WaitForSeconds(0.2f);

		if(_start)
		{
			Singleton.Instance.WorldInteraction.StartWorldInteraction();
		}
		else
		{
			Singleton.Instance.WorldInteraction.StopWorldInteraction();
		}

		Singleton.Instance.WorldInteraction.ForceRefresh(true);
	}

	/// <summary>
	/// Finds the valid boxes.
	/// </summary>
	void FindValidBoxes(bool _show_ui = true)
	{

		// Rebuilt from the current island's children. Without a current island the list stays
		// empty and no box is valid.
		list_all_boxes.Clear();
		if(Singleton.Instance.CharacterManager.CurrentIsland!=null)
		{
			list_all_boxes.AddRange(Singleton.Instance.CharacterManager.CurrentIsland.GetComponentsInChildren<SBaseBox>());
		}

		DestroyAllUI();

		list_valid_boxes.Clear();

		float distance_y_check = 0;

		bool add_valid = false;

		for(int i=0;i<list_all_boxes.Count;++i){

			add_valid = true;

			Vector3 pos_compare = list_all_boxes[i].RootTransform.position;
			// Both branches use the same limit, so a box is kept when its root is within 50.1
			// units above or below the character. A box 60 units below is rejected.
			distance_y_check = pos_compare.y - char_controller.transform.position.y;

			if(distance_y_check < 0){

				if(Mathf.Abs(distance_y_check)>50.1f)
				{
					add_valid = false;
				}
			}
			else{

				if(Mathf.Abs(distance_y_check)>50.1f)
				{
					add_valid = false;
				}
			}
			
			if(!list_all_boxes[i].CanBePulled){
				add_valid = false;
			}
			
			if(add_valid){
				AddBoxToValid(list_all_boxes[i],_show_ui);
			}
		}

	}

	/// <summary>
	/// Adds the box to valid.
	/// </summary>
	/// <param name="_box_to_add">Box to add.</param>
	void AddBoxToValid(SBaseBox _box_to_add,bool _show_ui = true)
	{
		// Keeps list_all_boxes a superset of the valid list. list_valid_boxes itself is appended
		// without a duplicate check.
		if(!list_all_boxes.Contains(_box_to_add))
		{
			list_all_boxes.Add(_box_to_add);
		}

		list_valid_boxes.Add(_box_to_add);
		if(_show_ui){
            // Each visible valid box gets a pooled marker parented at its root with zero offset,
            // unit scale and no selection.
            GameObject box_to_show = pool_ghost_valid.InstantiateObject(Vector3.zero, Quaternion.identity).gameObject;
			box_to_show.transform.SetParent(_box_to_add.RootTransform);
			
			box_to_show.transform.localPosition = Vector3.zero;
			box_to_show.transform.localRotation = Quaternion.identity;
			
			box_to_show.transform.GetComponent<Renderer>().material.SetFloat("_IsSelected",0f);
			box_to_show.transform.GetComponent<Animator>().SetBool("Selected",false);
			
			box_to_show.transform.localScale = Vector3.one;
		}

		// A wind box also makes valid the box held in its area, so that box can be pulled out of
		// the wind.
		if(_box_to_add is SWindBox )
		{
			SWindBox casted = (SWindBox)_box_to_add;

			if(casted.AreaLogic.CurrentRigidbody!=null)
			{

				SBaseBox col_object = casted.AreaLogic.CurrentRigidbody.GetComponent<SBaseBox>();
				
				if(col_object!=null)
				{
					list_valid_boxes.Add(col_object);

					if(_show_ui){
                        GameObject valid_ghost = pool_ghost_valid.InstantiateObject(Vector3.zero, Quaternion.identity).gameObject;

						valid_ghost.transform.SetParent(col_object.RootTransform);
						
						
						valid_ghost.transform.localPosition = Vector3.zero;
						valid_ghost.transform.localRotation = Quaternion.identity;
						
						valid_ghost.transform.GetComponent<Renderer>().material.SetFloat("_IsSelected",0f);
						
						valid_ghost.transform.GetComponent<Animator>().SetBool("Selected",false);
						
						valid_ghost.transform.localScale = Vector3.one;
					}
				}

			}
		}

	}

	/// <summary>
	/// Rebuilds the snap candidates for the held box. With nothing held the list stays empty.
	/// </summary>
	public void CreateClampedPositions(){

		// first destroy
		list_clamped_positions.Clear();

		int count = list_all_boxes.Count;

		if(object_to_attract!=null)
		{
			for(int i=0;i<count;++i)
			{
				// Each scene box appends its own candidates for the held box through the ref list.
				list_all_boxes[i].AddPositionsToClampedList(ref list_clamped_positions,object_to_attract.GetComponent<SBaseBox>());
			}
		}

		Vector3 extents_to_check = new Vector3(0.4f,0.4f,0.4f);

		// Iterating backwards keeps RemoveAt from skipping the element that shifts into the
		// removed slot.
		for(int i=list_clamped_positions.Count-1;i>=0;--i)
		{

			// Tests a 0.8-unit box centred half a unit above the candidate against all layers,
			// ignoring triggers. Any overlap discards the candidate.
			if(Physics.CheckBox(list_clamped_positions[i].clamped_pos+Vector3.up*0.5f,extents_to_check,list_clamped_positions[i].clamped_rotation,-1,QueryTriggerInteraction.Ignore))
			{
				list_clamped_positions.RemoveAt(i);
			}
		}


		// Leftover debug objects are destroyed on each rebuild.
		for(int i=0;i<list_debug_clamped_pos.Count;++i)
		{
			Destroy(list_debug_clamped_pos[i]);
		}

		list_debug_clamped_pos.Clear();

	}

	/// <summary>
	/// Creates the custom clamped positions.
	/// </summary>
	private void CreateCustomClampedPositions()
	{
		// Replaces the list with the service's result and then prunes it with the same overlap
		// test used for generated candidates.
		list_clamped_custom = Singleton.Instance.CustomClampedPositions.ReturnAllCustomClampedPositions();

		Vector3 extents_to_check = new Vector3(0.4f,0.4f,0.4f);
		
		for(int i=list_clamped_custom.Count-1;i>=0;--i)
		{
			
			if(Physics.CheckBox(list_clamped_custom[i].clamped_pos+Vector3.up*0.5f,extents_to_check,list_clamped_custom[i].clamped_rotation,-1,QueryTriggerInteraction.Ignore))
			{
				list_clamped_custom.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Updates the clamped positions.
	/// </summary>
	public void UpdateClampedPositions(){
		
		// Only rebuilds while aiming, so the timer does no work while the box is carried with the
		// aim closed.
		if(is_logic_active)
		{			
			CreateClampedPositions();

		}
	}



	public CLAMPTYPE CurrentClampType
	{
		get{ return current_clamp_type;}
		set{ current_clamp_type = value;}
	}


	/// <summary>
	/// Chooses the ghost's snap point near the target marker. Candidates are tried in order:
	/// generated, custom, border, ray-based, wall. Later sources replace the current choice through
	/// TryToClampAtCustomPosition, and a forced wall point overrides all of them.
	/// </summary>
	void ClampFinalPos()
	{
		float min_distance = 5000;
		
		int min_index = -1;
		
		float distance_check;
		
		CLAMPTYPE clamp_type = CLAMPTYPE.NOTCLAMPED;
		current_clamp_type = clamp_type;

		// Distances are measured from the target marker, not from the ghost.
		Vector3 pos_compare = ghost_target_instantiated.transform.position;
		
		for(int i=0;i<list_clamped_positions.Count;++i)
		{
			distance_check =Vector3.Distance(list_clamped_positions[i].clamped_pos,pos_compare);
			
			// A generated candidate must be within min_distance_to_clamp, 1.5 by default, and
			// nearer than any earlier one.
			if(distance_check<min_distance && distance_check < min_distance_to_clamp)
			{
				min_distance = distance_check;
				min_index = i;
			}
		}
		// Holds the nearest generated distance, or 5000 when none is in range.
		distance_close_clamp = min_distance;

		SClampedPosition aux = null;
		
		if(min_index!=-1)
		{
			aux = list_clamped_positions[min_index];
		}

		for(int i=0;i<list_clamped_custom.Count;++i)
		{

			distance_check =Vector3.Distance(list_clamped_custom[i].clamped_pos,pos_compare);

			
			// A custom candidate must be strictly nearer than the best generated one. min_index is
			// reused here but is not read afterwards.
			if(distance_check<min_distance && distance_check < min_distance_to_clamp)
			{
				min_distance = distance_check;
				min_index = i;
				aux = list_clamped_custom[i];

				clamp_type = CLAMPTYPE.CUSTOM;
			}
		}

		SClampedPosition point_close = LookClosestBorderScript.GetClosestPoint(pos_compare,Quaternion.identity);


		if(point_close!=null)
		{
			if(TryToClampAtCustomPosition(point_close,aux,ref distance_close_clamp,ref min_distance,pos_compare))
			{
				aux = point_close;
				clamp_type =CLAMPTYPE.BORDER;
			}
		}




		SClampedPosition point_ray_close;

		if(RayClampedPositionsScript!=null)
		{
			point_ray_close= RayClampedPositionsScript.GetClampedPosition(pos_compare);


			// if not null and checks custom clamped point
			if(point_ray_close!=null)
			{
				if(TryToClampAtCustomPosition(point_ray_close,aux,ref distance_close_clamp,ref min_distance,pos_compare))
				{
					aux = point_ray_close;
					clamp_type =CLAMPTYPE.RAY;
				}
			}
		}

		// check borders position

		SClampedPosition wall_point_close = LookClosestBorderScript.GetClosestPointOnWall(pos_compare,Quaternion.identity,true,null);
		
		if(wall_point_close!=null)
		{
			// A forced wall point wins regardless of distance or of the candidates before it.
			if(wall_point_close.is_forced)
			{
				aux = wall_point_close;
				clamp_type =CLAMPTYPE.WALL;

			}
			else if(TryToClampAtCustomPosition(wall_point_close,aux,ref distance_close_clamp,ref min_distance,pos_compare))
			{
				aux = wall_point_close;
				
				clamp_type = CLAMPTYPE.WALL;
			}
		}

		if(aux!=null)
		{
			// Forced points bypass the distance test. For others, min_distance still holds 5000
			// unless some candidate updated it.
			if(min_distance<min_distance_to_clamp || aux.is_forced){

				current_clamp_type = CLAMPTYPE.NOTCLAMPED;
				
				current_clamp_type = clamp_type;
				
				// Candidates are stored at floor level, so the ghost centre goes half a unit up.
				pos_ghost_clamped = aux.clamped_pos+Vector3.up*0.5f;
				
				if(show_debug_primitives){
					debug_pos_clamped.transform.position = pos_ghost_clamped;
				}
				
				ghost_box_instantiated.transform.position = pos_ghost_clamped;
				
				ghost_box_instantiated.transform.rotation = aux.clamped_rotation;


				Vector3 closest_object_y = TGScriptUtils.GetClosestTransformVector(ghost_box_instantiated.transform, Vector3.up);
				Vector3 closest_object_z= TGScriptUtils.GetClosestTransformVector(ghost_box_instantiated.transform, Vector3.forward);


				// After taking the candidate's rotation, the ghost is turned so the held box's
				// axes line up with the nearest axes of that rotation.
				ghost_box_instantiated.transform.rotation = TGScriptUtils.GetAlignedRotationWithVector(object_to_attract.rotation,closest_object_z,closest_object_y);
				



				// When the snapped ghost overlaps something, it falls back to the last good
				// candidate; otherwise this candidate becomes the new fallback.
				if(GhostCollidingInside())
				{
					PlaceGhostAsLastValidClamped();
				}
				else
				{
					last_valid_clamped = aux;
				}
			}
			else{

				if(GhostCollidingInside())
				{
					PlaceGhostAsLastValidClamped();
				}
			}
			
		}
		else{


			// With no candidate at all, the unsnapped ghost from ClampGhostAtTarget is still
			// checked for overlap.
			if(GhostCollidingInside())
			{
				PlaceGhostAsLastValidClamped();
			}

		}
	}

	/// <summary>
	/// Same candidate search as ClampFinalPos for any point, but without the forced-wall override
	/// and without moving the ghost. In range, the half-unit raise is written into the returned
	/// object's clamped_pos.
	/// </summary>
	public SClampedPosition GetClampedPos(Vector3 _base_pos)
	{
		float min_distance = 5000;
		
		int min_index = -1;
		
		float distance_check;
		
		CLAMPTYPE clamp_type = CLAMPTYPE.NOTCLAMPED;
		current_clamp_type = clamp_type;
		
		Vector3 pos_compare = _base_pos;
		
		for(int i=0;i<list_clamped_positions.Count;++i)
		{
			distance_check =Vector3.Distance(list_clamped_positions[i].clamped_pos,pos_compare);
			
			if(distance_check<min_distance && distance_check < min_distance_to_clamp)
			{
				min_distance = distance_check;
				min_index = i;
			}
		}
		distance_close_clamp = min_distance;
		
		SClampedPosition aux = null;
		
		if(min_index!=-1)
		{
			aux = list_clamped_positions[min_index];
		}
		
		for(int i=0;i<list_clamped_custom.Count;++i)
		{
			
			distance_check =Vector3.Distance(list_clamped_custom[i].clamped_pos,pos_compare);
			
			
			if(distance_check<min_distance && distance_check < min_distance_to_clamp)
			{
				min_distance = distance_check;
				min_index = i;
				aux = list_clamped_custom[i];
				
				clamp_type = CLAMPTYPE.CUSTOM;
			}
		}
		
		SClampedPosition point_close = LookClosestBorderScript.GetClosestPoint(pos_compare,Quaternion.identity);
		
		
		if(point_close!=null)
		{
			if(TryToClampAtCustomPosition(point_close,aux,ref distance_close_clamp,ref min_distance,pos_compare))
			{
				aux = point_close;
				clamp_type =CLAMPTYPE.BORDER;
			}
		}
		
		
		
		
		SClampedPosition point_ray_close;
		
		if(RayClampedPositionsScript!=null)
		{
			point_ray_close= RayClampedPositionsScript.GetClampedPosition(pos_compare);
			
			
			// if not null and checks custom clamped point
			if(point_ray_close!=null)
			{
				if(TryToClampAtCustomPosition(point_ray_close,aux,ref distance_close_clamp,ref min_distance,pos_compare))
				{
					aux = point_ray_close;
					clamp_type =CLAMPTYPE.RAY;
				}
			}
		}
		
		// check borders position
		
		SClampedPosition wall_point_close = LookClosestBorderScript.GetClosestPointOnWall(pos_compare,Quaternion.identity,true,null);
		
		if(wall_point_close!=null)
		{
			if(TryToClampAtCustomPosition(wall_point_close,aux,ref distance_close_clamp,ref min_distance,pos_compare))
			{
				aux = wall_point_close;
				
				clamp_type = CLAMPTYPE.WALL;
			}
		}
		
		if(aux!=null)
		{
			if(min_distance<min_distance_to_clamp){
				
				current_clamp_type = CLAMPTYPE.NOTCLAMPED;
				
				current_clamp_type = clamp_type;
				
				aux.clamped_pos+=Vector3.up*0.5f;
			}
			
		}

		return aux;

	}

	/// <summary>
	/// Reverts only when the ghost is within one unit of the last good floor point. A ghost at that
	/// point plus half a unit up (distance 0.5) snaps back; one several units away stays where it
	/// is.
	/// </summary>
	void PlaceGhostAsLastValidClamped()
	{
		if(last_valid_clamped!=null)
		{
			
			if(Vector3.Distance(ghost_box_instantiated.transform.position,last_valid_clamped.clamped_pos) < 1f)
			{



				current_clamp_type = CLAMPTYPE.NOTCLAMPED;

				pos_ghost_clamped = last_valid_clamped.clamped_pos+Vector3.up*0.5f;

				if(show_debug_primitives){
					debug_pos_clamped.transform.position = pos_ghost_clamped;
				}
				
				
				ghost_box_instantiated.transform.position = pos_ghost_clamped;
				
				ghost_box_instantiated.transform.rotation = last_valid_clamped.clamped_rotation;


				Vector3 closest_object_y = TGScriptUtils.GetClosestTransformVector(ghost_box_instantiated.transform, Vector3.up);
				Vector3 closest_object_z= TGScriptUtils.GetClosestTransformVector(ghost_box_instantiated.transform, Vector3.forward);


				ghost_box_instantiated.transform.rotation = TGScriptUtils.GetAlignedRotationWithVector(object_to_attract.rotation,closest_object_z,closest_object_y);

				


			}

		}
	}

	/// <summary>
	/// Tests a 0.94-unit box at the ghost pose on the ghost collision layers, ignoring triggers.
	/// The ghost's own collider does not count.
	/// </summary>
	bool GhostCollidingInside()
	{
		Vector3 ghost_size = new Vector3(0.47f,0.47f,0.47f);

		Collider[] cols = Physics.OverlapBox(ghost_box_instantiated.transform.position,ghost_size,ghost_box_instantiated.transform.rotation,collide_mask_ghost.value,QueryTriggerInteraction.Ignore);

		for(int i=0;i<cols.Length;++i)
		{
			if(cols[i]!=ghost_box_instantiated.GetComponent<Collider>())
			{
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// With no current choice, a candidate wins when within min_distance_to_clamp. Otherwise it
	/// also needs a lower priority value or to be more than min_margin_clamped_box away from the
	/// current choice. Example: current choice 1.0 away, candidate 1.2 away and 0.5 from it: 0.5
	/// exceeds 0.25 and 1.2 is under 1.5, so the candidate wins.
	/// </summary>
	bool TryToClampAtCustomPosition(SClampedPosition _custom_clamped,SClampedPosition _pos_already_clamped, ref float _distance_close_clamp,ref float _min_distance, Vector3 _pos_to_compare)
	{
		float value_custom = Vector3.Distance(_custom_clamped.clamped_pos,_pos_to_compare);
		
		if(_pos_already_clamped!=null)
		{
			float distance_custom_to_point = Vector3.Distance(_custom_clamped.clamped_pos,_pos_already_clamped.clamped_pos);


			if(value_custom < min_distance_to_clamp && _custom_clamped.priority<_pos_already_clamped.priority)
			{
				_distance_close_clamp = value_custom;
				_min_distance = value_custom;
				
				return true;
			}
			else if(distance_custom_to_point>min_margin_clamped_box && value_custom<min_distance_to_clamp)
			{
				_distance_close_clamp = value_custom;
				_min_distance = value_custom;
				
				return true;
			}
		}
		else
		{
			
			if(value_custom < min_distance_to_clamp){

				_distance_close_clamp = value_custom;
				_min_distance = value_custom;
				
				return true;
			}
		}
		
		
		return false;
	}

	private void LevelClimbed()
	{
		// Rescans only while aiming with empty hands, since the vertical window depends on the
		// character's height.
		if(is_logic_active && actual_state==PULL_STATE.AIM_TO_ATTRACT)
		{
			FindValidBoxes();
		}
	}


	/// <summary>
	/// A MaterialPropertyBlock overrides opacity per renderer without creating material copies. One
	/// block is created lazily and reused.
	/// </summary>
	private void SetOpacityToGhotsInstantiated(float _value)
	{
		if(material_block_ghost==null)
		{
			material_block_ghost=new MaterialPropertyBlock();
		}
		
		material_block_ghost.SetFloat("_Opacity",_value);
		material_block_ghost.SetFloat("_TextureOpacity",_value);
		
		List<Renderer> rend = new List<Renderer>();

		rend.AddRange(ghost_box_instantiated.GetComponentsInChildren<Renderer>());

		for(int i=0;i<rend.Count;++i)
		{
			rend[i].SetPropertyBlock(material_block_ghost);
		}
	}
	/// <summary>
	/// Leaves the object.
	/// </summary>
	public void LeaveObject()
	{
		if(actual_state==PULL_STATE.AIM_TO_PUSH)
		{

			if(object_to_attract!=null)
			{
				StartCoroutine(RefreshWorldInteractionDelayed(true));
				// Colliders were disabled during carrying and must be re-enabled before gravity
				// takes over.
				Collider[] cols = object_to_attract.GetComponentsInChildren<Collider>();

				for(int i=0;i<cols.Length;++i)
				{
					cols[i].enabled = true;
				}

				object_to_attract.constraints = RigidbodyConstraints.None;
				
				object_to_attract.transform.SetParent(prev_parent_object_attract);
				
				
				prev_parent_object_attract = null;
				
				object_to_attract.useGravity = true;
				
				object_to_attract.velocity = Vector3.zero;

				// A running blob animation is finished at once, so the box does not keep shrinking
				// or moving after release.
				if(blob_rutine!=null)
				{
					ForceStopRutineBlob(actual_rutine_attract,actual_rutine_go,prev_parent_object_attract);
					StopCoroutine(blob_rutine);
				}
				BoxIsBlobing=false;

				// Scale is restored in case the animation was cut off part way.
				object_to_attract.transform.localScale = Vector3.one;
				parent_object_attract.transform.localScale = Vector3.one;

				blob_rutine=null;

				SIPulleableObject pull_logic = object_to_attract.GetComponentInChildren<SIPulleableObject>();
				
				if(pull_logic!=null){
					pull_logic.LeaveObject();
				}

				object_to_attract = null;


				if(OnLeave!=null)
				{
					OnLeave.Invoke();
				}

			}


		}

		actual_state = PULL_STATE.NONE;
	}
	/// <summary>
	/// Attracts to player.
	/// </summary>
	public void AttractToPlayer()
	{

		// While a box is held, a second pick is ignored.
		if(actual_state==PULL_STATE.AIM_TO_PUSH)
		{
			return;
		}

		if(object_close_to_select!=null)
		{
			Singleton.Instance.PullManager.GetTogetherActive = false;
			DestroyAllUI();
			
			// Carrying works on the rigidbody at the box's root, not on the SBaseBox component
			// itself.
			object_to_attract = object_close_to_select.RootTransform.GetComponent<Rigidbody>();

			// The first pass includes inactive colliders, so none of them turn on while the box is
			// carried.
			Collider[] cols = object_to_attract.GetComponentsInChildren<Collider>(true);

			for(int i=0;i<cols.Length;++i)
			{
				cols[i].enabled=false;
			}
			
			forced_local_position = new Vector3(0,-0.5f,0);
			
			// Captured for the blob animation, which outlives the state changes that follow.
			object_logic_blob= object_to_attract.gameObject;
			
			pos_player_head = char_controller.transform.position + char_controller.transform.forward * distance_forward + Vector3.up * distance_up+ char_controller.transform.right*distance_right;
			
			SetOpacityGhostTarget(0f);
			
			box_script_attracted = object_to_attract.GetComponent<SBaseBox>();

			// The ghost is swapped for the type-specific ghost of this box, so later ghost queries
			// read that object.
			ghost_box_instantiated = Singleton.Instance.CharacterManager.GhostBoxManager.GetGhostBox(box_script_attracted.GetCustomGhostType());

			ghost_box_instantiated.SetActive(true);
			
			SetOpacityToGhotsInstantiated(0.3f);


			rotation_desired = Quaternion.identity;
			
			
			// The original parent and pose are saved before the box is reparented, for release and
			// off-island fallback.
			prev_parent_object_attract = ObjectCloseToSelect.RootTransform.parent;

			position_previous_box = ObjectCloseToSelect.transform.position;
			rotation_previous_box = ObjectCloseToSelect.transform.rotation;
			
			SIPulleableObject pull_logic = object_to_attract.GetComponentInChildren<SIPulleableObject>();
			
			if(pull_logic!=null)
			{
				pull_logic.PullObject();

				
				if(!(pull_logic is SBoxRayReceiver)){
					amount_to_rotate = 90f;
				}
			}

			if(object_to_attract.gameObject.GetComponentInChildren<IOBasicObject>()){
				object_to_attract.gameObject.GetComponentInChildren<IOBasicObject>().ForceResetBoolIsInside();
			}
			
			// The anchor starts at the box, raised by the collider's half-height.
			parent_object_attract.transform.position = object_to_attract.transform.position;
			parent_object_attract.transform.position+=Vector3.up*object_to_attract.GetComponent<Collider>().bounds.extents.y;

			parent_object_attract.transform.localScale = Vector3.one;
			
			object_to_attract.transform.SetParent(parent_object_attract.transform);
			
			// Frozen constraints with gravity off keep the non-kinematic body from drifting while
			// it is parented.
			object_to_attract.constraints = RigidbodyConstraints.FreezeAll;
			
			object_to_attract.transform.localRotation = Quaternion.identity;
			forced_local_rotation = Quaternion.identity;
			
			cols = object_to_attract.GetComponentsInChildren<Collider>();
			
			for(int i=0;i<cols.Length;++i)
			{
				cols[i].enabled = false;
			}
			
			object_close_to_select = null;
			
			object_to_attract.isKinematic = false;
			
			object_to_attract.useGravity = false;
			
			actual_state = PULL_STATE.AIM_TO_PUSH;


			// The picked box is removed from both lists so it neither appears as a selectable box
			// nor produces clamp candidates for itself.
			if(list_valid_boxes.Contains(object_to_attract.GetComponent<SBaseBox>()))
			{
				list_valid_boxes.Remove(object_to_attract.GetComponent<SBaseBox>());
			}

			if(list_all_boxes.Contains(object_to_attract.GetComponent<SBaseBox>()))
			{
				list_all_boxes.Remove(object_to_attract.GetComponent<SBaseBox>());
			}

			CreateClampedPositions();
			
			timer_refresh_clamped.StartTimer(0.5f,true,UpdateClampedPositions);
			
			
			if(OnAttract!=null)
				OnAttract.Invoke();

			
			Singleton.Instance.CameraController.LerpDifReached = false;

			// The state is already AIM_TO_PUSH here, so StopLogic closes the aim view but keeps
			// the held references.
			StopLogic();

			// The attract animation shrinks the anchor, moves it to the carry point, and grows it
			// back.
			DoBlobAndLogicAfter(true,parent_object_attract.gameObject);
		}
		
	}

	/// <summary>
	/// Pushs the object.
	/// </summary>
	public void PushObject()
	{

		if(object_to_attract!=null)
		{

			// The drop rotation is derived from the ghost's axes nearest to world up and forward.
			Vector3 closest_object_y = TGScriptUtils.GetClosestTransformVector(ghost_box_instantiated.transform, Vector3.up);
			Vector3 closest_object_z= TGScriptUtils.GetClosestTransformVector(ghost_box_instantiated.transform, Vector3.forward);

			Collider[] cols = object_to_attract.GetComponentsInChildren<Collider>();
			
			for(int i=0;i<cols.Length;++i)
			{
				cols[i].enabled = false;
			}

			push_rotation=TGScriptUtils.GetAlignedRotationWithVector(object_to_attract.transform.rotation,closest_object_z,closest_object_y);
			
			// Removing the half-unit raise puts the box's pivot back at the floor point the
			// candidate came from.
			push_position = ghost_box_instantiated.transform.position-ghost_box_instantiated.transform.up*0.5f;

			object_logic_blob= object_to_attract.gameObject;

			// A drop point not on the current island sends the box back to where it was picked up.
			if(!IslandToPlaceIsCurrent(push_position,false))
			{
				push_rotation = rotation_previous_box;
				push_position = position_previous_box;
			}

			// Setting NONE before StopLogic makes StopLogic clear the held references.
			// object_logic_blob still carries the GameObject into the animation.
			actual_state = PULL_STATE.NONE;

			Singleton.Instance.CameraController.LerpDifReached = false;

			StopLogic();

			Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);

			DoBlobAndLogicAfter(false,object_logic_blob);
		}
	}

	void LogicPushBox(GameObject _object_to_push,Transform _prev_parent, bool _from_stop)
	{

		_object_to_push.transform.rotation = push_rotation;
		
		_object_to_push.transform.position = push_position;
		
		// After PushObject's StopLogic, object_to_attract is null, so this call is skipped on the
		// normal push path.
		if(object_to_attract!=null)
		{
			CullObjectAttracted(false);
		}

		Collider[] cols = _object_to_push.GetComponentsInChildren<Collider>();
		for(int i=0;i<cols.Length;++i)
		{
			cols[i].enabled=true;
		}
		
		_object_to_push.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		
		_object_to_push.transform.SetParent(_prev_parent);
		
		// From a normal push the saved parent is released. From a forced stop the valid boxes are
		// rescanned without markers.
		if(!_from_stop)
		{
			
			prev_parent_object_attract = null;
		}
		else
		{
			FindValidBoxes(false);
		}
		
		// Each box decides through ValueGravityAtPushed whether it falls after placement.
		_object_to_push.GetComponent<Rigidbody>().useGravity = _object_to_push.GetComponent<SBaseBox>().ValueGravityAtPushed;
	}

	void LogicPushAfterScale(GameObject _object_to_push)
	{
		SBaseBox box_to_push_logic = _object_to_push.GetComponent<SBaseBox>();

		SIPulleableObject pulled = _object_to_push.GetComponentInChildren<SIPulleableObject>();

		if(pulled!=null)
		{
			pulled.PushObject();
		}

		

		// Runs after the box is back at full scale, so the placement logic sees its final size.
		box_to_push_logic.CustomPlacement(true);
		
		box_to_push_logic.ChangeStateBox(SBaseBox.BOX_STATE.NORMAL);
		
		if(OnPush!=null)
			OnPush.Invoke();
	}

	/// <summary>
	/// Determines if it can place box at ghost position.
	/// </summary>
	/// <returns><c>true</c> if this instance can place box at ghost position; otherwise, <c>false</c>.</returns>
	public bool CanPlaceBoxAtGhostPosition()
	{
		// Checks run in order: water, any non-ground solid, the CantPlaceObjects layer including
		// triggers, the character with a slightly larger box, then the island test. The first
		// failure returns false.
		all_colliders = Physics.OverlapBox(ghost_box_instantiated.transform.position,new Vector3(0.47f,0.47f,0.47f),ghost_box_instantiated.transform.rotation,-1,QueryTriggerInteraction.Ignore);

		if(hitting_water)
		{
			return false;
		}

		bool is_detectable_ground = true;

		// Every overlapping collider must carry SDetectableGround. A floor tagged that way passes,
		// while a rock without it makes placement fail.
		for(int i=0;i<all_colliders.Length;++i)
		{
			is_detectable_ground = false;

			if(all_colliders[i].GetComponent<SDetectableGround>()!=null)
			{
				is_detectable_ground=true;
			}

			if(!is_detectable_ground)
			{
				return false;
			}
		}

		all_colliders = Physics.OverlapBox(ghost_box_instantiated.transform.position,new Vector3(0.47f,0.47f,0.47f),ghost_box_instantiated.transform.rotation,1<<LayerMask.NameToLayer("CantPlaceObjects"),QueryTriggerInteraction.Collide);

		if(all_colliders.Length>0)
		{
			return false;
		}

		// A 1.02-unit box against the Character layer keeps the box from being dropped onto the
		// player.
		all_colliders = Physics.OverlapBox(ghost_box_instantiated.transform.position,new Vector3(0.51f,0.51f,0.51f),ghost_box_instantiated.transform.rotation,1<<LayerMask.NameToLayer("Character"),QueryTriggerInteraction.Collide);
		
		if(all_colliders.Length>0)
		{
			return false;
		}

		

		if(ActualState == PULL_STATE.AIM_TO_PUSH)
		{
			// The island test runs only while a box is held, using the ghost's axes for any wall
			// fallback.
			if(!IslandToPlaceIsCurrent(ghost_box_instantiated.transform.position,true))
			{
				return false;
			}
		}


		return true;
	}

	public void FreeBoxEnterSwim()
	{

		LeaveObject();
		
		Singleton.Instance.CharacterController.DeactivateStaff();
	}

	public void PlayerChangesIsland()
	{
		// Holding anything sends the box back to its pickup spot. Otherwise the player is reset
		// and the staff is put away.
		if(box_script_attracted!=null	|| ActualState==PULL_STATE.AIM_TO_PUSH)
		{
			ForcePlaceATPreviousPosition();
		}
		else
		{
			Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
			
			Singleton.Instance.CharacterManager.ResetPlayerFully(false);
			Singleton.Instance.CharacterController.DeactivateStaff();
		}

	}
	
	public void ForcePlaceATPreviousPosition()
	{

		SBaseBox _prev_box = box_script_attracted;
		if(_prev_box!=null)
		{
			LeaveObject();

			// The relocate service may adjust the saved pickup pose to a free spot nearby.
			SClampedPosition new_clamped = Singleton.Instance.RelocateBoxManager.GetValidPositionAtGivenPoint(position_previous_box,rotation_previous_box);

			_prev_box.transform.position = new_clamped.clamped_pos;
			_prev_box.transform.rotation = new_clamped.clamped_rotation;
			
			Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
			
			Singleton.Instance.CharacterManager.ResetPlayerFully(false);
			Singleton.Instance.CharacterController.DeactivateStaff();
		}
	}

	/// <summary>
	/// BoxIsBlobing is raised before anything else, so the carry logic stops moving the anchor
	/// during the animation.
	/// </summary>
	public void DoBlobAndLogicAfter(bool _attract,GameObject _go)
	{
		// do blob rutine, for enable the box and place it...
		BoxIsBlobing= true;
		
		// A previous animation is first finished through its saved arguments, so its placement
		// logic still runs once.
		if(blob_rutine!=null)
		{
			Debug.Log("HAS TO STOP RUTINE");
			ForceStopRutineBlob(actual_rutine_attract,actual_rutine_go,prev_parent_object_attract_rutine);
			StopCoroutine(blob_rutine);
		}
		
		// The previous parent is passed at call time, because LeaveObject and the push path may
		// clear the field later.
		blob_rutine = RutineBlobBox(_attract,_go,prev_parent_object_attract);
		actual_rutine_attract = _attract;
		actual_rutine_go = _go;
		prev_parent_object_attract_rutine = prev_parent_object_attract;
		
		StartCoroutine(blob_rutine);

	}
	IEnumerator blob_rutine;
	private IEnumerator RutineBlobBox(bool _attract, GameObject _go,Transform _prev_parent)
	{
		
		// Particles play at the animated box's centre before it shrinks.
		particles_blob.transform.position = object_logic_blob.GetComponentInChildren<SBaseBox>().Center;
		particles_blob.GetComponent<ParticleSystem>().Play();
		
		float actual_time = 0;
		
		// delta is 1/seconds_rutine and percentage divides by seconds_rutine again. With 0.25,
		// actual_time grows 4 per second and reaches 0.25 after about 0.0625 seconds.
		float delta = 1/seconds_rutine;
		
		// going to zero
		Vector3 new_scale = Vector3.one;
		
		_go.transform.localScale = new_scale;

		float percentage;
		
		while(true)
		{
			if(_go==null)
			{	
				StopCoroutine(blob_rutine);
				blob_rutine=null;

				Debug.LogError("Has to stop rutine because go is null");
				ForceStopInBlobRutineGameobjectNull();
				
				yield return null;
			}
			
			actual_time+= delta*Time.deltaTime;
			
			percentage = actual_time/seconds_rutine;
			
			new_scale = Vector3.Lerp(Vector3.one,Vector3.zero,percentage);
			
			_go.transform.localScale = new_scale;
			
			if(actual_time>=seconds_rutine)
			{
				_go.transform.localScale = Vector3.zero;
				break;
			}
			
			yield return null;
		}

		// The pathfinding graph is refreshed in a flat 6.5 by 6.5 area around the pickup spot
		// while the box is invisible.
		Singleton.Instance.AstarPathManager.UpdateGraph(position_previous_box, new Vector3(6.5f,0.1f,6.5f));
		
		yield return new WaitForSeconds(second_disspaeared);


		// Placement happens at zero scale, so the jump to the new position is hidden.
		LogicAfterBlobScaleToZero(_attract,_go,_prev_parent,false);



		// return to one
		
		actual_time=0f;
		percentage=0f;
		new_scale = Vector3.zero;
		_go.transform.localScale = new_scale;
		
		
		while(true)
		{
			
			actual_time+= delta*Time.deltaTime;
			
			percentage = actual_time/seconds_rutine;
			
			new_scale = Vector3.Lerp(Vector3.zero,Vector3.one,percentage);

			if(_go==null)
			{	
				StopCoroutine(blob_rutine);
				blob_rutine=null;
				
				Debug.LogError("Has to stop rutine because go is null");
				ForceStopInBlobRutineGameobjectNull();
				
				yield return null;
			}
			
			_go.transform.localScale = new_scale;
			
			if(actual_time>=seconds_rutine)
			{
				_go.transform.localScale = Vector3.one;
				
				StopCoroutine(blob_rutine);
				
				break;
			}
			
			yield return null;
			
		}

		LogicAfterBlobScaleToOne(_attract,_go);

		// Cleared at the end so the next DoBlobAndLogicAfter does not try to force-stop a finished
		// animation.
		blob_rutine=null;
		
	}

	void LogicAfterBlobScaleToZero(bool _attract, GameObject _go ,Transform _prev_to_parent,bool _from_stop)
	{
		// here has to execute the logic of the attract...
		if(_attract)
		{
			// For an attract, the anchor jumps to the carry point while invisible, and the box's
			// local offset is reapplied.
			_go.transform.position = pos_player_head;
			
			if(object_to_attract!=null)
			{
				object_to_attract.transform.localPosition = forced_local_position;
			}
		}
		else
		{
			// is push object
			
			// here places the boxes
			
			LogicPushBox(_go,_prev_to_parent,_from_stop);
			
		}

	}

	void LogicAfterBlobScaleToOne(bool _attract, GameObject _go)
	{

		_go.transform.localScale = Vector3.one;
		if(!_attract)
		{
			LogicPushAfterScale(_go);
		}
		

		// A box set down while still aiming with empty hands becomes selectable again, unless it
		// is already listed.
		if(IsLogicActive && ActualState==PULL_STATE.AIM_TO_ATTRACT)
		{
			if(!list_valid_boxes.Contains(_go.GetComponent<SBaseBox>()))
			{
				AddBoxToValid(_go.GetComponent<SBaseBox>());
			}
		}
		// Restarts the two-frame delay, so BoxIsBlobing clears only two frames after the latest
		// animation.
		if(rutine_delay_property_blob_false!=null)
		{
			StopCoroutine(rutine_delay_property_blob_false);
		}
		
		rutine_delay_property_blob_false = RutinePropertyBlobFalse();
		
		StartCoroutine(rutine_delay_property_blob_false);
		
		
		// All child renderers are re-enabled, and carrying is re-enabled unless GetTogetherActive
		// is set.
		Renderer[] parts = _go.GetComponentsInChildren<Renderer>();
		
		if(!GetTogetherActive)
		{
			IOCarriableObject col_parts = _go.GetComponentInChildren<IOCarriableObject>();
			
			if(col_parts!=null)
			{
				col_parts.CanInteract = true;
			}
		}
		
		for(int i=0;i<parts.Length;++i)
		{
			parts[i].enabled = true;
		}
	}
	IEnumerator rutine_delay_property_blob_false;

	private IEnumerator RutinePropertyBlobFalse()
	{
		// Two yields keep BoxIsBlobing true for two more frames before the finish event fires.
		yield return null;
		yield return null;
		
		BoxIsBlobing = false;
		
		rutine_delay_property_blob_false = null;
		
		OnBlobPushFinished.Invoke();
	}

	void ForceStopInBlobRutineGameobjectNull()
	{
		// here has to force pon the box into the place
		
		if(parent_object_attract.transform.childCount>0)
		{
			LogicPushAfterScale(parent_object_attract.transform.GetChild(0).gameObject);
		}

	}

	void ForceStopRutineBlob(bool _attract, GameObject _go ,Transform _prev_parent)
	{
		// here has to force pon the box into the place
		if(_go==null)
		{
			Debug.LogError("GO DESTROYED, FORCE STOP");
			return;
		}

		// Both phases run at once with _from_stop true, so the push path rescans boxes without
		// markers.
		LogicAfterBlobScaleToZero(_attract,_go,_prev_parent,true);
		LogicAfterBlobScaleToOne(_attract,_go);
	}


	public void ForceRefreshObjectCloseToSelect()
	{
		// Clearing the selection makes the next frame pick the nearest box again.
		object_close_to_select = null;
	}


	bool is_default_zoom=true;
	[SerializeField]
	float far_zoom=25f;

	public void ChangeZoom()
	{
		// Leaves precise aim first so the camera can return to it after the zoom change.
		if(Singleton.Instance.CameraController.Aiming)
		{
			Singleton.Instance.CameraController.Aiming=false;
			Singleton.Instance.CameraController.HasToReturnToPreciseAim=true;
		}

		Singleton.Instance.CameraController.LerpDifReached=false;

		// Toggles between far_zoom, 25 by default, and the distance saved in Start.
		if(is_default_zoom)
		{
			
			Singleton.Instance.CharacterController.GetComponent<SCameraTarget>().max_far_distance = far_zoom;
			
		}
		else
		{
			Singleton.Instance.CharacterController.GetComponent<SCameraTarget>().max_far_distance = default_zoom_value;
		}

		is_default_zoom = !is_default_zoom;
	}

	/// <summary>
	/// Casts from one unit above the point straight down, 10 units, against three layers in turn.
	/// Walkable ground named like a bridge rejects the point. The others accept it, but on the sea
	/// surface the island under it must be the current one. With no IslandTerrain hit, it falls
	/// back to wall rays.
	/// </summary>
	bool IslandToPlaceIsCurrent(Vector3 _pos_check, bool _check_ghost)
	{
		ray_to_do_casting.origin = _pos_check+Vector3.up;
		ray_to_do_casting.direction = Vector3.down;

		if(Physics.Raycast(ray_to_do_casting, out raycast_hit, 10,1<<LayerMask.NameToLayer("Walkable")))
		{
			if(raycast_hit.transform.GetComponent<SDetectableGround>())
			{
				if(raycast_hit.transform.gameObject.name.Contains("bridge"))
				{
					return false;
				}
			}
		}


		if(Physics.Raycast(ray_to_do_casting, out raycast_hit, 10,1<<LayerMask.NameToLayer("WalkableCantPlaceObjects")))
		{
			


			if(Singleton.Instance.EnviroChanges.ActualEnviro==TYPE_ENVIRO.SURFACE_SEA)
			{
				SIslandLogic col = raycast_hit.transform.GetComponentInParent<SIslandLogic>();
				
				
				if(col!=null)
				{
					Transform object_col = col.transform;
					
					if(object_col != Singleton.Instance.CharacterManager.CurrentIsland)
					{
						return false;
					}
					
					return true;
				}

			}
			else
			{
				return true;
			}

		}

		if(Physics.Raycast(ray_to_do_casting, out raycast_hit, 10,1<<LayerMask.NameToLayer("IslandTerrain")))
		{
			if(Singleton.Instance.EnviroChanges.ActualEnviro==TYPE_ENVIRO.SURFACE_SEA)
			{
				SIslandLogic col = raycast_hit.transform.GetComponentInParent<SIslandLogic>();
				
				
				if(col!=null)
				{
					Transform object_col = col.transform;
					
					if(object_col != Singleton.Instance.CharacterManager.CurrentIsland)
					{
						return false;
					}
					
					return true;
				}
				
			}
			else
			{
				return true;
			}

		}
		else
		{
			return IslandToPlaceCheckWalls(_pos_check,_check_ghost);
		}

		return false;

	}

	/// <summary>
	/// Casts along the four horizontal axes nearest to the box's own axes, at half a unit below,
	/// level with and half a unit above the point. The first IslandTerrain hit decides. With no hit
	/// at all the point is accepted.
	/// </summary>
	bool IslandToPlaceCheckWalls(Vector3 _check_position, bool _check_ghost)
	{

		List<Vector3> dirs = new List<Vector3>();

		Transform trans;

		if(_check_ghost)
		{
			trans=ghost_box_instantiated.transform;
		}
		else
		{
			trans=object_to_attract.transform;
		}

		dirs.Add(TGScriptUtils.GetClosestTransformVector(trans,Vector3.right));
		dirs.Add(TGScriptUtils.GetClosestTransformVector(trans,Vector3.left));
		dirs.Add(TGScriptUtils.GetClosestTransformVector(trans,Vector3.forward));
		dirs.Add(TGScriptUtils.GetClosestTransformVector(trans,-Vector3.forward));

		ray_to_do_casting.origin = _check_position - Vector3.up*0.5f;


		for(int i=0;i<3;++i)
		{
			for(int j=0;j<dirs.Count;++j)
			{

				ray_to_do_casting.direction = dirs[j];

				if(Physics.Raycast(ray_to_do_casting, out raycast_hit, 10,1<<LayerMask.NameToLayer("IslandTerrain")))
				{

					if(Singleton.Instance.EnviroChanges.ActualEnviro==TYPE_ENVIRO.SURFACE_SEA)
					{
						SIslandLogic col = raycast_hit.transform.GetComponentInParent<SIslandLogic>();
						
						
						if(col!=null)
						{
							Transform object_col = col.transform;
							
							if(object_col != Singleton.Instance.CharacterManager.CurrentIsland)
							{
								return false;
							}
							
							return true;
						}
						
					}
					else
					{
						return true;
					}
				}
			}

			ray_to_do_casting.origin+=Vector3.up*0.5f;
		}

		return true;

	}

	public void ButtonA()
	{
		ChangeZoom();
	}

	public void RotateButtonX()
	{

		RotateYAxis();
	}

	/// <summary>
	/// Lighthouse boxes turn around the forward axis instead of the right axis.
	/// </summary>
	public void RotateButtonY()
	{
		if(box_script_attracted is SLighthouseBox)
		{
			RotateZAxis();
		}
		else
		{
			RotateXAxis();
		}
	}

	public void RotateYAxis()
	{
		if(actual_state== PULL_STATE.AIM_TO_PUSH)
		{
			AkSoundEngine.PostEvent("EBoxRotate",this.gameObject);
		}

		// Pre-multiplying turns the box around the camera-relative up axis, since the camera
		// rotation is applied on top. Two presses give 180 degrees.
		rotation_desired = Quaternion.AngleAxis(-amount_to_rotate,Vector3.up)*(rotation_desired);
	}


	



	public void RotateXAxis()
	{
		if(actual_state== PULL_STATE.AIM_TO_PUSH)
		{
			AkSoundEngine.PostEvent("EBoxRotate",this.gameObject);
		}

		// Each press adds a quarter turn around the camera-relative right axis.
		rotation_desired = Quaternion.AngleAxis(90f,Vector3.right)*(rotation_desired);
	}

	public void RotateZAxis()
	{
		if(actual_state== PULL_STATE.AIM_TO_PUSH)
		{
			AkSoundEngine.PostEvent("EBoxRotate",this.gameObject);
		}

		// Each press adds a quarter turn around the camera-relative forward axis, in the opposite
		// sense to RotateYAxis's positive direction.
		rotation_desired = Quaternion.AngleAxis(-90f,Vector3.forward)*(rotation_desired);
	}



	public void OnDrawGizmos()
	{
	}
}
