/*
 * Caches the Animator hashes for RotateRudder and Walking in Awake, so callers can pass ints
 * instead of strings.
 */
using UnityEngine;

public class SGhostAnimatorHashIds : MonoBehaviour
{
    public int rotate_bool { get; set; }
    public int walking_bool { get; set; }

    private void Awake()
    {
        rotate_bool = Animator.StringToHash("RotateRudder");
        walking_bool = Animator.StringToHash("Walking");
    }
}
