/*
 * Asks the final yes/no question at the dock and, on yes, plays the ending in which the player
 * leaves by boat. The acceptance unlocks any attached achievement, marks the mirror final, changes
 * audio, sends an analytics event and blocks input. A coroutine then hides the question, fades,
 * sets the boat to its final autosail and puts the player aboard with camera and movement locked.
 * After time_before_credits the in-game credits start.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Shows a decision - Leave
/// </summary>
public class IODockObjectFinalDecision : IODockQuestions {

	#region exposed vars
	[SerializeField]
	Vector3 offset_cam_final_anim;

	[SerializeField]
	Transform initial_pos_camera;

	[SerializeField]
	float time_before_zoom_out;

	[SerializeField]
	float time_before_credits;

	[SerializeField]
	float speed_zoom_out;

	[SerializeField]
	float time_smooth = 1;

	[SerializeField]
	float max_speed = 1;

	[SerializeField]
	float time_befor_start_following = 3;

	[SerializeField]
	float max_angles = 1;
	#endregion
	#region private vars
	IEnumerator anim_camera_coroutine;
	#endregion
	#region properties
	protected override SUIBasicQuestion UILinked {
		get {
			return Singleton.Instance.UIFinalDecisionBoat;
		}
	}
	#endregion
	#region public methods
	protected override void DoAfirmativeDecision () {
		base.DoAfirmativeDecision ();
		// The achievement unlock only runs when such a component sits on the same object.
		if (GetComponent<SUnlockAchievementBase>() != null)
			GetComponent<SUnlockAchievementBase>().UnlockAchievement();


        Singleton.Instance.MirrorManager.MirrorReachedFinal();

		AkSoundEngine.PostEvent("EFinalBoat", this.gameObject);
        Singleton.Instance.AudioManager.SetActualArchipelagoState("MusicIsland_INQUISITION_FINAL_BOAT");
        Singleton.Instance.AnalyticsManager.SendCustomEvent("FinalCompleted", new System.Collections.Generic.Dictionary<string, object>() { { "Final", "Boat" } });

        StartCoroutine (DoFinalDecisionLeaveOnBoat ());
        // Input is blocked at once, while the coroutine's timed steps still run. The fade-out
        // begins 2 s after acceptance and the boat setup about 3.5 s after.
        Singleton.Instance.InputManager.BlockInput = true;
    }

	IEnumerator DoFinalDecisionLeaveOnBoat(){
		Singleton.Instance.UIFinalDecisionBoat.Hide ();

		yield return new WaitForSeconds(2);

		Singleton.Instance.UIFadeManager.FadeOut (0, 1);

		yield return new WaitForSeconds(1.5f);

		Singleton.Instance.UIFadeManager.BasicFadeIn();

		// The final autosail lasts the boat manager's end time rather than a per-dock value.
		Singleton.Instance.BoatManager.AutoSailState.ModifyTimeAutosail (Singleton.Instance.BoatManager.TotalTimeBoatEnd);
		Singleton.Instance.BoatManager.AutoSailState.SetFinalSail (true);

        Singleton.Instance.MirrorManager.ActualMirrorPuzzle.StopCameraDockLogic();
        Singleton.Instance.PlayerStateMachine.ChangeState(SPlayerStateMachine.PLAYERSTATE.ONBOAT, true);
        Singleton.Instance.MirrorManager.MirrorCharacter.gameObject.SetActive(false);


        // Makes this object the input receiver, so input goes here and not to the character while
        // the ending plays.
        Singleton.Instance.InputManager.EnqueReceiver (this.gameObject);
		Singleton.Instance.CharacterManager.IsInputBlocked = true;

		Singleton.Instance.CharacterManager.IsMovementBlocked = true;

		Singleton.Instance.CameraController.ChangeState (CAMERA_STATE.BLOCKED);
		Singleton.Instance.CameraController.BlockOrbit = true;

		DoAnimCameraBoat ();

	}

	public void DoAnimCameraBoat(){
		// Stops any earlier run so repeated calls never leave two credit timers going.
		if (anim_camera_coroutine != null) {
			StopCoroutine (anim_camera_coroutine);
			anim_camera_coroutine = null;
		}

		anim_camera_coroutine = DoAnimCameraBoatRoutine ();
		StartCoroutine (anim_camera_coroutine);

	}

	IEnumerator DoAnimCameraBoatRoutine(){
		Singleton.Instance.IntroManager.EndCinematic ();

		yield return new WaitForSeconds (time_before_credits);
		StartCredits ();
	}

	void StartCredits(){
		Singleton.Instance.CreditsManager.StartInGameCredits (true);
	}
	#endregion
}
