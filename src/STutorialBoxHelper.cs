/*
 * Marks a target spot for a box. Once a box enters its trigger, Update compares the two bounds
 * centres every frame. On each change it raises OnBoxIsInsideBounds with (inside, is ghost), tints
 * green or white and sets the animator's ok flag. A PullManager push while the box is inside
 * detaches the box, which leaves the helper in its finished state.
 */
using UnityEngine;

public class STutorialBoxHelper : MonoBehaviour {

	#region NotifierVariables

	public SBoxHelperEvent OnBoxIsInsideBounds = new SBoxHelperEvent();

	#endregion


	#region DataVariables

	[SerializeField]
	private float distance_to_center_of_helper_box = 0.15f;
	private float current_dist;

	#endregion


	#region ControlVariables

	private GameObject box;
	private Collider my_collider;
	private bool finished = false;
	private Animator anim;
	private bool is_ghost;

	#endregion


	#region MonoBehaviourMethods

	private void Start(){
		my_collider = GetComponent<Collider>();
		GetComponentInChildren<Renderer> ().material.SetColor ("_TintColor", Color.white);
		Singleton.Instance.PullManager.OnPush.AddListener (BlockHelper);
		anim = GetComponentInChildren<Animator> ();
	}


	private void Update(){
		if (box != null) {
			current_dist = Vector3.Distance(my_collider.bounds.center, box.GetComponent<Collider>().bounds.center);
			if (!finished) {
				// With the 0.15 default, a distance of 0.10 sends (true, is_ghost) once. The state
				// flips back only above 0.15, and exactly 0.15 changes nothing either way.
				if (current_dist < distance_to_center_of_helper_box){
					OnBoxIsInsideBounds.Invoke (true, is_ghost);
					finished = true;
					GetComponentInChildren<Renderer> ().material.SetColor ("_TintColor", Color.green);
					anim.SetBool ("ok", true);
				}
			}
			else {
				if (current_dist > distance_to_center_of_helper_box){
					OnBoxIsInsideBounds.Invoke (false, is_ghost);
					finished = false;
					GetComponentInChildren<Renderer> ().material.SetColor ("_TintColor", Color.white);
					anim.SetBool ("ok", false);
				}
			}
		}
	}


	private void OnTriggerEnter(Collider _o){
		// The tag is checked first, so a ghost-tagged object counts as ghost even if it has
		// SBaseBox. With no exit handler, the last box entered stays tracked.
		if (_o.gameObject.CompareTag ("GhostBox")) {
			box = _o.gameObject;
			is_ghost = true;
		}
		else if (_o.gameObject.GetComponent<SBaseBox> () != null) {
			box = _o.gameObject;
			is_ghost = false;
		}
	}
	
	#endregion


	#region ObserverPattern

	/// <summary>
	/// If box is inside bounds, blocks this helper
	/// </summary>
	private void BlockHelper(){
		if (finished && this.gameObject.activeInHierarchy) {
			Singleton.Instance.PullManager.OnPush.RemoveListener(BlockHelper);
			box = null;	
		}
	}
	
	#endregion


	#region PublicMethods

	/// <summary>
	/// Destroys the helper.
	/// </summary>
	public void DestroyHelper(){
		anim.SetTrigger ("complete");
		Destroy(this.gameObject, 1.0f);
	}
	
	#endregion
}


public class SBoxHelperEvent : UnityEngine.Events.UnityEvent<bool, bool/* is ghost*/>{}
