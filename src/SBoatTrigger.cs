using UnityEngine;

/// <summary>
/// Holds a boat manager reference but reacts to nothing yet.
/// </summary>
public class SBoatTrigger : MonoBehaviour {
    SBoatManager sboat_manager;

    // Use this for initialization
    void Start () 
    {
	}

    void OnTriggerEnter(Collider _object)
    {
    }
    
}
