/*
 * Temple puzzle camera state; its physics update is empty, so the state itself does not move the
 * camera.
 */
using UnityEngine;

public class SCameraStateTemplePuzzle : SCameraState {

	public SCameraStateTemplePuzzle() : base() {

	}

	public override CAMERA_STATE MyState {
		get {
			return CAMERA_STATE.TEMPLE_PUZZLE;
		}
	}

	public override void OnEnterState() {
		base.OnEnterState();
	}

	public override void StateFixedUpdate() {
	}

	public override void OnExitState() {
		base.OnExitState();
	}

}
