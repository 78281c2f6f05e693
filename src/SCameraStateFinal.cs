/*
 * Final camera state: it sets the controller's orbit block on entry and clears it on exit,
 * updating position and rotation in each physics step.
 */
using UnityEngine;

public class SCameraStateFinal : SCameraState {

	public SCameraStateFinal() : base() {

	}

	public override CAMERA_STATE MyState {
		get {
			return CAMERA_STATE.FINAL;
		}
	}

	public override void OnEnterState() {
	base.OnEnterState();
        CameraController.BlockOrbit = true;
    }

	public override void StateFixedUpdate() {
		CameraController.UpdateCameraPosition();
        CameraController.UpdateCameraRotation();
    }

	public override void OnExitState() {
	base.OnExitState();
        CameraController.BlockOrbit = false;
    }
}
