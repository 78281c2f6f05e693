/*
 * When ChangeTarget is called and a target is assigned, points the shared camera controller at it,
 * switches it to FINAL, and enables the camera rail.
 */
using UnityEngine;

public class SChangeCameraTarget : MonoBehaviour
{
    [SerializeField]
    private SCameraTarget camera_target;
	
	// Update is called once per frame
	void Update () {
	}

    public void ChangeTarget()
    {
        if (camera_target)
        {
            Singleton.Instance.CameraController.ChangeTarget(camera_target);
            Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.FINAL);

            Singleton.Instance.CameraRail.SetCameraRail(true);
        }
    }
}
