using UnityEngine;

/// <summary>
/// Reacts only to colliders tagged Player; both handlers currently do nothing with them.
/// </summary>
public class SIslandTrigger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnTriggerEnter(Collider _other) {
        if (_other.transform.CompareTag("Player")) {
            
        }
    }

    public void OnTriggerExit(Collider _other) {
        if (_other.transform.CompareTag("Player")) {
            
        }
    }
}
