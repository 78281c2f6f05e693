/*
 * Forwards a steering value to this object's Animator float parameter, using the hash from the
 * sibling hash-id component, and does nothing without an Animator.
 */
using UnityEngine;

public class SCharOnBoatAnimatorManager : MonoBehaviour {
	
	private SCharOnBoatHashIds hash_ids = null;

	private Animator my_animator = null;

	void Start () {
		my_animator = GetComponent<Animator>();
		hash_ids = GetComponent<SCharOnBoatHashIds>();
	}

	public void SetCharBoatSteering(float _f){
		if (my_animator != null) {
			my_animator.SetFloat(hash_ids.char_boat_steering, _f);
		}
	}
}
