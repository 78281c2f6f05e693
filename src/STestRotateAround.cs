/*
 * Creates a helper object at the starting pose, then each frame eases this object's position and
 * rotation toward it.
 */
using UnityEngine;

public class STestRotateAround : MonoBehaviour
{
    GameObject object_aux_rotations;
    [SerializeField] float speed = 30;
    Vector3 prev_pos;
    Quaternion prev_quat;

	// Use this for initialization
	void Start ()
    {
        object_aux_rotations = new GameObject();
        object_aux_rotations.transform.position = transform.position;
        object_aux_rotations.transform.rotation = transform.rotation;

    }

    // Update is called once per frame
    void Update ()
    {
        prev_pos = transform.position;
        prev_quat = transform.rotation;

        // Lerp clamps its factor to 1, so with speed 30 any frame longer than 1/30 s snaps
        // straight to the target.
        transform.position = Vector3.Lerp(transform.position, object_aux_rotations.transform.position, speed * Time.deltaTime);
        transform.rotation = Quaternion.Lerp(transform.rotation, object_aux_rotations.transform.rotation, speed * Time.deltaTime);
    }
}
