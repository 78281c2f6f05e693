/*
 * Adds a camera look-direction offset while the player is near a focus point on the same island as
 * this object, and removes it once its strength fades. Update skips all work unless the player is
 * on this island or a focus is active, and that island flag only changes through the listener
 * registered in Start. Crossing into the SphereCollider radius calls Focus, which registers a
 * module with the camera controller. While focused, each frame feeds the focus position and a
 * smoothed strength to that module. When the strength drops near zero outside the radius,
 * ReleaseFocus removes the module.
 */
using UnityEngine;
using System.Collections;

public class SCameraOffsetModule : MonoBehaviour {
	private bool focused = false;
	private bool inside = false;
	private bool inside_trigger = false;
	/// <summary>
	/// Set to this object's own transform in Start when left empty.
	/// </summary>
	public Transform focus_point = null;

	public float rot_time = 2;
	public float max_speed = Mathf.Infinity;

	[Range(0, 1)]
	public float position_strength = 0.5f;
	[Range(0, 0.99f)]
	public float relative_pos_strength_maxed = 0.5f;
	private VectorLookDirOffsetModule my_module;
	private SReferenceTemplate<Vector3> my_reference;
	private Vector3 my_vector;

	public float delay_time = 0;

	/// <summary>
	/// Smoothed strength passed by ref to the offset module each frame; it eases toward a target
	/// computed from player distance.
	/// </summary>
	private float hidden_strength = 0;
	public float release_speed = 1;

	private float distance_to_player = 9999;
	private Transform player = null;
	private SCameraController camera_controller = null;
	private IslandGenerator my_island;

	private void Awake() {		
	}

	// Use this for initialization
	private void Start () {
		if (focus_point == null) {
			focus_point = this.transform;
		}
		my_reference = new SReferenceTemplate<Vector3>(my_vector);
		player = Singleton.Instance.CharacterController.transform;
		camera_controller = Singleton.Instance.CameraController;
		my_island = TGScriptUtils.GetParentIsland (this.transform);
		// player_on_my_island starts false, so until this event first fires Update returns early
		// unless a focus is already active.
		Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener (OnIslandChangeEvent);
	}
	
	// Update is called once per frame
	private void Update () {
		if (player_on_my_island == false && focused == false) {
			return;
		}
		distance_to_player = Vector3.Distance (focus_point.position, player.position);
		// The inside flag latches, so Focus runs once per entry into the radius. This object needs
		// a SphereCollider, which is looked up on every call.
		if (distance_to_player <= GetComponent<SphereCollider> ().radius && inside == false) {
			inside = true;
			Focus ();
		} else if (inside && distance_to_player >= this.GetComponent<SphereCollider>().radius) {
			inside = false;
		}

		if (focused) {
			my_vector = focus_point.position;
			CalculateLinearStrength ();
			// my_module is set by Focus, and focused is true only after Focus has run, so the
			// module exists here.
			my_module.UpdateVectorReference (ref my_vector, ref hidden_strength);
		}

		if (inside_trigger && focused == false && inside == false) {
			Focus ();
		}
	}

	private bool player_on_my_island = false;
	public void OnIslandChangeEvent() {
		if (my_island == null) {
			Debug.LogError ("GameObject not inside an island.");
			return;
		}
		if (Singleton.Instance.CharacterManager.CurrentIsland == null) {
			Debug.LogError ("CharacterManager currentisland not set.");
			return;
		}
		// CurrentIsland is compared against the island's transform, not the island component.
		if (Singleton.Instance.CharacterManager.CurrentIsland == my_island.transform) {
			player_on_my_island = true;
		} else {
			player_on_my_island = false;
		}
	}

	public void ReleaseFocus() {
		if (focused) {
			focused = false;
			my_module.ForceRemove ();
		}
	}

	private IEnumerator release_focus_routine = null;
	/// <summary>
	/// With _destroy_after set, any running fade coroutine is stopped first so only one lowers
	/// position_strength. Otherwise the module is removed at once, which needs Focus to have run
	/// beforehand.
	/// </summary>
	public void ForceRemoveOffset(bool _destroy_after = false) {
		if (_destroy_after) {
			if (release_focus_routine != null) {
				StopCoroutine (release_focus_routine);
				release_focus_routine = null;
			}
			release_focus_routine = ReleaseFocusSmooth (_destroy_after);
			StartCoroutine (release_focus_routine);
		} else {
			my_module.ForceRemove ();
		}
	}

	private void CalculateLinearStrength() {
		if (camera_controller.AcceptCamLookDirOffset) {
			// Passes two radius-based points (radius minus 0.1, and that value times
			// relative_pos_strength_maxed) to LinearFormula along with the player distance. The
			// result is clamped to [0, position_strength].
			float aux = TGScriptUtils.LinearFormula (this.GetComponent<SphereCollider> ().radius - 0.1f, 0, (this.GetComponent<SphereCollider> ().radius - 0.1f) * relative_pos_strength_maxed, position_strength, distance_to_player);
			aux = Mathf.Clamp (aux, 0f, position_strength);
			// With a factor of deltaTime*5 at 60 fps, t is about 0.083, so each frame closes
			// roughly 8% of the gap.
			hidden_strength = Mathf.Lerp (hidden_strength, aux, Time.deltaTime * 5);
			// The focus is released only once the player is outside the radius and the strength
			// has faded, so leaving does not cut the offset off abruptly.
			if (focused == true && inside == false && hidden_strength <= 0.001f) {
				ReleaseFocus ();
			}
		} else {
			// When the controller refuses offsets, the strength fades toward zero but the focus
			// and module are kept.
			hidden_strength = Mathf.Lerp (hidden_strength, 0, Time.deltaTime * 5);
		}
	}

	public void Focus() {
		if (focused == false) {
			focused = true;
			// A new module is created for each focus. ReleaseFocus clears focused, so the next
			// entry registers a fresh module.
			my_module = Singleton.Instance.CameraController.AddVectorLookDirOffset (my_reference, rot_time, max_speed, this.gameObject);
		}
	}

	private IEnumerator ReleaseFocusSmooth(bool _destroy = false) {
		while (position_strength > 0.001f) {
			// This permanently lowers position_strength. With release_speed 1 at 60 fps, it loses
			// about 1.7% per frame until it falls below 0.001 and is snapped to 0.
			position_strength = Mathf.Lerp (position_strength, 0, Time.deltaTime * release_speed);
			yield return null;
		}
		position_strength = 0;
		my_module.ForceRemove ();
		if (_destroy) {
			GameObject.Destroy (this.gameObject);
		}
	}
}
