/*
 * Turns the object each frame to face a hand object on the horizontal plane, and eases back to its
 * starting rotation when following is off or the hand is inactive.
 */
using UnityEngine;

public class SBoatHandlerBehaviour : MonoBehaviour
{
    //Basic intended for boat idle animation for hands.
    public GameObject hand_dummy;

    [SerializeField]
    private bool follow_hand = true;

    private Vector3 point;
    private Quaternion original_rotation;
    private float rotation_speed = 1;

    private GameObject test;
    // Use this for initialization
    void Start()
    {
        // Captured once, so later changes to the starting pose are not restored.
        original_rotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        if (hand_dummy != null)
        {
            if (follow_hand && hand_dummy.activeInHierarchy)
            {
                point = hand_dummy.transform.position;
                // Flattening the target to this object's height keeps LookAt to a turn about the
                // vertical axis.
                point.y = transform.position.y;
                transform.LookAt(point);
            }
            else
            {
                // Moves rotation_speed * deltaTime of the remaining gap each frame, e.g. about a
                // sixtieth at 60 fps, so the return slows as it nears the start pose.
                transform.rotation = Quaternion.Lerp(transform.rotation, original_rotation, rotation_speed * Time.deltaTime);
            }
        }
    }

    public void FollowHand(bool _b)
    {
        follow_hand = _b;
    }

}
