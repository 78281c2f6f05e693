/*
 * Exposes one GameObject field in the Inspector; Update runs no logic.
 */
using UnityEngine;

public class SRespawner : MonoBehaviour {

	[SerializeField] GameObject respawned_object;
	
	void Update () {
	
	}

}
