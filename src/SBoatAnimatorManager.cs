/*
 * Switches the boat between a scripted idle animation and physics-driven floating. Turning idle on
 * hands the transform to the Animator by disabling the floating component and making the rigidbody
 * kinematic, and turning it off gives control back to physics.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SBoatAnimatorManager : MonoBehaviour
{
    [SerializeField]
    private Animator boat_anim_manager;

    // Use this for initialization
    void Start()
    {
        if (boat_anim_manager == null)
        {
            return;
        }
        
    }

    /// <summary>
    /// Does nothing without an assigned Animator. Passing false re-enables floating and physics but
    /// leaves the Animator's enabled flag and speed unchanged.
    /// </summary>
    public void PlayBoatIdle(bool _b)
    {
        if (boat_anim_manager == null)
        {
            return;
        }
        if (_b)
        {
            GetComponent<SFloatingObject>().enabled = false;
            GetComponent<Rigidbody>().isKinematic = true;
            boat_anim_manager.enabled = true;
            boat_anim_manager.speed = 1;
        }
        else
        {
            GetComponent<SFloatingObject>().enabled = true;
            GetComponent<Rigidbody>().isKinematic = false;

        }
    }
}
