/*
 * Camera state that only identifies itself as POLAROID; every hook is inherited.
 */
using UnityEngine;

public class SCameraStatePolaroid : SCameraState {

	public SCameraStatePolaroid() : base() {

	}

	public override CAMERA_STATE MyState {
		get {
			return CAMERA_STATE.POLAROID;
		}
	}

}
