/*
 * Turns on gravity for this Rigidbody once all islands have loaded.
 */
using UnityEngine;

public class SActivatePhysicsAfterLoad : MonoBehaviour {

	void Start () {
	
		Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(AllIslandsCreated, 10);
	}

	void Update () {
	}

	void AllIslandsCreated(){
		GetComponent<Rigidbody>().useGravity = true;
	}
	
}
