/*
 * Takes over the player camera while the player is inside this object's trigger and drives it
 * through a small state machine updated in LateUpdate. Entering blocks the camera controller and
 * eases the camera from its current pose onto a point beside the player, turning it to look from
 * the player toward the mirror character. Once there, it slides along the rail's local z to follow
 * the player. Leaving eases the camera to the controller's final position and look target, then
 * hands control back and deactivates this GameObject.
 */
using UnityEngine;

public class SCameraFinalDockLogic : MonoBehaviour {

    [SerializeField]
    Transform rail_transform = null;

    SCharacterController lover_char_controller;
    SCharacterController player_char_controller;
    Camera player_camera;
    CURRENT_CAM_STATE current_cam_state;

    Vector3 initial_pos;
    Quaternion initial_rot;

    Vector3 final_pos;
    Quaternion final_rot;


    bool doing_logic = false;


    float distance_to_activate = 5f;
    float actual_time;
    float time_step;

    Vector3 on_rail_vector_pos = Vector3.zero;

    [SerializeField]
    float time_to_reach_rail = 1f;

    Vector3 rail_temp_pos;
    Vector3 world_temp_pos;

    /// <summary>
    /// DISABLED goes to GO_TO_INITIAL on trigger enter and to ON_RAIL after time_to_reach_rail
    /// seconds. Trigger exit, in any state, goes to EXITING_RAIL, which returns to DISABLED when
    /// its blend ends.
    /// </summary>
    enum CURRENT_CAM_STATE
    {
        DISABLED = 0,
        GO_TO_INITIAL = 1,
        ON_RAIL = 2,
        EXITING_RAIL = 3
    }

    // Use this for initialization
    void Start () {

        player_camera = Singleton.Instance.CameraManager.GetCurrentCamera();
        current_cam_state = CURRENT_CAM_STATE.DISABLED;
        lover_char_controller = Singleton.Instance.MirrorManager.MirrorCharacter.CharacterController;
        player_char_controller = Singleton.Instance.CharacterController;
    }
	
	// Update is called once per frame
	void Update () {
        
    }

    void LateUpdate()
    {
        if (current_cam_state == CURRENT_CAM_STATE.DISABLED)
            return;

        CameraMovementLogic();
    }

    public void StartLogic()
    {
        // Captures the rail position and the camera pose as the fixed start of the blend;
        // actual_time restarts the clock.
        rail_temp_pos = rail_transform.localPosition;
        initial_pos = player_camera.transform.position;
        initial_rot = player_camera.transform.rotation;
        current_cam_state = CURRENT_CAM_STATE.GO_TO_INITIAL;
        actual_time = 0;

        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.BLOCKED);
        Singleton.Instance.CameraController.BlockOrbit = true;
        Singleton.Instance.CameraController.BackSeekingEnabled = false;
    }

    public void ExitLogic()
    {
        current_cam_state = CURRENT_CAM_STATE.EXITING_RAIL;
        actual_time = 0;

        // The pose at the moment of leaving becomes the start of the exit blend.
        final_pos = player_camera.transform.position;
        final_rot = player_camera.transform.rotation;

    }

    void StopLogic()
    {
        current_cam_state = CURRENT_CAM_STATE.DISABLED;
        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);
        Singleton.Instance.CameraController.BlockOrbit = false;
        Singleton.Instance.CameraController.BackSeekingEnabled = true;

        // An inactive GameObject's trigger no longer fires, so the dock stays off until something
        // reactivates it.
        gameObject.SetActive(false);
    }


    void CameraMovementLogic()
    {
        switch(current_cam_state)
        {
            case CURRENT_CAM_STATE.GO_TO_INITIAL:

                actual_time += Time.deltaTime;
                time_step = actual_time / time_to_reach_rail;
                // Smootherstep 6t^5 - 15t^4 + 10t^3: t = 0.25 gives about 0.10 and t = 0.5 gives
                // 0.5; values past 1 on the last frame are clamped by Lerp.
                time_step = time_step * time_step * time_step * (time_step * (6f * time_step - 15f) + 10f);


                Vector3 local_pos_of_player = transform.InverseTransformPoint(player_char_controller.transform.position);

                // Only the depth is replaced: the target keeps the rail's x and y and takes the
                // player's z in this object's local space, so it tracks the player while the
                // camera blends in.
                rail_temp_pos.z = local_pos_of_player.z;

                world_temp_pos = transform.TransformPoint(rail_temp_pos);
                



                player_camera.transform.position = Vector3.Lerp(initial_pos, world_temp_pos, time_step);
                // The target rotation is recomputed every frame from the current player and mirror
                // character positions, so the blend ends facing from the player toward the other
                // character.
                player_camera.transform.rotation = Quaternion.Lerp(initial_rot, Quaternion.LookRotation((lover_char_controller.transform.position - player_char_controller.transform.position).normalized, Vector3.up), time_step);


                if (actual_time >= time_to_reach_rail)
                {
                    current_cam_state = CURRENT_CAM_STATE.ON_RAIL;
                }

                break;
            case CURRENT_CAM_STATE.ON_RAIL:
                float player_z_pos = rail_transform.InverseTransformPoint(player_char_controller.transform.position).z;

                on_rail_vector_pos = rail_transform.InverseTransformPoint(player_camera.transform.position);

                // Eases only the camera's z in rail space toward the player's z, closing
                // Time.deltaTime*2 of the gap per frame; rotation is left as the blend-in set it.
                on_rail_vector_pos.z = Mathf.Lerp(on_rail_vector_pos.z, player_z_pos, Time.deltaTime * 2);

                player_camera.transform.position = rail_transform.transform.TransformPoint(on_rail_vector_pos);

                Singleton.Instance.CameraController.UpdateCameraPositionDirty();
                Singleton.Instance.CameraController.UpdateCameraRotationDirty();

                break;


            case CURRENT_CAM_STATE.EXITING_RAIL:

                actual_time += Time.deltaTime;
                time_step = actual_time / (time_to_reach_rail);

                time_step = time_step * time_step * time_step * (time_step * (6f * time_step - 15f) + 10f);

                player_camera.transform.position = Vector3.Lerp(final_pos, Singleton.Instance.CameraController.FinalPosition, time_step);
                // Rotation uses time_step*2, so it reaches the look direction at the halfway point
                // of the exit, where smootherstep gives 0.5.
                player_camera.transform.rotation = Quaternion.Lerp(final_rot, Quaternion.LookRotation(Singleton.Instance.CameraController.LookTarget), time_step * 2);


                Singleton.Instance.CameraController.UpdateCameraPositionDirty();
                Singleton.Instance.CameraController.UpdateCameraRotationDirty();

                if (actual_time >= time_to_reach_rail)
                {
                    StopLogic();
                }

                break;
        }
    }

    public void OnTriggerEnter(Collider _col)
    {
        // Triggers can fire before Start has cached the player controller; those are ignored.
        if (player_char_controller == null)
            return;

        if (_col.transform == player_char_controller.transform)
        {
            StartLogic();
            doing_logic = true;
            
        }
    }

    public void OnTriggerExit(Collider _col)
    {
        if (player_char_controller == null)
            return;

        if (_col.transform == player_char_controller.transform)
        {
            doing_logic = false;
            ExitLogic();

        }
    }
}
