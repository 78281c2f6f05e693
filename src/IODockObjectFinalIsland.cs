/*
 * Boards the player onto an autosail toward the final island. The autosail lasts time_sailing
 * seconds and is flagged as the final-island sail. This override replaces the base boarding
 * entirely; it also refreshes the character material for the boat, aligns the camera and posts its
 * own sound.
 */
using UnityEngine;

public class IODockObjectFinalIsland : IODockObject {

    #region private vars
    [SerializeField]
	float time_sailing = 100;
	#endregion
	#region public methods
	public override void ChangeToBoatState()
	{
        Singleton.Instance.UIFadeManager.FadeIn(0.25f, 0.25f, null, BASIC_COLORS.BLACK);
        Singleton.Instance.BoatManager.AutoSailState.ModifyTimeAutosail (time_sailing);
		Singleton.Instance.BoatManager.AutoSailState.IsFinalIslandSail = true;

        Singleton.Instance.PlayerStateMachine.ChangeState(SPlayerStateMachine.PLAYERSTATE.ONBOAT, true);

		Singleton.Instance.BoatManager.CheckCharacterMatForBoat();
		Singleton.Instance.CameraController.AlignCameraBehindInstantly();

		AkSoundEngine.PostEvent("EFinalIslandBoat", this.gameObject);
	}
	#endregion
}
