using UnityEngine;

/// <summary>
/// Has no runtime effect when attached.
/// </summary>
public class DoSomething : MonoBehaviour {

    Vector3 aux = Vector3.zero;
	
	// Update is called once per frame
	void Update () {
    }
}
