/*
 * Chooses which interactive object the character can act on and shows its UI. Outside triggers
 * report objects through ObjectEnters and ObjectExit, tagged with the player state they belong to.
 * UpdateCloser runs each frame to pick closer_object, and Interact acts on it on foot or by boat.
 * Landing on or leaving the ground clears the lists. A separate overlap pass highlights
 * interactive objects inside the current radius collider, which ChangeState switches between
 * player and boat.
 */
using UnityEngine;
using System.Collections.Generic;

public class SWorldInteraction : MonoBehaviour {

	public LayerMask layer_over;

	[SerializeField]
	float close_range = 1.5f;

	public SphereCollider radius_collider;

	SphereCollider radius_player;
	SphereCollider radius_boat;

    SphereCollider player_interaction;

	GameObject player;

	SCharacterManager character_linked;

	bool is_on_ground;

	GameObject aux_close_by_close_range;

	float normalize_distance;
	float normalize_angle;

	/// <summary>
	/// Weights for the score in GetMostInFrontFromCloseRange; when both are 1, nearness and facing
	/// count equally.
	/// </summary>
	[SerializeField] [Range(0,1)]
	float distance_importance = 1f;
	[Range(0,1)] [SerializeField]
	float angle_importance = 1f;

	/// <summary>
	/// Objects reported through ObjectEnters for the current player state; null entries are pruned
	/// in UpdateCloser.
	/// </summary>
	List<GameObject> reacheable_objects = new List<GameObject>();

	/// <summary>
	/// Objects currently highlighted by the overlap pass.
	/// </summary>
	List<GameObject> list_colliding_radius = new List<GameObject>();

	Collider[] collisions = new Collider[0];

	bool world_can_interact = true;

	[SerializeField]
	GameObject closer_object;


	List<GameObject> list_objects_close_range = new List<GameObject>();

	void Awake () {
	}

	// Use this for initialization
	void Start () {

		radius_player = Singleton.Instance.CharacterManager.RadiusCollider;

		if ( Singleton.Instance.BoatManager != null && Singleton.Instance.BoatManager.RadiusCollider != null ) {
			radius_boat = Singleton.Instance.BoatManager.RadiusCollider;
		}

		character_linked = GetComponentInParent<SCharacterManager>();

		player = character_linked.GetComponentInChildren<SCharacterController>().gameObject;
		player_interaction = character_linked.PlayerInteractionRadius;

		radius_collider = radius_player;

		Singleton.Instance.PlayerStateMachine.OnChangePlayerState.AddListener(ChangeState);

	}

	void Update () {
		UpdateCloser();
	}

	public void StopWorldInteraction () {
		world_can_interact = false;
	}

	public void StartWorldInteraction () {
		world_can_interact = true;
	}

	/// <summary>
	/// Clears both lists and the choice and hides all UI. It then disables and re-enables the
	/// player interaction radius on foot, or the boat radius otherwise, so objects still inside can
	/// be reported as entering again.
	/// </summary>
	public void ForceRefresh ( bool _has_to_call_update = true ) {

		reacheable_objects.Clear();
	
		list_colliding_radius.Clear();

		closer_object = null;
		Singleton.Instance.UI_Manager.DeactivateAllUI();

        if (Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.NORMAL)
        {
            player_interaction.enabled = false;
            player_interaction.enabled = true;
        }
        else {
            radius_boat.enabled = false;
            radius_boat.enabled = true;
        }

		if ( _has_to_call_update ) {
			UpdateCloser();
		}

	}

	public void InstantlyForceRefresh () {
		UpdateObjectsAtRadius();
	}

	void UpdateRadiusOver () {

		if ( radius_collider == null ) { return; }
		if ( !world_can_interact ) { return; }

		UpdateObjectsAtRadius();

	}

