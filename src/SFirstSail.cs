/*
 * Boat state for the first voyage. On entry it sets the intro music state, gives the player
 * control and ends any idle animation. It also records the camera's field of view, unfolds the
 * sail and holds the right-trigger input at 1.0. Then it starts the manager's first-sail logic and
 * sets the camera's vertical angle to 65 degrees.
 */
using UnityEngine;

public class SFirstSail : SBoatState
{
    private SBoatManager sboat_manager;

    private SBoatNavigation boat_navigation;

    private float time_autosail = 10;

    public SFirstSail()
    {
        sboat_manager = Singleton.Instance.BoatManager;
        boat_navigation = Singleton.Instance.BoatManager.GetBoatNavigation();
    }

    public override BOATSTATE MyState
    {
        get { return SBoatState.BOATSTATE.FIRSTSAIL; }
    }

    public override void OnChangeState()
    {
        base.OnChangeState();
        Singleton.Instance.AudioManager.SetState("ARCH_WIND", "MusicIsland_INTRO_BOAT");
        Debug.Log("EDock_Intro");
        sboat_manager.Boat_State = MyState;
        boat_navigation.BoatControl(true);
        // The animator manager is optional, so the check avoids calling into a missing component.
        if (sboat_manager.GetComponent<SBoatAnimatorManager>() != null)
        {
            sboat_manager.GetComponent<SBoatAnimatorManager>().PlayBoatIdle(false);
        }

        // Saved as OrigFov on the boat manager, which stores the field of view in use when the
        // state starts.
        sboat_manager.OrigFov = Singleton.Instance.CameraManager.GetCurrentCamera().fieldOfView;
        sboat_manager.SetActivePimpollo(false);
        boat_navigation.DoUnfoldSail();
        boat_navigation.CustomInputRightTrigger = 1.0f;

        sboat_manager.StartFirstSailLogic();
        Singleton.Instance.CameraController.SetVerticalDegrees(65);

    }
}
