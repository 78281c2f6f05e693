/*
 * Default camera state: it follows the character target, points depth of field at the character
 * when that effect exists, and updates in each physics step. R3 and the middle button both
 * recentre the camera.
 */
using UnityEngine;

public class SCameraStateNormal : SCameraState {

	public SCameraStateNormal() : base() {

	}

	public override CAMERA_STATE MyState {
		get {
			return CAMERA_STATE.NORMAL;
		}
	}

	public override void OnEnterState() {
		base.OnEnterState();
        // Restores the character target that other states, such as the boat state, replace.
        CameraController.ChangeTarget(CameraController.CharacterTarget);
        if (CameraController.gameObject.GetComponent<DepthOfFieldScatter>() != null) {
            CameraController.gameObject.GetComponent<DepthOfFieldScatter>().focalTransform = Singleton.Instance.CharacterController.gameObject.transform;
        }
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

    public override void RightButton() {
       
    }

    public override void ButtonR3Down() {
        base.ButtonR3Down();
        CenterCamera();
    }

	public override void MiddleButtonDown() {
		base.MiddleButtonDown();
		CenterCamera();
	}

	private void CenterCamera() {
        // Recentring switches to the align state and aligns, except when the current state reports
        // POLAROID.
        if (CameraController.ActualState.MyState != CAMERA_STATE.POLAROID) {
            CameraController.ChangeState(CAMERA_STATE.ALIGN);
            CameraController.AlignCamera();
        }
    }
}
