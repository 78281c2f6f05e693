/*
 * Camera state whose update hooks are all empty, so while it is active it neither moves nor
 * rotates the camera.
 */
using UnityEngine;

public class SCameraStateBlocked : SCameraState {

	public SCameraStateBlocked() : base() {

	}
	
	public override CAMERA_STATE MyState {
		get {
			return CAMERA_STATE.BLOCKED;
		}
	}
	
	public override void OnEnterState() {
		base.OnEnterState();
	}
	
	public override void StateUpdate() {
		
	}

    public override void StateFixedUpdate() {
    }
	
	public override void OnExitState() {
		base.OnExitState();
	}
}
