/*
 * Boat state for free sailing. Entering it restores player control, stops the idle animation and
 * saves the camera's current field of view. While sailing, the B button toggles the sail between
 * folded and unfolded and advances the boat tutorial hint when that UI exists.
 */
using UnityEngine;

/// <summary>
/// The main gameplay state where the boat is under the player's control.
/// </summary>
public class SSailing : SBoatState
{
    private SBoatManager sboat_manager;
    private SBoatNavigation boat_navigation;
    public SSailing()
    {
        sboat_manager = Singleton.Instance.BoatManager;
        boat_navigation = Singleton.Instance.BoatManager.GetBoatNavigation();
    }

    public override BOATSTATE MyState
    {
        get { return SBoatState.BOATSTATE.SAILING; }
    }

    public override void OnChangeState()
    {
        base.OnChangeState();
		sboat_manager.Boat_State = MyState;
		boat_navigation.BoatControl(true);
		if (sboat_manager.GetComponent<SBoatAnimatorManager>() != null)
        {
            sboat_manager.GetComponent<SBoatAnimatorManager>().PlayBoatIdle(false);
        }

        // Taken on every entry, so OrigFov reflects whatever the camera shows at the moment
        // sailing resumes.
        sboat_manager.OrigFov = Singleton.Instance.CameraManager.GetCurrentCamera().fieldOfView;
    }

    public override void OnBoatBButton()
    {

        FoldSailInput();
		// The tutorial UI may be absent, so the hint only advances when it exists.
		if(Singleton.Instance.BoatTutorialUI != null) {
			Singleton.Instance.BoatTutorialUI.ChangeHint();
		}
    }

    /// <summary>
    /// Overridden with an empty body, so pressing select does nothing while sailing.
    /// </summary>
    public override void OnInputSelectDown()
    {
    }

    /// <summary>
    /// Performs action required to handle the sail state.
    /// </summary>
    public void FoldSailInput()
    {
        boat_navigation.DoFoldToggle();
    }
}
