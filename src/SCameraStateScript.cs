/*
 * Scripted camera state: each physics step it applies the raw rotation and position held by the
 * camera's SCameraInsertInstructions component, then runs the controller's dirty position and
 * rotation updates.
 */
using UnityEngine;

public class SCameraStateScript : SCameraState {

	public SCameraStateScript() : base() {

	}

	public override CAMERA_STATE MyState {
		get {
			return CAMERA_STATE.SCRIPT;
		}
	}

	public override void OnEnterState() {
		base.OnEnterState();
	}

	public override void StateFixedUpdate() {
        CameraController.RawLook(CameraController.GetComponent<SCameraInsertInstructions>().raw_rot);
        CameraController.RawMove(CameraController.GetComponent<SCameraInsertInstructions>().raw_pos);
        
        CameraController.UpdateCameraPositionDirty();
        CameraController.UpdateCameraRotationDirty();
    }

	public override void OnExitState() {
		base.OnExitState();
        // Rebuilds the target's offset from the position the script left the camera at.
        CameraController.ActualTarget.AdaptCamOffsetGivenPoint(CameraController.transform.position);
    }
}
