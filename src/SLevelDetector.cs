/*
 * Detects climbable ledges in front of the character by casting three low and three high rays,
 * fanned left, center and right, and computes where a climb animation starts and ends.
 * UpdateClimbPositions does the work: it records a distance and impact kind per ray, picks the
 * nearest low hit, derives a start position with GetHighClimbAnimationInitPos, then casts down
 * onto the ledge top to find the end position. The step height sorts the ledge into LOW or HIGH.
 * OnLevelDetected fires only if that type is allowed by ModifyLevelscanClimb, the space above is
 * free, the input pushes into the wall and no box above is moving vertically. StateUpdate only
 * reads the distances left by the last UpdateClimbPositions call, and the check spheres exist only
 * once LateStart has run.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class SLevelDetector : MonoBehaviour {

	#region Public Variables

	/// <summary>
	/// Exposes high_ray_height, the height above the transform at which the three high rays start.
	/// </summary>
	public float HighHeight { 

		get {
			return high_ray_height;
		}
		set {
			high_ray_height = value;
		}
	}
	[Header("Low level min/max aproach time")]
    public float low_b2  = 0.2f;
	public float low_a2 = 0.35f;

	[Header("High level min/max aproach time")]
	public float high_b2 = 0.35f;
	public float high_a2 = 0.4f;

	/// <summary>
	/// A value set here only lasts until the next UpdateClimbPositions call, which overwrites
	/// low_ray_length from the current speed.
	/// </summary>
	public float LowRayLength { 

		get {
			return low_ray_length;
		}
		set {
			low_ray_length = value;
		}
	}

	/// <summary>
	/// Ray length reached at the top speed point in CalculateRayLenght.
	/// </summary>
	public float ray_max_length = 1.5f;
	public float high_b2_dist = 1.25f;

	#endregion

	#region Private ( inspector ) Variables

	[SerializeField]
	private Material green;
	[SerializeField]
	private Material red;

	[SerializeField]
	private bool debug_mode = true;

	[Range(0f, 2f)]
	private float low_ray_height = 0.2f;
	[Range(0.5f, 1f)]
	private float low_height = 0.75f;

	[Range(0f, 2f)]
	private float high_ray_height = 1.25f;
	[Range(0.25f, 2f)]
	private float low_ray_length = 0.29f;
	private float high_ray_length = 0.29f;

	/// <summary>
	/// How far past the wall surface, along the inverted wall normal, the downward ledge ray
	/// starts.
	/// </summary>
	[Range(0.1f, 1f)]
	private float final_pos_offset = 0.31f;
	/// <summary>
	/// Distance the start positions are pushed out from the wall along its normal.
	/// </summary>
	private float init_pos_offset = 0.1f;

	/// <summary>
	/// Yaw in degrees of the side rays; rays 0 and 2 are turned by minus and plus this value about
	/// the world up axis.
	/// </summary>
	private int angle_detection = 20;

	/// <summary>
	/// Vertical gap between the ledge point and the bottom of the free-space check.
	/// </summary>
	private float check_sphere_offset = 0.1f;

	/// <summary>
	/// Mask for the ray casts here; the overlap checks in CheckUpperLevelCollision do not filter by
	/// it, and BoxAboveFalling uses layer 30 instead.
	/// </summary>
	private int layer_mask = 1073742080;

	#endregion

	#region Public Variables

	public bool IsLevelDetected {
		get {
			return is_level_detected;
		}
	}

	public Vector3 FinalAnimPos {
		get {
			return final_anim_pos;
		}
	}

	public Vector3 FinalAnimPos2 {
		get {
			return final_anim_pos2;
		}
	}

	public Vector3 AnimInitPos {
		get {
			return anim_init_pos;
		}
	}

	public Vector3 InitAnimPos {
		get {
			return init_anim_pos;
		}
	}

	public Vector3 WallNormal {
		get {
			return wall_normal;
		}
	}

	public LevelDetectedType PLevelDetectedType {
		get {
			return level_detected_type;
		}
		
	}
	#endregion

	// Detection variables
	private float[] distances = new float[3];
	/// <summary>
	/// Low and high rays share index order: 0 turned by minus angle_detection, 1 straight forward,
	/// 2 turned by plus angle_detection.
	/// </summary>
	private Ray[] low_rays = new Ray[3];
	private Ray[] high_rays = new Ray[3];
	private List<RaycastHit> low_rch_list = new List<RaycastHit>();

	// Comprueba si es la primera vez que se detecta un obstáculo, para lanzar solo una vez el evento
	private bool once = false;
	/// <summary>
	/// Written only by StateUpdate, so IsLevelDetected reflects the last StateUpdate call, not the
	/// last UpdateClimbPositions call.
	/// </summary>
	private bool is_level_detected = false;

	// Almacena el layer en el que se encuentra un obstáculo
	private int box_layer;

	// Direccion del character
	private Vector3 dir;

	private Vector3 final_anim_pos;
	private Vector3 final_anim_pos2;
	/// <summary>
	/// Filled by GetHighClimbAnimationInitPos and read right after it by UpdateClimbPositions to
	/// place the downward ledge ray, so that call must come first.
	/// </summary>
	private Vector3 second_hit_position;
	private Vector3 second_hit_normal;
	private Vector3 anim_init_pos;
	private Vector3 init_anim_pos;
	private Vector3 wall_normal;

	// Check upper side collision
	private GameObject check_sphere;
	private GameObject check_sphere_up;

	// Level detected event
	public UnityEvent OnLevelDetected = new UnityEvent();

	/// <summary>
	/// Starts as ALL, so both ledge types pass CanClimbLevel until ModifyLevelscanClimb narrows it.
	/// </summary>
	private LevelDetectedType LevelsCanClimb = LevelDetectedType.ALL;

	// New System
	public RayImpact[] ray_impact_tracking = new RayImpact[3];

	#region Repentance
	
	private LevelDetectedType level_detected_type;

	private SCharacterManager character_manager;
	private Vector3 current_normal;
	private Vector3 current_normal_origin;
	public bool Repentance = false;

	#endregion

	// Box Above detection
	private float dist_to_boxes = 0.3f;
	/// <summary>
	/// Height of the free-space capsule above the ledge, and the vertical gap between the two debug
	/// spheres.
	/// </summary>
	private float check_height = 0.75f;
	private RaycastHit box_above_rch = new RaycastHit ();
	private bool box_above_falling = false;
	/// <summary>
	/// Flag values can be combined; ALL has both bits set, value 3.
	/// </summary>
	[System.Flags]
	public enum LevelDetectedType {

		NONE = 0,
		LOW = 1 << 0,
		HIGH = 1 << 1,
		ALL = LOW | HIGH
	}

	/// <summary>
	/// Per-ray result: NONE when the low ray misses, BOTH when low and high rays both hit,
	/// ONLY_BOTTOM when only the low ray hits, the only kind that stores a real distance.
	/// </summary>
	public enum RayImpact {

		NONE,
		BOTH,
		ONLY_BOTTOM
	}

	private void Start () {

		// Falls back to the singleton's manager when no SCharacterManager is found among the
		// parents.
		character_manager = GetComponentInParent<SCharacterManager>();
		if(character_manager == null) {
			character_manager = Singleton.Instance.CharacterManager;
		}
		
		// Sphere creation and the layer lookup wait 0.1 s; until then box_layer is 0 and
		// check_sphere is null.
		StartCoroutine(LateStart(0.1f));
	}

	private IEnumerator LateStart(float waitTime) {
		yield return new WaitForSeconds(waitTime);

		InitCheckCapsule();

		//Store current layer
		box_layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
	}

	private void InitCheckCapsule() {
		// Primitive Sphere for level detection
		check_sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		check_sphere.name = "SphereCheckLevelCollisions";
		// Radius is the wall collider radius plus 0.01, the same radius the capsule in
		// CheckUpperLevelCollision uses.
		check_sphere.GetComponent<SphereCollider>().radius = character_manager.CharColliderWalls.radius + 0.01f;
		// Disabled so the sphere never shows up in the overlap queries it only visualises.
		check_sphere.GetComponent<SphereCollider>().enabled = false;
		// Unity's primitive sphere has a diameter of 1, so scaling by twice the radius makes the
		// mesh match the collider.
		check_sphere.transform.localScale = check_sphere.transform.localScale * check_sphere.GetComponent<SphereCollider>().radius * 2;
		check_sphere.GetComponent<MeshRenderer>().enabled = false;

		check_sphere_up = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		check_sphere_up.name = "SphereCheckLevelCollisionsUp";
		check_sphere_up.GetComponent<SphereCollider>().radius = character_manager.CharColliderWalls.radius + 0.01f;
		check_sphere_up.GetComponent<SphereCollider>().enabled = false;
		check_sphere_up.transform.localScale = check_sphere_up.transform.localScale * check_sphere_up.GetComponent<SphereCollider>().radius * 2;
		check_sphere_up.GetComponent<MeshRenderer>().enabled = false;
	}

	// Esta funcion sirve para comprobar si hay sitios por los que se pueda subir ahora mismo.
	// Se usa para aumentar el feedback, deshabilitando acciones/animaciones cuando se detecta
	// que no se puede realizar el climb.
	// Nunca se debe devolver la información, debe hacerlo el levelDetector
	// Esta funcion no debe hacer el UpdateClimbPositions(). Solo detecta.
	public void StateUpdate() {	

		// 999 marks a ray with no usable ledge hit, so any other value counts as found; distances
		// starts as zeros, which count as found until UpdateClimbPositions has written them.
		is_level_detected = false;

		foreach (float distance in distances) {
			if(distance != 999) {
				is_level_detected = true;
			}
		}
	}

	private float CalculateRayLenght(float _short_ray_length, float _long_ray_length) {

		float min_speed = 0.15f;
		float max_speed = 6;
		float min_ray = 0.29f;
		float max_ray = ray_max_length;

		float actual_speed = 0;

		// While pulling objects the speed comes from the camera-relative input, otherwise from the
		// controller's ResizedVector; both are scaled by the controller's Speed.
		if(character_manager.ActualState.MyState == global::SCharacterBaseState.CHARACTER_STATE.PULL_OBJECTS) {
			var actual_vector = Singleton.Instance.CameraController.GetCameraRelativeDirection(character_manager);
			actual_speed = actual_vector.magnitude * Singleton.Instance.CharacterController.Speed;
		} else {
			actual_speed = character_manager.CharacterController.ResizedVector.magnitude * Singleton.Instance.CharacterController.Speed;
		}

		// Passes the points (0.15, 0.29) and (6, ray_max_length) and the current speed to
		// LinearFormula, so faster movement gives a longer low ray.
		return TGScriptUtils.LinearFormula(new Vector2(min_speed, min_ray), new Vector2(max_speed, max_ray), actual_speed);
	}

	public void UpdateClimbPositions() {
		
		// Origins sit low_ray_height or high_ray_height above the transform; every direction is a
		// horizontal yaw of transform.forward.
		for (int i = 0; i < low_rays.Length; i++) {
			
			switch (i) {
			
			case 0:
				var rot1 = Quaternion.AngleAxis(-angle_detection, Vector3.up) * transform.forward;
				low_rays[i] = new Ray(transform.position + new Vector3(0f, low_ray_height, 0f), rot1);
				break;

			case 1:
				low_rays[i] = new Ray(transform.position + new Vector3(0f, low_ray_height, 0f), transform.forward);
				break;

			case 2:
				var rot2 = Quaternion.AngleAxis(angle_detection, Vector3.up) * transform.forward;
				low_rays[i] = new Ray(transform.position + new Vector3(0f, low_ray_height, 0f), rot2);
				break;
			}
		}

		for (int i = 0; i < high_rays.Length; i++) {
			
			switch (i) {
			
			case 0:
				var rot1 = Quaternion.AngleAxis(-angle_detection, Vector3.up) * transform.forward;
				high_rays[i] = new Ray(transform.position + new Vector3(0f, high_ray_height, 0f), rot1);
				break;

			case 1:
				high_rays[i] = new Ray(transform.position + new Vector3(0f, high_ray_height, 0f), transform.forward);
				break;

			case 2:
				var rot2 = Quaternion.AngleAxis(angle_detection, Vector3.up) * transform.forward;
				high_rays[i] = new Ray(transform.position + new Vector3(0f, high_ray_height, 0f), rot2);
				break;
			}
		}

		// Recomputed on every call and also used as the high rays' length, so both rows reach
		// equally far.
		low_ray_length = CalculateRayLenght(0.29f, 1f);

		// New system
		for (int i = 0; i < low_rays.Length; i++) {
			RaycastHit rch;

			// Bottom Ray
			if(!Physics.Raycast(low_rays[i], out rch, low_ray_length, layer_mask)) {
				distances[i] = 999;
				ray_impact_tracking[i] = RayImpact.NONE;
			}
			
			// Highter Ray
			if(Physics.Raycast(low_rays[i], out rch, low_ray_length, layer_mask) &&
			   Physics.Raycast(high_rays[i], low_ray_length, layer_mask)) {
				distances[i] = 999;
				ray_impact_tracking[i] = RayImpact.BOTH;
			}
			
			// Bottom Ray Only
			if(Physics.Raycast(low_rays[i], out rch, low_ray_length, layer_mask) &&
			   !Physics.Raycast(high_rays[i], low_ray_length, layer_mask)) {

				// A moving rigidbody ends the whole call here, so later rays and every position
				// keep their values from the previous call.
				if(rch.transform.GetComponent<Rigidbody>() != null) {
					if(rch.rigidbody.velocity.magnitude != 0) {
						return;
					}
				}

				// Example: distances {999, 0.4, 0.25} makes ray 2 the nearest candidate below.
				distances[i] = rch.distance;
				ray_impact_tracking[i] = RayImpact.ONLY_BOTTOM;
			}
		}

		// once only gates within this call, so OnLevelDetected can fire again on the next one.
		once = false;
		RaycastHit closest_ray_hit;
		// With every distance at 999, SmallerIdx returns 0, so ray 0 is the one re-cast here.
		int closest_ray_idx = SmallerIdx(distances);
		if(Physics.Raycast(low_rays[closest_ray_idx], out closest_ray_hit, low_ray_length, layer_mask)) {

			// Si es una escalera, pasamos del tema
			if(closest_ray_hit.transform.gameObject.tag != "StoneStairs") {
				current_normal = closest_ray_hit.normal;
				current_normal_origin = closest_ray_hit.point;
				RaycastHit rch;
				bool box_ok = true;
				// Comprobar que la distancia de la caja es mayor a cierto valor. No se debe mostrar ese
				// material/boton si no se puede "interactuar" con el material
				float final_height = closest_ray_hit.point.y - character_manager.CharacterController.transform.position.y;
				Vector3 starting_position = closest_ray_hit.point; 
				float th_dist = (closest_ray_hit.point - (character_manager.CharacterController.transform.position + new Vector3(0f, final_height, 0f))).magnitude;

				// On box_layer a hit farther than dist_to_boxes is rejected: a box 0.5 away shows
				// no climb, one 0.2 away does.
				if(closest_ray_hit.transform.gameObject.layer == box_layer && th_dist > dist_to_boxes) {
					box_ok = false;
				}

				if(box_ok) {

					// The hit is dropped by low_ray_height back to the transform's level and
					// pushed init_pos_offset out from the wall.
					init_anim_pos = closest_ray_hit.point - new Vector3(0f, low_ray_height, 0f) + (closest_ray_hit.normal * init_pos_offset);

					wall_normal = closest_ray_hit.normal;
					
					anim_init_pos = GetHighClimbAnimationInitPos(low_rays[closest_ray_idx].direction);

					// With defaults 1.25 - 0.2 = 1.05: the ray starts 1.05 above the second hit
					// point and 0.31 into the wall, and is cast 1.05 down, ending at the second
					// hit's height.
					float high_ray_corrected = high_ray_height - low_ray_height;
					Vector3 ray_position = second_hit_position + new Vector3(0f, high_ray_corrected, 0f) + (-second_hit_normal * final_pos_offset);
					// Ray normalises this direction, so only its downward sign matters; the cast
					// length is high_ray_corrected.
					Vector3 ray_dir = new Vector3(0f, -high_ray_corrected, 0f);

					Ray down_position = new Ray(ray_position, ray_dir);

					if(debug_mode) {
						SDebugDraw.Point(closest_ray_hit.point);
						SDebugDraw.Point(init_anim_pos);
						Debug.DrawRay(down_position.origin, down_position.direction, Color.red);
					}

					if(Physics.Raycast(down_position, out rch, high_ray_corrected, layer_mask)) {
						final_anim_pos = rch.point;
						final_anim_pos2 = GetForwardFinalPosWithoutOffset();
						
						if(debug_mode) {
							SDebugDraw.Point(rch.point);
						}
						
						// Height of the ledge top above the start position: up to low_height
						// (0.75) is LOW, above it HIGH, so 0.6 gives LOW and 1.0 gives HIGH.
						float level_dist = final_anim_pos.y - init_anim_pos.y;
						
						if( level_dist <= low_height) {
							if(!once) {
								level_detected_type = LevelDetectedType.LOW;
								
								// LOW checks free space above final_anim_pos2, the forward wall
								// hit raised to ledge height, while HIGH checks above
								// final_anim_pos.
								if(CanClimbLevel(LevelDetectedType.LOW) && !CheckUpperLevelCollision(final_anim_pos2)) {
									
									// final_anim_pos2 is zero when the forward ray in
									// GetForwardFinalPosWithoutOffset hits nothing.
									if(final_anim_pos2 != Vector3.zero && LeftstickDirectionAgainstTheWall() 
									   && !BoxAboveFalling(final_anim_pos)
									   ) {
									
										
										if(OnLevelDetected != null) {
											OnLevelDetected.Invoke();
										}

									}

									// Set whenever the type is allowed and the space above is
									// free, even if the zero-position, input or box checks
									// withheld the event.
									once = true;
								}
							}
						} else {
							if(!once) {
								level_detected_type = LevelDetectedType.HIGH;
								
								// A zero anim_init_pos means GetHighClimbAnimationInitPos found no
								// wall within 2 units.
								if(CanClimbLevel(LevelDetectedType.HIGH) && !CheckUpperLevelCollision(final_anim_pos) 
								   && anim_init_pos != Vector3.zero
								   && LeftstickDirectionAgainstTheWall()
								   && !BoxAboveFalling(final_anim_pos)
								   && !(Singleton.Instance.PullManager.BoxIsBlobing)
								   ) {
									
									if(OnLevelDetected != null) {
										OnLevelDetected.Invoke();
									}
									once = true;
								}
							}
						}
					}

					Debug.DrawRay(down_position.origin, down_position.direction, Color.cyan);
					
				}
			}
			} else {
				once = false;
			}
			
		if(debug_mode) {
			for (int j = 0; j < low_rays.Length; j++) {
				Debug.DrawRay(low_rays[j].origin, (low_rays[j].direction * low_ray_length), Color.red); // debug
			}

			for (int j = 0; j < high_rays.Length; j++) {
				Debug.DrawRay(high_rays[j].origin, (high_rays[j].direction * low_ray_length), Color.blue); // debug
			}

			foreach(RaycastHit rch_it in low_rch_list) {
				SDebugDraw.Point(rch_it.point);
			}
		}

	}

	public void DetectRepentance() {
		// current_normal points out of the wall, so input within 30 degrees of it means moving
		// away from the wall; that sets Repentance and returns the character to NORMAL.
		float dist = Vector3.Angle(current_normal, Singleton.Instance.CameraController.GetCameraRelativeDirection(Singleton.Instance.CharacterManager));
		if(dist <= 30) {
			Repentance = true;
			Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
		}
	}

	/// <summary>
	/// Returns the index of the first smallest value, so ties keep the lower index: {0.3, 0.2, 0.2}
	/// gives 1.
	/// </summary>
	private int SmallerIdx(float[] _distances) {

		int idx = 0;

		float num = _distances[0];

		for (int i = 1; i < _distances.Length; i++) {
			if(num >  _distances[i]) {
				num = _distances[i];
				idx = i;
			}
		}

		return idx;
	}

	private void AddListToAnother(List<RaycastHit> _new_list, List<RaycastHit> _list) {
		foreach(var rch_it in _new_list) {

			// Añadir el primero
			if(low_rch_list.Count == 0) {
				_list.Add(rch_it);
			}

			foreach(var our_rch_it in _list) {

				if(rch_it.transform.gameObject != our_rch_it.transform.gameObject) {
					_list.Add(rch_it);
				}

			}
		}
	}

	// This function is called by an event called from all the classifier.
	// Depending on the classifier, we will allow the character to go up through
	// one level given the type of the level, instead of using it like a flag.
	public void ModifyLevelscanClimb(LevelDetectedType _level_can_climb) {
		LevelsCanClimb = _level_can_climb;
	}

	// Here we are filtering using a flag and we check that the detected level
	// is the one indicated by the classifier. Basically, any level can be filtered
	// using the classifier and the detector. 
	private bool CanClimbLevel(LevelDetectedType _level_detected) {
		// Allowed when every bit of the level is in LevelsCanClimb: LOW with ALL gives 1 & 3 = 1,
		// allowed; HIGH with LOW gives 2 & 1 = 0, refused; NONE always passes.
		if((_level_detected & LevelsCanClimb) == _level_detected) {
			return true;
		}

		return false;
	}

	private Vector3 GetForwardFinalPosWithoutOffset() {
		Vector3 selected_pos = Vector3.zero;

		// Ray normalises the direction, so the cast below passes the 3-unit length
		// explicitly.
		Ray new_ray = new Ray(transform.position + new Vector3(0f, low_ray_height, 0f), transform.forward * 3);
		Debug.DrawRay(transform.position + new Vector3(0f, low_ray_height, 0f), transform.forward * 3, Color.green);
		
		RaycastHit rch;

		if(Physics.Raycast(new_ray, out rch, 3f, layer_mask)) {
			// Keeps the wall hit's x and z but takes the ledge height from final_anim_pos, so
			// final_anim_pos must be set first; with no hit within 3 units the result is zero.
			selected_pos = new Vector3(rch.point.x, final_anim_pos.y, rch.point.z);
		} 

		return selected_pos;
	}

	// Build a Trigonometric System to calculate both positions dependently
	private Vector3 GetHighClimbAnimationInitPos(Vector3 _closest_vec) {

		Vector3 selected_pos = Vector3.zero;

		Ray low_ray = new Ray(transform.position + new Vector3(0f, low_ray_height, 0f), _closest_vec);
		RaycastHit rch;
		if(Physics.Raycast(low_ray, out rch, 2f, layer_mask)) {

			// Reversed so the vector points from the wall back toward the character, the side the
			// normal faces.
			_closest_vec *= -1;
			int up_down_coef;
			
			var aux_det = Vector3.Cross(_closest_vec, rch.normal);
			// The sign of the cross product's y picks whether the shift is turned +90 or -90
			// degrees about up, i.e. which way along the wall it goes.
			up_down_coef = (aux_det.y < 0) ? 1 : -1;			
			
			var aux_ang = Mathf.Abs(Vector3.Angle(rch.normal, _closest_vec));
			// The shift grows with the ray's angle to the normal: at 20 degrees, tan(20°) * 0.1 ≈
			// 0.036; hitting straight on it is 0.
			var side_shift = Mathf.Tan(Mathf.Abs(aux_ang) * Mathf.Deg2Rad) * init_pos_offset;
			var up_down_vec = rch.normal * side_shift;
			// Turning the scaled normal 90 degrees about up lays it along the wall face.
			up_down_vec = Quaternion.AngleAxis(90 * up_down_coef, Vector3.up) * up_down_vec;

			var second_hit_pos = rch.point + up_down_vec;
			selected_pos = second_hit_pos + (rch.normal * init_pos_offset);

			if(debug_mode) {
				
				SDebugDraw.Vector(rch.point, _closest_vec, Color.cyan,5);
				SDebugDraw.Vector(rch.point, rch.normal, Color.yellow,5);
				SDebugDraw.Vector(rch.point, up_down_vec, Color.red,5);

				SDebugDraw.Point(second_hit_pos, Color.green, 5);
				SDebugDraw.Point(selected_pos, Color.blue, 5);
				SDebugDraw.Vector(second_hit_pos, selected_pos - second_hit_pos, Color.black, 5);
			}

			// Left unchanged when the cast misses, so UpdateClimbPositions then uses the values
			// from the last hit.
			second_hit_position = second_hit_pos;
			second_hit_normal = rch.normal;
		}

		return selected_pos;
	}

	// Check if up level is available. If so, enable climbing.
	private bool CheckUpperLevelCollision(Vector3 check_pos) {

		bool response = false;

		// Debug.
		check_sphere.GetComponent<MeshRenderer>().material = green;
		// The spheres only mirror the capsule ends for display; the test itself is the
		// OverlapCapsule below.
		check_sphere.transform.position = check_pos + new Vector3(0, check_sphere.GetComponent<SphereCollider>().radius + check_sphere_offset, 0);

		check_sphere_up.GetComponent<MeshRenderer>().material = green;
		check_sphere_up.transform.position = check_pos + new Vector3(0, check_sphere.GetComponent<SphereCollider>().radius + check_sphere_offset + check_height, 0);
		
		if(debug_mode) {
			check_sphere.SetActive(true);
			check_sphere.GetComponent<MeshRenderer>().enabled = true;

			check_sphere_up.SetActive(true);
			check_sphere_up.GetComponent<MeshRenderer>().enabled = true;
		} else {
			check_sphere.SetActive(false);
			check_sphere_up.SetActive(false);
		}

		Vector3 above_level_pos = check_pos + new Vector3(0, character_manager.CharColliderWalls.radius + check_sphere_offset, 0);

		Vector3 above_level_pos2 = above_level_pos + new Vector3(0, check_height, 0);

		// Any non-trigger collider not tagged Player inside the capsule counts as blocked and
		// turns both spheres red.
		Collider[] colliders = Physics.OverlapCapsule(above_level_pos, above_level_pos2, character_manager.CharColliderWalls.radius + 0.01f);

		foreach(Collider c_it in colliders) {
			if(!c_it.isTrigger && c_it.tag != "Player") {
				response = true;

				// All materials must be set in order to debug in real time
				check_sphere.GetComponent<MeshRenderer>().material = red;
				check_sphere_up.GetComponent<MeshRenderer>().material = red;
			}
		}

		return response;
	}

	private bool CheckUpperLevelCollision2(Vector3 check_pos) {

		bool response = false;
		
		// Debug.
		check_sphere.GetComponent<MeshRenderer>().material = green;
		check_sphere.transform.position = check_pos + new Vector3(0, check_sphere.GetComponent<SphereCollider>().radius + check_sphere_offset, 0);
		
		
		if(debug_mode) {
			check_sphere.SetActive(true);
			check_sphere.GetComponent<MeshRenderer>().enabled = true;
		} else {
			check_sphere.SetActive(false);
		}
		
		// Single-sphere form of the check: only the space just above check_pos is tested, without
		// the check_height extension.
		Collider[] c = Physics.OverlapSphere(check_pos + new Vector3(0, character_manager.CharColliderWalls.radius + check_sphere_offset, 0), character_manager.CharColliderWalls.radius + 0.01f);
		
		foreach(Collider c_it in c) {
			if(!c_it.isTrigger && c_it.tag != "Player") {
				response = true;

				// All materials must be set in order to debug in real time
				check_sphere.GetComponent<MeshRenderer>().material = red;
			}

		}

		return response;
	}

	private bool LeftstickDirectionAgainstTheWall() {

		Vector3 camera_sticks_dir = Singleton.Instance.CameraController.GetCameraRelativeDirection(character_manager);

		int up_down_coef;
		
		var aux_det = Vector3.Cross(wall_normal, -camera_sticks_dir);
		up_down_coef = (aux_det.y < 0) ? 1 : -1;			
		
		// Mathf.Abs removes the sign factor again, so only the angle between input and inverted
		// wall normal counts: pushing straight in gives 0 and passes, moving along the wall gives
		// 90 and fails.
		var aux_ang = Vector3.Angle(camera_sticks_dir, -wall_normal) * up_down_coef;

		if(Mathf.Abs(aux_ang) < 60) {
			return true;
		}
		return false;
	}
	
	private bool BoxAboveFalling(Vector3 _final_anim_pos) {
		
		Debug.DrawLine(_final_anim_pos, _final_anim_pos + Vector3.up * 30, Color.red, 5);
		
		box_above_falling = false;
		// Casts 10 units up against layer 30 only and reads the hit object's Rigidbody; any
		// nonzero vertical speed counts as falling.
		if (Physics.Raycast(_final_anim_pos, Vector3.up, out box_above_rch, 10, 1 << 30))
		{
			Debug.Log("Velocidad caja: " + box_above_rch.transform.GetComponent<Rigidbody>().velocity.y + " - Tiempo: " + Time.timeSinceLevelLoad);
			
			if (Mathf.Abs(box_above_rch.transform.GetComponent<Rigidbody>().velocity.y) != 0)
			{
				box_above_falling = true;
			}
		}
		return box_above_falling;
	}
}
