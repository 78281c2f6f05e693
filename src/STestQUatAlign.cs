using UnityEngine;

public class STestQUatAlign : MonoBehaviour
{
    Quaternion desired_rotation;
    [SerializeField] float speed_rot = 1;
	// Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
        desired_rotation = TGScriptUtils.GetAlignedRotationWithVector(transform.rotation, Vector3.forward, true);
        // RotateTowards caps each step at speed_rot degrees per second, so it never overshoots.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, desired_rotation, speed_rot * Time.deltaTime);
           
	}
}