	void UpdateObjectsAtRadius () {

		// Includes trigger colliders. Only objects with an IInteractive whose CanInteract is true
		// are highlighted and recorded.
		collisions = Physics.OverlapSphere( player.transform.position, radius_collider.radius, layer_over, QueryTriggerInteraction.Collide);

		for ( int i = 0; i < collisions.Length; i++ ) {

			if ( collisions[i].GetComponent<IInteractive>() == null ) { continue; }
			if ( !collisions[i].GetComponent<IInteractive>().CanInteract ) { continue; }
			if ( !list_colliding_radius.Contains(collisions[i].gameObject) ) {
				list_colliding_radius.Add(collisions[i].gameObject);
			}
			TGScriptUtils.ChangeOver(collisions[i].gameObject, true);
		}

		// Walks backwards so RemoveAt skips no entry. is_inside stays true only when the object is
		// absent from this query; it is then unhighlighted and dropped.
		for ( int i = (list_colliding_radius.Count-1); i >= 0; i-- ) {
			bool is_inside = true;
			for ( int j = 0; j < collisions.Length; j++ ) {
				if ( list_colliding_radius[i] == collisions[j].gameObject ) {
					is_inside = false;
				}
			}
			if ( is_inside ) {
				TGScriptUtils.ChangeOver(list_colliding_radius[i].gameObject, false);
				list_colliding_radius.RemoveAt(i);
			}
		}

	}

	/// <summary>
	/// Listener on the state machine's change event: the overlap pass uses the boat radius on board
	/// and the player radius in any other state.
	/// </summary>
	public void ChangeState () {
		if ( Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.ONBOAT ) {

			radius_collider = radius_boat;

		}
		else {

			radius_collider = radius_player;
		}
	}

	void RemoveFromOver ( GameObject _go ) {
		TGScriptUtils.ChangeOver(_go, false);
		if ( list_colliding_radius.Contains(_go) ) {
			list_colliding_radius.Remove(_go);
		}
	}

	void UpdateCloser () {

		// A ground change in either direction clears everything once; while airborne nothing is
		// chosen.
		if ( !character_linked.CharacterController.IsOnGround() ) {
			if ( is_on_ground ) {
				ForceRefresh(false);
				is_on_ground = false;
			}
			return;
		}

		if ( !is_on_ground ) {
			ForceRefresh(false);
			is_on_ground = true;
		}

		if ( !world_can_interact || !is_on_ground ) { return; }

		list_objects_close_range.Clear();

		for ( int i = reacheable_objects.Count-1; i >= 0; i-- ) {
			if ( reacheable_objects[i] == null ) {
				reacheable_objects.RemoveAt(i);
			}
		}

		// With several objects, those within close_range are ranked by facing score; if none is
		// that close, the nearest overall is chosen. UI is swapped only when the choice changes.
		if ( reacheable_objects.Count > 1 ) {

			int closer_id = 0;

			// Gets the closer acting between all objects on range and also checks the close objects to the character on a fixed distance.
			for ( int i = 0; i < reacheable_objects.Count; i++ ) {

				if ( reacheable_objects[i] == null ) { continue; }

				float dist_from_character = Vector3.Distance(reacheable_objects[i].transform.position, Singleton.Instance.CharacterController.transform.position);

				// closer_id starts at 0 and changes only for a strictly nearer object, so ties
				// keep the earlier index.
				if ( dist_from_character < Vector3.Distance(reacheable_objects[closer_id].transform.position, Singleton.Instance.CharacterController.transform.position) ) {
					closer_id = i;
				}

				// To be in range of the IsCloseBy magic.
				if ( dist_from_character <= close_range ) {
					list_objects_close_range.Add(reacheable_objects[i]);
				}
			}

			// If there are objects close by we have to check wich is closer by looking to the player's face direction at the same time.
			if ( list_objects_close_range.Count >= 1 ) {
				aux_close_by_close_range = null;
				aux_close_by_close_range = GetMostInFrontFromCloseRange(ref list_objects_close_range);
				if ( aux_close_by_close_range != closer_object ) {
					if ( closer_object != null ) {
						closer_object.GetComponent<IInteractive>().HideUI();
					}
					closer_object = aux_close_by_close_range;
					closer_object.GetComponent<IInteractive>().ShowUI();
				}
			}

			// If there are no close objects it means there is an object reacheable but farther away from the player.
			else {
				if ( closer_object != reacheable_objects[closer_id] ) {
					if ( closer_object != null ) {
						closer_object.GetComponent<IInteractive>().HideUI();
					}
					closer_object = reacheable_objects[closer_id];
					closer_object.GetComponent<IInteractive>().ShowUI();
				}
			}
		}

		// If there is only one it's easy!
		else if ( reacheable_objects.Count == 1 ) {

			if ( closer_object != reacheable_objects[0] ) {
				closer_object = reacheable_objects[0];
				closer_object.GetComponent<IInteractive>().ShowUI();
			}
		}

		// If there are no objects reacheable... then there is no closer object!
		else {
			closer_object = null;
		}

	}

