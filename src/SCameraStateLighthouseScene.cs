/*
 * Camera state for the lighthouse trailer shot. Entering it starts the intro manager's lighthouse
 * cinematic, and each physics step re-fits the target's camera offset to where the camera already
 * is before updating rotation. Late update does nothing.
 */
using UnityEngine;

public class SCameraStateLighthouseScene : SCameraState
{
    public override CAMERA_STATE MyState
    {
        get { return CAMERA_STATE.LH_SCENE; }
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        Singleton.Instance.IntroManager.LighthouseTrailerCinematic();
    }

    public override void StateFixedUpdate()
    {
        CameraController.ActualTarget.AdaptCamOffsetGivenPoint(CameraController.transform.position);
        CameraController.UpdateCameraRotation();
    }

    public override void StateLateUpdate()
    {

    }

    public override void OnExitState()
    {
        base.OnExitState();
    }
}
