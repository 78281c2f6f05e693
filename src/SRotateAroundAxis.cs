/*
 * While rotate is true, each frame turns the local rotation by speed degrees about the parent's X,
 * Y or Z axis, reversed when invert is set. The step is not scaled by frame time. A linked
 * banner's wind events switch desired_speed between affected_speed and initial_speed, and with
 * lerps on, speed eases toward it.
 */
using UnityEngine;

public class SRotateAroundAxis : MonoBehaviour {

	[SerializeField] SRotateToWindDirection my_banner;
	[SerializeField] bool lerps;
	[SerializeField] float initial_speed = 1.0f;
	[SerializeField] float affected_speed = 3.0f;
	[SerializeField] float speed = 1.0f;
	private float desired_speed = 1.0f;
	private Vector3 vector_axis = Vector3.zero;
	[SerializeField] bool rotate;
	[SerializeField] public bool invert;
	public ROTAXIS rotation_axis;

	[SerializeField]
	public enum ROTAXIS {X = 0, Y = 1, Z= 2};


	// Use this for initialization
	void Start () {
		if (my_banner != null) {
			my_banner.OnWindReceivedEvent.AddListener (IncreaseSpeed);
			my_banner.OnWindLostEvent.AddListener (CalmSpeed);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if (rotate) {
			RotateAroundAxis ();
		}
	}

	public float Speed{
		get{
			return speed;	
		}
		set{
			speed = value;	
		}
	}

	public bool Rotate {
		get {
			return rotate;	
		}
		set {
			rotate = value;	
		}
	}

	private void RotateAroundAxis() {
		switch (rotation_axis) {
			case ROTAXIS.X:
				{
					vector_axis = Vector3.right;
					break;
				}
			case ROTAXIS.Y:
				{
					vector_axis = Vector3.up;
					break;
				}
			case ROTAXIS.Z:
				{
					vector_axis = Vector3.forward;
					break;
				}
		}

		if (invert) {
			vector_axis *= -1;		
		}

		if (lerps) {
			// Using Time.deltaTime as t closes that fraction of the gap each frame: at 60 fps,
			// going from 1 toward 3 gives about 1.033 after one frame.
			speed = Mathf.Lerp (speed, desired_speed, Time.deltaTime);
		}
		transform.localRotation = Quaternion.AngleAxis (speed, vector_axis) * transform.localRotation;
	}

	public void IncreaseSpeed() {
		desired_speed = affected_speed;	
	}

	public void CalmSpeed() {
		desired_speed = initial_speed;
	}
}