	/// <summary>
	/// Scores each candidate as (1 - distance / player radius) * distance_importance + (1 - angle /
	/// 180) * angle_importance. With radius 3 and both weights 1, an object 1.5 away straight ahead
	/// scores 1.5 and one 0.5 away at 90 degrees scores 1.33, so the first wins. Callers pass a
	/// non-empty list.
	/// </summary>
	GameObject GetMostInFrontFromCloseRange ( ref List<GameObject> _list_close_range ) {

		float result;
		float max_result = -5000f;
		int max_result_id = -1;

		Vector3 dir_from_player = Singleton.Instance.CharacterController.transform.forward;

		for ( int i = 0; i < _list_close_range.Count; i++ ) {

			Vector3 to_object = _list_close_range[i].transform.position - Singleton.Instance.CharacterController.transform.position;

			float diff_angle = Vector3.Angle(dir_from_player, to_object);

			normalize_distance = 1f - (to_object.magnitude / radius_player.radius);
			normalize_angle = 1f - (diff_angle / 180f);

			result = (normalize_distance * distance_importance) + (normalize_angle * angle_importance);

			if ( result > max_result ) {
				max_result = result;
				max_result_id = i;
			}
		}
		return _list_close_range[max_result_id];
	}

	/// <summary>
	/// Entries are ignored while interaction is stopped or when tagged for another player state;
	/// duplicates are not added.
	/// </summary>
	public void ObjectEnters (GameObject _interactive, SPlayerStateMachine.PLAYERSTATE _state) {
		if ( !world_can_interact ) { return; }

		if ( Singleton.Instance.PlayerStateMachine.PlayerState == _state ) {
			IncludeObjectOnList(_interactive);
		}

		UpdateCloser();
	}

	/// <summary>
	/// Hides the current UI first, removes the object from both lists, picks again, and shows UI
	/// for the new choice if interaction is allowed.
	/// </summary>
	public void ObjectExit (GameObject _interactive, SPlayerStateMachine.PLAYERSTATE _state ) {

		if ( Singleton.Instance.PlayerStateMachine.PlayerState != _state ) { return; }

		if ( closer_object != null ) {
			closer_object.GetComponent<IInteractive>().HideUI();
		}

		if (reacheable_objects.Contains(_interactive)) {
			reacheable_objects.Remove(_interactive);
		}

		RemoveFromOver(_interactive);

		UpdateCloser();

		if ( closer_object != null && world_can_interact ) {

			closer_object.GetComponent<IInteractive>().ShowUI();

		}

	}

	void IncludeObjectOnList ( GameObject _go ) {
		if (!reacheable_objects.Contains(_go)) {
			reacheable_objects.Add(_go);
		}
	}

	public void PressInteract () {
	}

	public bool HasSomethingToInteract () {
		if ( closer_object != null) {
			return true;
		} 
		else {
			return false;
		}
	}

	/// <summary>
	/// Sets the final Interaction
	/// </summary>
    public void Interact()
    {
        if (!world_can_interact) { return; }

        // Acts only when the chosen object reports its needed item equipped. On foot the object
        // gets the character manager; in any other state it gets the boat call.
        if (closer_object != null && closer_object.GetComponent<IInteractive>().IsObjectNeededEquipped())
        {
            if (Singleton.Instance.PlayerStateMachine.PlayerState == SPlayerStateMachine.PLAYERSTATE.NORMAL){
                closer_object.GetComponent<IInteractive>().InteractWithPlayer(character_linked);
            }
            else {
                closer_object.GetComponent<IInteractive>().InteractWithBoat();
            }
        }
    }
}
