/*
 * Camera state that follows the boat. On entry it makes the boat's SCameraTarget the controller's
 * target and points depth of field at the boat when that effect is present. It updates position
 * and rotation in LateUpdate. Pressing R3 switches to the align state and aligns the camera.
 */
using UnityEngine;

public class SCameraStateBoat : SCameraState {

    private SCameraTarget boat_target;

    public SCameraStateBoat() : base() {
        // Looked up when the state is built, so the boat manager must exist by then.
        boat_target = Singleton.Instance.BoatManager.GetComponent<SCameraTarget>();
    }

    public override CAMERA_STATE MyState {
        get {
            return CAMERA_STATE.BOAT;
        }
    }

    public override void OnEnterState() {
        base.OnEnterState();

        CameraController.ChangeTarget(boat_target);

        if (CameraController.gameObject.GetComponent<DepthOfFieldScatter>() != null) {
            CameraController.gameObject.GetComponent<DepthOfFieldScatter>().focalTransform = Singleton.Instance.BoatManager.gameObject.transform;
        }
        Debug.Log("Entro en camera state boat");
    }

    public override void StateUpdate() {
       
    }

    public override void StateFixedUpdate() {
        
    }

    public override void StateLateUpdate() {
        CameraController.UpdateCameraPosition();
        CameraController.UpdateCameraRotation();
    }
    public override void OnExitState() {
        base.OnExitState();
    }

    public override void ButtonR3Down() {
        base.ButtonR3Down();
        CameraController.ChangeState(CAMERA_STATE.ALIGN);
        CameraController.AlignCamera();
    }

    public override void RightButton() {
        base.RightButton();
        Debug.Log("Right button en boat");
    }
}
