/*
 * Boat state with its own sub-state of docked, sailing or stopping. The sub-state starts as DOCKED
 * when constructed and is reset to DOCKED on every entry. Every sub-state change halts the boat
 * before turning the boat particles on or off, so a switch never carries over speed.
 */
using UnityEngine;

public class STrailerBoatState : SBoatState
{
    public enum TRAILERBOATSTATE
    {
        DOCKED,
        SAILING,
        STOPPING
    }

    private SBoatManager sboat_manager;
    private SBoatNavigation boat_navigation;
    public TRAILERBOATSTATE current_trailer_boat_state;

    public STrailerBoatState()
    {
        sboat_manager = Singleton.Instance.BoatManager;
        boat_navigation = Singleton.Instance.BoatManager.GetBoatNavigation();
        current_trailer_boat_state = TRAILERBOATSTATE.DOCKED;
    }

    public override BOATSTATE MyState
    {
        get { return SBoatState.BOATSTATE.TRAILER; }
    }

    public override void OnChangeState()
    {
        base.OnChangeState();

        sboat_manager.Boat_State = MyState;
        // Called before the idle check, so the boat is already at rest and its particles stopped
        // when the animation setting changes.
        ChangeBoatState(TRAILERBOATSTATE.DOCKED);

        if (sboat_manager.GetComponent<SBoatAnimatorManager>() != null)
        {
            sboat_manager.GetComponent<SBoatAnimatorManager>().PlayBoatIdle(false);
        }
    }

    public void ChangeBoatState(TRAILERBOATSTATE _s)
    {
        // Clears the rigidbody velocity, the navigation's own velocity and its current speed
        // together, so neither physics nor the navigation script keeps moving the boat.
        boat_navigation.GetComponent<Rigidbody>().velocity = Vector3.zero;
        boat_navigation.velocity = Vector3.zero;
        boat_navigation.CurrentBoatSpeed = 0;
        switch (_s)
        {
            case TRAILERBOATSTATE.DOCKED:
                sboat_manager.StopBoatParticles();

                break;
            case TRAILERBOATSTATE.SAILING:

                // Only SAILING plays particles. DOCKED and STOPPING both stop them, yet the boat
                // is halted in all three cases.
                sboat_manager.PlayBoatParticles();
                break;

            case TRAILERBOATSTATE.STOPPING:
                sboat_manager.StopBoatParticles();
                break;
        }

        // Recorded only after the side effects, so readers of current_trailer_boat_state see the
        // new value once the boat is already stopped.
        current_trailer_boat_state = _s;
    }
}
