/*
 * Holds a launcher reference and two private methods that only log energy received or lost; Start
 * and Update do nothing.
 */
using UnityEngine;

public class TestEventEnergy : MonoBehaviour {

    public IOBasicMechanicLauncher basic_object;

	void Start () {
	
	}
	
	void Update () {
	
	}

    private void DebugEnergyReceived() {
        Debug.Log("Energy received");
    }

    private void DebugEnergyLost() {
        Debug.Log("Energy lost");
    }
}
