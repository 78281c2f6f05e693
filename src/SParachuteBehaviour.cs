/*
 * Tilts this object about its local z axis from the player's rigidbody speed, easing toward the
 * target angle each frame. Enabling it resets the tilt to 10 degrees.
 */
using UnityEngine;

public class SParachuteBehaviour : MonoBehaviour 
{
    SCharacterController character_controller;
    float desired_angle;
    Vector3 local_parachute_angle;

    public float velocity_f;

	// Use this for initialization
	void Start () 
    {
        character_controller = Singleton.Instance.CharacterController;
        local_parachute_angle = transform.localEulerAngles;

    }
	
	// Update is called once per frame
	void Update () {

        velocity_f = character_controller.MyRigibody.velocity.magnitude;
        desired_angle = TGScriptUtils.LinearFormula(0f, 0f, 7f, 90f, velocity_f);

        // Lerp with factor deltaTime closes only a share of the gap each frame, so the tilt trails
        // changes in speed instead of jumping.
        local_parachute_angle.z = Mathf.Lerp(local_parachute_angle.z, desired_angle, Time.deltaTime);
        
        transform.localEulerAngles = local_parachute_angle;
	}


    private void OnEnable()
    {
        local_parachute_angle = Vector3.zero;
        local_parachute_angle.z = 10f;
        transform.localEulerAngles = local_parachute_angle;
    }
}
