/*
 * Registers itself in the Singleton and switches which camera GameObject is active. At Awake it
 * takes the camera tagged "MainCamera" and uses it for both the character view and the boat view;
 * the spyglass and polaroid cameras come from the inspector. ChangeCameraTo only records the
 * target and raises a flag. LateUpdate then deactivates the current camera and activates the
 * target, so the swap happens once, after that frame's updates.
 */
using UnityEngine;
using System.Collections.Generic;

public class SCameraManager : MonoBehaviour
{


    public enum CAMERATYPE { CHARACTER_CAM, BOAT_CAM, SPYGLASS_CAM, POLAROID_CAM };
    private CAMERATYPE my_camera;
    private CAMERATYPE change_to_cam;
    private Camera current_cam = null;
    private Camera char_cam = null;
    private Camera boat_cam = null;
    public Camera spyglass_cam;
    public Camera polaroid_cam;

    //current state of the main cam
    private SCameraState current_camera_state;

    private bool has_to_refresh = false;

    private List<Camera> cam_list = new List<Camera>();


    void Awake()
    {
        Singleton.Instance.CameraManager = this;//Singleton
        // Camera.allCameras lists only enabled cameras, so a main camera that is disabled at Awake
        // is not found.
        cam_list.AddRange(Camera.allCameras);

        foreach(Camera cam in cam_list){
            // If several cameras carry the tag, the last one in the list is kept.
            if (cam.tag == "MainCamera"){
                char_cam = cam;
                // On the boat the same camera follows the boat (its controller's BOAT state).
                boat_cam = cam;
            }
        }

        if (char_cam == null){
            Debug.LogError("Failed to get Character Camera. Does the character's camera have the CharacterCam tag?");
        }
    }

    private void LateUpdate()
    {
        //if the camera's been changed; change it again at end of frame
        if (has_to_refresh){
            ChangeCameraLateUpdate();
            has_to_refresh = false;
        }
    }

    void Start()
    {
        // Set in Start, after every Awake has run, so char_cam is already filled in.
        current_cam = char_cam;
    }

    /// <summary>
    /// Forwards to the camera controller; which camera is active does not change.
    /// </summary>
    public void ChangeCurrentCameraState(CAMERA_STATE _cam_state)
    {
        Singleton.Instance.CameraController.ChangeState(_cam_state);
    }

    /*Set's the Camera to have to change next late update*/
    public void ChangeCameraTo(CAMERATYPE _cam)
    {
        change_to_cam = _cam;
        has_to_refresh = true;
    }

    /*Activates the changed camera and deactives the current one*/
    public void ChangeCameraLateUpdate()
    {
        if (current_cam != null)
        {
            current_cam.gameObject.SetActive(false);
        }
        switch (change_to_cam)
        {
            case CAMERATYPE.CHARACTER_CAM:
                current_cam = char_cam;
                break;

            case CAMERATYPE.BOAT_CAM:
                current_cam = boat_cam;
                break;

            case CAMERATYPE.SPYGLASS_CAM:
                current_cam = spyglass_cam;
                break;

            case CAMERATYPE.POLAROID_CAM:
                current_cam = polaroid_cam;
                break;
        }
        // char_cam and boat_cam are the same object, so switching between those two deactivates
        // and then reactivates one camera.
        current_cam.gameObject.SetActive(true);

    }

    public Camera GetCameraType(CAMERATYPE _mycamera)
    {
        switch (_mycamera)
        {
            case CAMERATYPE.CHARACTER_CAM:
                return char_cam;
            case CAMERATYPE.BOAT_CAM:
                return boat_cam;
            case CAMERATYPE.SPYGLASS_CAM:
                return spyglass_cam;
            case CAMERATYPE.POLAROID_CAM:
                return polaroid_cam;
        }
        // Reached only for a value outside the four cases; it falls back to the character camera.
        return char_cam;
    }

    public Camera GetCurrentCamera()
    {
        return current_cam;
    }
}
