/*
 * Trigger zone that caps the player boat's forward speed, turn speed and slow-down friction while
 * it is inside. On entry it saves the boat's current SBoatNavigation values in its own fields and
 * writes the zone's values. On exit it writes the saved values back, so an entry must come before
 * the matching exit.
 */
using UnityEngine;

public class SBoatIslandInfluence : MonoBehaviour
{
    private GameObject boat;
    
    [Tooltip("The max speed of the boat in this area.")]
    [SerializeField]
    private float max_fixed_speed = 3;
    /// <summary>
    /// Filled on entry and read on exit; one set of saved values per zone.
    /// </summary>
    private float previous_max_speed;

    [Tooltip("The max turning speed of the boat in this area.")]
    [SerializeField]
    private float max_fixed_turn_speed = 20;
    private float previous_turn_speed;

    [Tooltip("The higher the friction the faster the boat will decelerate.")]
    [SerializeField]
    private float fixed_water_friction = 0.1f;
    private float previous_water_friction;


    public void OnTriggerEnter(Collider _o)
    {
        // Only colliders tagged "BoatPlayer" are affected; anything else passes through unchanged.
        if (_o.tag == "BoatPlayer")
        {
            boat = _o.gameObject;

            previous_max_speed = boat.GetComponent<SBoatNavigation>().ForwardMaxSpeed;
            boat.GetComponent<SBoatNavigation>().ForwardMaxSpeed = max_fixed_speed;

            previous_turn_speed = boat.GetComponent<SBoatNavigation>().TurnSpeed;
            boat.GetComponent<SBoatNavigation>().TurnSpeed = max_fixed_turn_speed;

            previous_water_friction = boat.GetComponent<SBoatNavigation>().SlowDownFriction;
            boat.GetComponent<SBoatNavigation>().SlowDownFriction = fixed_water_friction;
        }
    }

    public void OnTriggerExit(Collider _o)
    {
        if (_o.tag == "BoatPlayer")
        {
            boat = _o.gameObject;

            boat.GetComponent<SBoatNavigation>().ForwardMaxSpeed = previous_max_speed;
            boat.GetComponent<SBoatNavigation>().TurnSpeed = previous_turn_speed;
            boat.GetComponent<SBoatNavigation>().SlowDownFriction = previous_water_friction;
            Debug.Log("Salgo de area de influencia");
        }
    }
}
