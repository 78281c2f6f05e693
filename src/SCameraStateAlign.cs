/*
 * Alignment camera state: its per-frame update is empty, and it moves and rotates the camera
 * through the controller in each physics step.
 */
using UnityEngine;

public class SCameraStateAlign : SCameraState {

	public SCameraStateAlign() : base() {
	
	}

	public override CAMERA_STATE MyState {
		get {
			return CAMERA_STATE.ALIGN;
		}
	}

	public override void OnEnterState() {
		base.OnEnterState();
	}

	public override void StateUpdate() {

	}

	public override void StateFixedUpdate() {
		CameraController.UpdateCameraPosition();
        CameraController.UpdateCameraRotation();
    }

	public override void OnExitState() {
		base.OnExitState();
	}
}
