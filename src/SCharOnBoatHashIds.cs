/*
 * Caches the Animator parameter hash for boat steering during Awake.
 */
using UnityEngine;

public class SCharOnBoatHashIds : MonoBehaviour {

	#region GETTERS

	public int char_boat_steering{get;set;}

	#endregion GETTERS

	void Awake(){
		char_boat_steering = Animator.StringToHash ("CharBoatSteering");
	}
}
