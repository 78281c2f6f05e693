/*
 * Shows a marker on the ground below a falling character, tracking where it will land. Start
 * creates a hidden instance of the prefab. StartLogicShow shows it and lets FixedUpdate move it
 * every physics step, and StopLogicShow hides it again.
 */
using UnityEngine;

public class SShowUIParachute : MonoBehaviour {

	SCharacterController character_controller;
	Rigidbody character_rigidbody;

	[SerializeField]
	private GameObject prefab_plane_show;
	[SerializeField]
	private float height_decrease = 1f;

	GameObject plane_show_fall;

	bool is_logic_active = false;

	Vector3 pos_to_place;

	Ray ray_cast = new Ray();
	RaycastHit ray_hit;

	[SerializeField]
	LayerMask layer_collide;
	[SerializeField]
	float delta_add;

	Vector3 pos_origin;

	GameObject debug_final_pos;

	// Use this for initialization
	void Start () {
		if ( prefab_plane_show != null ) {
			plane_show_fall = Instantiate(prefab_plane_show);
			plane_show_fall.SetActive(false);
		}
		character_controller = Singleton.Instance.CharacterController;
		character_rigidbody = character_controller.GetComponent<Rigidbody>();
	}

	public void FixedUpdate () {
		if ( is_logic_active ) {		
			UpdatePlanePosition();
		}
	}

	void UpdatePlanePosition () {
		Vector3 character_velocity = character_rigidbody.velocity;
		character_velocity.y = 0f;
		// The ray starts one unit above the character, pushed ahead along its horizontal velocity.
		// With velocity (4,0,0), a 0.02 fixed step and delta_add 5, it starts 0.4 units ahead.
		pos_origin = character_controller.transform.position + (character_velocity * Time.deltaTime * delta_add) + Vector3.up;
		ray_cast.origin = pos_origin;
		ray_cast.direction = Vector3.down;
		// On a hit within 100 units on layer_collide, the marker goes to the hit point minus
		// velocity times height_decrease, here 4 units back on x when height_decrease is 1. On a
		// miss, it keeps its last position.
		if ( Physics.Raycast(ray_cast, out ray_hit, 100f, layer_collide.value) ) {
			pos_to_place = ray_hit.point;
			plane_show_fall.transform.position = pos_to_place - character_velocity * height_decrease;
		}
	}

	public void StartLogicShow () {
		plane_show_fall.SetActive(true);
		is_logic_active = true;
	}

	public void StopLogicShow () {
		plane_show_fall.SetActive(false);
		is_logic_active = false;
	}

	void OnDrawGizmos () {
		Gizmos.DrawWireSphere(pos_origin, 1f);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(pos_to_place, 1f);
	}
}
