using UnityEngine;

public class STakeScreenshot : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Writes Screenshot.png, overwriting the previous capture each time.
	/// </summary>
	public void TakeScreenshot(){
		Application.CaptureScreenshot ("Screenshot.png");
	}
}
