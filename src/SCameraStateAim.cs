/*
 * Camera state for aiming. On entry it sets both orbit block flags, flips the controller's
 * Inverted flag and saves the target's orbit speed; on exit it undoes each of these, so entry and
 * exit must come in pairs. Each frame it updates the camera, then turns the target horizontally
 * when the aim point read from the pull manager nears a screen edge while the right stick pushes
 * the same way.
 */
using UnityEngine;

public class SCameraStateAim : SCameraState {

    private float original_vert_degrees_top;
    private float original_vert_degrees_bot;

    private float original_min_close_dist;

    private float original_min_looktarget_pos;

    private float min_dist_limit;
    private float max_dist_limit;

    private float min_cam_angle_limit;
    private float max_cam_angle_limit;

    private float current_dist_limit;
    //Ángulo que se le da a la cámara
    private float wanted_angle;

    private SPullManager pull_manager;

    private float previous_orbit_speed;

    private float screen_height;
    private float scren_width;
	public SCameraStateAim() : base() {
	
	}

	public override CAMERA_STATE MyState {
		get {
			return CAMERA_STATE.AIM;
		}
	}

	public override void OnEnterState() {
        pull_manager = Singleton.Instance.PullManager;

		base.OnEnterState();
        CameraController.BlockVerticalOrbit = true;
        // Flipped here and flipped back in OnExitState rather than set, so the value it had on
        // entry returns on exit.
        CameraController.Inverted = !CameraController.Inverted;
        CameraController.Aiming = false;
        CameraController.HasToReturnToPreciseAim = true;
        CameraController.LerpDifReached = false;
        // Saved so OnExitState can restore it.
        previous_orbit_speed = CameraController.ActualTarget.OrbitSpeed;
        CameraController.ActualTarget.OrbitSpeed *= 1;
        CameraController.BlockHorizontalOrbit = true;
	}

	public override void StateUpdate() {
		CameraController.UpdateCameraPosition();
        CameraController.UpdateCameraRotation();

        if(!CameraController.RemoveCameraAimRotation) {
            if(!CameraController.StaticCamAiming)
            {
                // The screen is split into bands at 1/8, 1/2 and 7/8 of its width; at 1920 pixels
                // the edges are 240, 960 and 1680. In the outer eighths a fixed 0.5 orbit applies
                // only when the stick pushes outward past 0.1.
                if (pull_manager.RealScreenXPos <= Screen.width / 8f && Singleton.Instance.InputManager.GetAxisValue("HorizontalRight") < -0.1f) {
                    CameraController.ActualTarget.HorizontalOrbit(-0.5f);
                }
                else if (pull_manager.RealScreenXPos >= Screen.width / 8f && pull_manager.RealScreenXPos <= Screen.width / 2f && Mathf.Abs(Singleton.Instance.InputManager.GetAxisValue("HorizontalRight")) > 0.1f) {
                    // Between the left eighth and the centre, speed comes from LinearFormula with
                    // CameraAimSoftSpeed at the eighth boundary and 0 at the centre, signed by the
                    // stick direction.
                    CameraController.ActualTarget.HorizontalOrbit(Mathf.Sign(Singleton.Instance.InputManager.GetAxisValue("HorizontalRight")) * TGScriptUtils.LinearFormula(Screen.width / 8f, pull_manager.CameraAimSoftSpeed, Screen.width / 2f, 0f, pull_manager.RealScreenXPos));
                }
                else if (pull_manager.RealScreenXPos >= Screen.width / 2f && pull_manager.RealScreenXPos <= Screen.width - Screen.width / 8f && Mathf.Abs(Singleton.Instance.InputManager.GetAxisValue("HorizontalRight")) > 0.1f) {
                    // Mirror of the left band: 0 at the centre, rising to CameraAimSoftSpeed at
                    // the seven-eighths boundary.
                    CameraController.ActualTarget.HorizontalOrbit(Mathf.Sign(Singleton.Instance.InputManager.GetAxisValue("HorizontalRight")) * TGScriptUtils.LinearFormula(Screen.width / 2f, 0f, Screen.width - Screen.width / 8f, pull_manager.CameraAimSoftSpeed, pull_manager.RealScreenXPos));
                }
                else if (pull_manager.RealScreenXPos >= Screen.width - Screen.width / 8f && Singleton.Instance.InputManager.GetAxisValue("HorizontalRight") > 0.1f) {
                    CameraController.ActualTarget.HorizontalOrbit(0.5f);
                }
            }
            else {
                // With StaticCamAiming, only the outer-edge turns apply.
                if (pull_manager.RealScreenXPos <= Screen.width / 8f && Singleton.Instance.InputManager.GetAxisValue("HorizontalRight") < -0.1f) {
                    CameraController.ActualTarget.HorizontalOrbit(-0.5f);
                }
                else if (pull_manager.RealScreenXPos >= Screen.width - Screen.width / 8f && Singleton.Instance.InputManager.GetAxisValue("HorizontalRight") > 0.1f) {
                    CameraController.ActualTarget.HorizontalOrbit(0.5f);
                }
            }
            
        }
	}

	public override void OnExitState() {
		base.OnExitState();
        CameraController.Inverted = !CameraController.Inverted;
        CameraController.BlockVerticalOrbit = false;
        CameraController.Aiming = false;
        CameraController.ActualTarget.OrbitSpeed = previous_orbit_speed;
        CameraController.BlockHorizontalOrbit = false;
	}
}
