/*
 * Moves a camera target along a straight rail between two child transforms, following the
 * character's position projected onto that rail, and tilts the target's vertical angle as it goes.
 * Awake registers the component in the singleton. Start finds the rail ends and the target by
 * child name, places the target at the start and computes the section limits. Update does this
 * work only after SetCameraRail(true).
 */
using UnityEngine;

public class SCameraRail : MonoBehaviour {

	private bool rail_enabled = false;

	private float char_movement_section_back_limit_x = 0f;

	private float char_movement_section_forward_limit_x = 0f;

	private Transform init_rail;

	private Transform final_rail;

	private Vector3 axis_w;

	private float init_cam_angle = 0f;

	private float final_cam_angle = 0f;

	private SCameraTarget camera_target;

	private SCharacterController character_controller;

	private float degrees = 50f;


	void Awake() {
		Singleton.Instance.CameraRail = this;
	}

	void Start() {
		character_controller = Singleton.Instance.CharacterController;

		GetAndSetStuff();

		CalculateSectionLimits();
	}

	void Update() {
		if(rail_enabled) {
			CameraTargetRailUpdate();

			camera_target.GetVerticalDegrees();
		}


	}

	public void SetCameraRail(bool _value) {
		rail_enabled = _value;

		if(_value) {
			// Enabling queues a 2-second smooth camera instruction toward this transform and runs
			// it at once; disabling only stops the per-frame update.
			Singleton.Instance.CameraInsertInstructions.AddInstruction(this.transform, 2f, false, 0f, SCameraInsertInstructions.LERP_TYPE.SMOOTH);
			Singleton.Instance.CameraInsertInstructions.ExecInstructions(null, 0f);
		}
	}

	private void GetAndSetStuff() {
		init_rail = TGScriptUtils.GetFirstTransformInChildsByName(this.transform, "RailInitTrans");
		final_rail = TGScriptUtils.GetFirstTransformInChildsByName(this.transform, "RailFinalTrans");
		camera_target = TGScriptUtils.GetFirstTransformInChildsByName(this.transform, "CameraTarget").GetComponent<SCameraTarget>();

		camera_target.transform.position = init_rail.position;
		camera_target.transform.rotation = init_rail.rotation;
	}

	private void CalculateLocalAxisW() {
		axis_w = final_rail.position - init_rail.position;
	}

	private void CalculateSectionLimits() {
		// The back limit sits 3 units past the start on x; the forward limit is the end's x.
		this.char_movement_section_back_limit_x = init_rail.position.x + 3f;
		this.char_movement_section_forward_limit_x = final_rail.position.x;
	}

	private void CameraTargetRailUpdate() {
		// Projects the character onto the start-to-end direction; sign is negative when the
		// projection falls behind the start.
		Vector3 projection = init_rail.position + Vector3.Project(character_controller.transform.position - init_rail.position, Vector3.Normalize(final_rail.transform.position - init_rail.transform.position));

		float sign = Vector3.Dot(projection - init_rail.transform.position, final_rail.transform.position - init_rail.transform.position);

		Vector3 dist_char_to_init = projection - init_rail.transform.position;
		float mag_dist_char_to_init = dist_char_to_init.magnitude;

		// The target moves only while the projection lies within the segment, so it stops at
		// either end.
		if(sign >= 0f && mag_dist_char_to_init <= (final_rail.transform.position - init_rail.transform.position).magnitude) {
			camera_target.transform.position = projection;

		}

		if(sign >= 0f)
			degrees = TGScriptUtils.LinearFormula(new Vector2(0f, 50f), new Vector2((final_rail.transform.position - init_rail.transform.position).magnitude, 40f), mag_dist_char_to_init);

		// Values outside 40 to 50 are not applied; behind the start, degrees is not recomputed, so
		// its last value is set again.
		if(degrees >= 40f && degrees <= 50f)
			camera_target.SetVerticalDegrees(degrees, -Vector3.forward);

	}
}
