/*
 * Intro camera state: it sets the camera animator's intro flag on entry, plays the intro island
 * ray when one is set, and clears the flag on exit.
 */
using UnityEngine;

public class SCameraStateIntro : SCameraState {

	public SCameraStateIntro() : base() {

	}

	public override CAMERA_STATE MyState {
		get {
			return CAMERA_STATE.INTRO;
		}
	}

	public override void OnEnterState() {
        base.OnEnterState();
        CameraController.GetComponent<Animator>().SetBool("intro", true);
        if(Singleton.Instance.IntroManager.IntroIslandRay != null)
            Singleton.Instance.IntroManager.IntroIslandRay.GetComponent<SIntroIslandRay>().PlayRay();
	}

	public override void StateFixedUpdate() {
        // Re-derives the target's camera offset from wherever the animator put the camera, then
        // only rotates it.
        CameraController.ActualTarget.AdaptCamOffsetGivenPoint(CameraController.transform.position);
        CameraController.UpdateCameraRotation();
    }
    /// <summary>
    /// Called in LateUpdate
    /// </summary>
    public override void StateLateUpdate() {
    }

    public override void OnExitState() {
	base.OnExitState();
        CameraController.GetComponent<Animator>().SetBool("intro", false);
    }
}
