/*
 * Keeps cam_offset, the vector from this object to the camera, and gives SCameraController a
 * camera position and a look-at point. Orbit, back-seeking and collision methods rotate cam_offset
 * about world up or a supplied right axis, scaled by frame time. GetTargetMove returns this
 * position plus the offset. GetTargetLookScreen eases a point toward the "Follow" child and raises
 * it by a height that depends on camera distance. Reset methods rebuild the offset behind this
 * object's forward direction. Two coroutines turn the offset over several frames, one ending with
 * a camera state change, the other pausing vertical orbit until it reaches a target angle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SCameraTarget : MonoBehaviour {
	[SerializeField]
	private float move_lerp_smoothness = 4f;
	[SerializeField]
	private float look_lerp_smoothness = 4f;
	public float MoveLerpSmoothness {
		get { return move_lerp_smoothness; }
	}
	public float LookLerpSmoothness {
		get { return look_lerp_smoothness; }
	}

	// Orbit 
	private float max_orbit_speed = 70f;
	[SerializeField]
	private float orbit_speed = 70f;
	public float OrbitSpeed {
		get { return orbit_speed; }
		set { orbit_speed = value; }
	}
	[SerializeField]
	public bool debug;
	[SerializeField]
	public float distance_up = 15f;
	[SerializeField]
	public float distance_back = 17f;

	[SerializeField]
	public float top_degrees = 40;
	[SerializeField]
	public float bottom_degrees = 60;

	[SerializeField]
	public float look_at_player_up_min = 1.6f;
	[SerializeField]
	public float look_at_player_up_max = 6f;
	[SerializeField]
	public float max_far_distance = 30f;
	[SerializeField]
	public float min_close_distance = 18f;

	/// <summary>
	/// Copies of the degree limits taken in Start; only UpdateOffsetMagnitude reads them, to map
	/// vertical angle to offset length.
	/// </summary>
	private float virtual_clamp_top_degrees = 40;
	private float virtual_clamp_bottom_degrees = 60;

	// Camera controller offset
	private float angle = 0;
	/// <summary>
	/// Its angle from world up is the vertical angle: 0° is straight above the target, and larger
	/// values are lower.
	/// </summary>
	private Vector3 cam_offset;
	public Vector3 CamOffset {
		get { return cam_offset; }
		set { cam_offset = value; }
	}

	// Target points
	private Vector3 target_look;
	public Vector3 TargetLook { 
		get { return target_look; } 
		set { target_look = value; }
	}
	private Transform target_follow;
	public Transform TargetFollow { 
		get { return target_follow; } 
		set { target_follow = value; }
	}
	public float target_follow_pos_speed = 5f;
	public float target_follow_point_up_down_speed = 8f;

	private Vector3 aux_cam_offset;
	private SCameraController camera_controller;
	public Vector3 local_forward;
	public Vector3 local_right;
	public Vector3 local_up;
	/// <summary>
	/// When true, Start keeps whatever cam_offset was assigned through CamOffset instead of
	/// building one from the player's axes.
	/// </summary>
	public bool RuntimeCreated;

	private bool can_orbit_vertically = true;

	private void Awake()
	{
		// Only direct children are searched, and the loop does not stop, so the last child tagged
		// Follow wins.
		foreach (Transform child in this.transform) {
			if (child.tag == "Follow") {
				target_follow = child;
			}
		}
		// Awake guarantees a follow point before any method reads target_follow. The created child
		// sits at this object's position.
		if (target_follow == null) {
			GameObject temp = new GameObject ("Follow");
			temp.transform.position = this.transform.position;
			temp.transform.parent = this.transform;
			target_follow = temp.transform;
		}
	}

	// Use this for initialization
	private void Start () {
		camera_controller = Singleton.Instance.CameraController;
		if (RuntimeCreated == false) {
			// With a player facing +Z and up +Y, the defaults 15 and 17 give (0, 15, -17), about
			// 22.7 units long and about 48.6° from up.
			cam_offset = Singleton.Instance.CharacterController.transform.up * distance_up - Singleton.Instance.CharacterController.transform.forward * distance_back;
		}
		virtual_clamp_bottom_degrees = bottom_degrees;
		virtual_clamp_top_degrees = top_degrees;
	}

	private IEnumerator LateStart(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
	}

	// Update is called once per frame
	private void Update () {
		if (debug) {
			
		}
		UpdateLocalAxis ();
	}

	private void UpdateLocalAxis() {
		local_forward = Vector3.Normalize (-cam_offset);
		// For local_forward (0,0,1), the cross product with down is (1,0,0). If the offset is
		// vertical, the cross product is zero and all three axes collapse.
		local_right = Vector3.Normalize(Vector3.Cross (local_forward, Vector3.down));
		local_up = Quaternion.AngleAxis (-90, local_right) * local_forward;

		SDebugDraw.Vector (this.transform.position + this.cam_offset, local_forward / 2, Color.blue);
		SDebugDraw.Vector (this.transform.position + this.cam_offset, local_right / 2, Color.red);
		SDebugDraw.Vector (this.transform.position + this.cam_offset, local_up / 2, Color.green);
	}

	public void HorizontalOrbit(float _horizontal_rightstick) {
		if (_horizontal_rightstick != 0) {			
			// Turn rate in degrees per second is the stick value times orbit_speed. Full stick at
			// 70 turns 70° per second.
			cam_offset = Quaternion.AngleAxis (_horizontal_rightstick * orbit_speed * Time.deltaTime, Vector3.up) * cam_offset;
		}
	}

	public void HorizontalBackSeeking(float _angle) {
		// _angle is in degrees per second; multiplying by deltaTime makes it a per-frame step. The
		// same holds for the two methods below.
		cam_offset = Quaternion.AngleAxis (_angle * Time.deltaTime, Vector3.up) * cam_offset;
	}

	public void VerticalBackSeeking(float _angle, Vector3 _cam_right) {
		cam_offset = Quaternion.AngleAxis (_angle * Time.deltaTime, _cam_right) * cam_offset;
	}

	public void HorizontalCollisionEvading(float _angle) {
		cam_offset = Quaternion.AngleAxis (_angle * Time.deltaTime, Vector3.up) * cam_offset;
	}

	public void VerticalOrbit(float _vertical_rightstick, Vector3 _cam_right) {
		if (can_orbit_vertically) {
			// The limits are checked against the angle before this frame's turn, so the final
			// angle can pass a limit by up to one frame's step. Negative input turns only while
			// the angle is below bottom_degrees, and positive input only while it is above
			// top_degrees.
			angle = Vector3.Angle (cam_offset, Vector3.up);
			if (angle < bottom_degrees && _vertical_rightstick < 0) {			
				cam_offset = Quaternion.AngleAxis (_vertical_rightstick * orbit_speed * Time.deltaTime, _cam_right) * cam_offset;
			}
			if (angle > top_degrees && _vertical_rightstick > 0) {			
				cam_offset = Quaternion.AngleAxis (_vertical_rightstick * orbit_speed * Time.deltaTime, _cam_right) * cam_offset;
			}
		}
	}

	public void SetVerticalDegrees(float _degrees, Vector3 _rot_axis) {
		angle = Vector3.Angle (cam_offset, Vector3.up);
		// Turns by the difference between the current and requested angle. At 50° with a request
		// of 40°, it turns 10° about _rot_axis, which lands on 40° only if that axis turns the
		// offset toward up.
		cam_offset = Quaternion.AngleAxis (angle - _degrees, _rot_axis) * cam_offset;
	}

	public Vector3 GetTargetMove() {
		SDebugDraw.Vector (this.transform.position, this.cam_offset, Color.yellow);
		SDebugDraw.Vector (this.transform.position, GetHorizontalVectorProjection(aux_cam_offset), Color.magenta);
		SDebugDraw.Vector (this.transform.position, GetHorizontalVectorProjection(cam_offset), Color.red);
		return this.transform.position + this.cam_offset;
	}

	public Vector3 FinalTargetFollowPos {
		set { final_target_follow_pos = value; }
		get { return final_target_follow_pos; }
	}
	private Vector3 final_target_follow_pos;
	public float FinalLookAtPlayerUp {
		set { final_look_at_player_up = value; }
		get { return final_look_at_player_up; }
	}
	private float final_look_at_player_up;

	private void CalculateTargetLookPoint(ref Vector3 _ftp) {		
		// With the default speed of 5, at 60 fps each call closes about 8% of the gap to the
		// Follow child.
		_ftp = Vector3.Lerp (_ftp, target_follow.position, Time.deltaTime * target_follow_pos_speed);
	}

	public Vector3 GetTargetLookScreen() {
		CalculateTargetLookPoint(ref final_target_follow_pos);

		float dist = Vector3.Distance (final_target_follow_pos, camera_controller.transform.position);
		float up_vector = TGScriptUtils.LinearFormula(max_far_distance, look_at_player_up_max, min_close_distance, look_at_player_up_min, dist);		
		// The distance-based height is kept within [look_at_player_up_min, look_at_player_up_max],
		// which is 1.6 to 6 by default, before easing toward it.
		up_vector = Mathf.Clamp (up_vector, look_at_player_up_min, look_at_player_up_max);
		final_look_at_player_up =  Mathf.Lerp(final_look_at_player_up, up_vector, Time.deltaTime * target_follow_point_up_down_speed);
		Vector3 dir = final_target_follow_pos + Vector3.up * final_look_at_player_up - camera_controller.transform.position;

		// Adding dir back to the camera position gives the raised follow point itself. dir is kept
		// separate only for the debug draw.
		target_look = camera_controller.transform.position + dir;

		SDebugDraw.Vector (camera_controller.transform.position, dir, Color.green);

		return target_look;
	}

	public Vector3 ResetTargetLookScreen() {
		// Unlike GetTargetLookScreen, the follow point snaps to the Follow child, but the height
		// still eases from its previous value.
		final_target_follow_pos = target_follow.position;

		float dist = Vector3.Distance (final_target_follow_pos, Singleton.Instance.CameraController.transform.position);
		float up_vector = TGScriptUtils.LinearFormula(max_far_distance, look_at_player_up_max, min_close_distance, look_at_player_up_min, dist);		
		up_vector = Mathf.Clamp (up_vector, look_at_player_up_min, look_at_player_up_max);
		final_look_at_player_up =  Mathf.Lerp(final_look_at_player_up, up_vector, Time.deltaTime * target_follow_point_up_down_speed);
		Vector3 dir = final_target_follow_pos + Vector3.up * final_look_at_player_up - Singleton.Instance.CameraController.transform.position;

		target_look = Singleton.Instance.CameraController.transform.position + dir;
		return target_look;
	}

	private Vector3 UpdateOffsetMagnitude (Vector3 _v)
	{		
		Vector3 ret = _v.normalized;
		float angle = Vector3.Angle (_v, Vector3.up);

		// The length comes from the vertical angle, with virtual bottom degrees paired with
		// min_close_distance and virtual top degrees paired with max_far_distance. A zero _v
		// normalizes to zero, so the result is zero.
		ret *= TGScriptUtils.LinearFormula(virtual_clamp_bottom_degrees, min_close_distance, virtual_clamp_top_degrees, max_far_distance, angle);
		return ret;
	}

	public float GetCamOffsetMagnitude() {
		return cam_offset.magnitude;
	}

	public float GetVerticalDegrees() {
		return Vector3.Angle (cam_offset, Vector3.up);
	}

	public Vector3 GetCamOffset() {
		return UpdateOffsetMagnitude(cam_offset);
	}

	public Vector3 GetHorizontalVectorProjection(Vector3 _vec) {
		float delta_y;
		Vector3 test = transform.position + _vec;
		// delta_y always equals _vec.y, so this only zeroes the y component. For example, (3,4,5)
		// becomes (3,0,5).
		delta_y = (test).y - transform.position.y;
		Vector3 result = _vec - new Vector3 (0, delta_y, 0);

		return result;
	}

	public Vector3 GetOffsetToTarget() {
		Vector3 result = Vector3.zero;
		float delta_y;
		Vector3 test = target_follow.position + cam_offset;
		delta_y = (test).y - target_follow.position.y;
		// target is the follow point raised to the camera's height, and position is the camera.
		// The result is a horizontal unit vector from camera toward target. An offset of
		// (0,15,-17) gives (0,0,1).
		Vector3 target = target_follow.position + new Vector3 (0, delta_y, 0);
		Vector3 position = target_follow.position + cam_offset;
		result = Vector3.Normalize (target - position);

		return result;
	}

	public void ResetCamOffsetToForward() {
		float delta_y;
		Vector3 test = transform.position + cam_offset;
		delta_y = (test).y - transform.position.y;
		// scalar is the horizontal length of the offset. An offset of (10,15,0) with forward +Z
		// gives scalar 10 and a result of (0,15,-10), which keeps the height and moves the camera
		// behind.
		float scalar = (transform.position + cam_offset - (transform.position + new Vector3(0, delta_y, 0))).magnitude;
		Vector3 result = (transform.position + new Vector3 (0, delta_y, 0)) + -transform.forward * scalar  - transform.position;
		AdaptCamOffsetGivenPoint (transform.position + result);
	}

	public void ResetCamOffsetToForwardSmooth() {
		float delta_y;
		Vector3 test = transform.position + cam_offset;
		delta_y = (test).y - transform.position.y;
		float scalar = (transform.position + cam_offset - (transform.position + new Vector3(0, delta_y, 0))).magnitude;
		// The reset target is stored rather than applied, and RotateCamOffset turns toward it over
		// frames.
		aux_cam_offset = (transform.position + new Vector3 (0, delta_y, 0)) + -transform.forward * scalar  - transform.position;
		StartCoroutine (RotateCamOffset ());
	}

	public Vector3 ResetCamOffset() {
		float delta_y;
		Vector3 test = transform.position + cam_offset;
		delta_y = (test).y - transform.position.y;
		float scalar = (transform.position + cam_offset - (transform.position + new Vector3(0, delta_y, 0))).magnitude;

		Vector3 result = (transform.position + new Vector3 (0, delta_y, 0)) + -transform.forward * scalar  - transform.position;
		// The direction is measured from the follow point and the current offset length is kept.
		// With the default Follow child at this position, the direction is unchanged.
		result = Vector3.Normalize (transform.position + result - target_follow.position) * cam_offset.magnitude;
		cam_offset = result;
		return cam_offset;
	}

	public Vector3 ResetCamOffsetInverted() {
		float delta_y;
		Vector3 test = transform.position + cam_offset;
		delta_y = (test).y - transform.position.y;
		float scalar = (transform.position + cam_offset - (transform.position + new Vector3(0, delta_y, 0))).magnitude;

		Vector3 result = (transform.position + new Vector3 (0, delta_y, 0)) + -transform.forward * scalar  - transform.position;
		result = Vector3.Normalize (transform.position + result - target_follow.position) * cam_offset.magnitude;
		// Reflecting the negated offset across up flips x and z but keeps y. (0,15,-10) becomes
		// (0,15,10), which puts the camera in front at the same height.
		cam_offset = Vector3.Reflect(-result, Vector3.up);
		return cam_offset;
	}

	public void AdaptCamOffsetGivenPoint(Vector3 _waypoint) {
		// A waypoint equal to the follow position normalizes to zero and leaves a zero offset.
		Vector3 result = Vector3.Normalize (_waypoint - target_follow.position) * cam_offset.magnitude;
		cam_offset = result;
	}

	//orbitar

	private IEnumerator RotateCamOffset() {
		int sign = 1;
		float trigger_angle = 0;
		while (true) {
			// The sign of the cross product's y picks the shorter turn direction toward
			// aux_cam_offset. The turn runs at twice orbit_speed, 140° per second by default.
			if (Vector3.Cross (GetHorizontalVectorProjection (cam_offset), GetHorizontalVectorProjection(aux_cam_offset)).y < 0) {
				sign = -1;
			} else {
				sign = 1;
			}
			trigger_angle = Vector3.Angle (GetHorizontalVectorProjection(aux_cam_offset), GetHorizontalVectorProjection(cam_offset)) * sign;

			cam_offset = Quaternion.AngleAxis (orbit_speed * 2 * sign * Time.deltaTime, Vector3.up) * cam_offset;

			// Stopping within 10° rather than at 0° avoids chasing the target with steps larger
			// than the remaining gap. The camera is returned to NORMAL unless it is in FINAL.
			if (Mathf.Abs (trigger_angle) <= 10) {
				if (camera_controller.ActualState.MyState != CAMERA_STATE.FINAL) {
					camera_controller.ChangeState (CAMERA_STATE.NORMAL);
				}
				break;
			}

			yield return null;
		}
	}

	//Progressive Rotate

	private IEnumerator actual_progressive_rotation = null;
	public void ProgressiveRotateTo (float _degrees, float _orbit_speed) {
		// Vertical orbit stays blocked until the coroutine reaches the requested angle. Any
		// earlier rotation is stopped first so two cannot fight.
		can_orbit_vertically = false;
		if (actual_progressive_rotation != null) {
			StopCoroutine (actual_progressive_rotation);
		}
		actual_progressive_rotation = ProgressiveRotationToCoroutine (_degrees, _orbit_speed);
		StartCoroutine (actual_progressive_rotation);
	}

	private IEnumerator ProgressiveRotationToCoroutine(float _degrees, float _orbit_speed) {
		while (true) {
			cam_offset = Quaternion.AngleAxis (_orbit_speed * Time.deltaTime, Singleton.Instance.CameraController.CamRight) * cam_offset;
			angle = Vector3.Angle (cam_offset, Vector3.up);

			// The 3° tolerance makes a 6° window. With _orbit_speed 90 at 60 fps, each step is
			// 1.5°, so the angle lands inside it. The turn is always positive about CamRight, so
			// the direction depends on that axis.
			if (Mathf.Abs(angle - _degrees) < 3) {
				can_orbit_vertically = true;
				break;
			}

			yield return null;
		}
	}
}
