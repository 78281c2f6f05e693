using UnityEngine;

public class SCameraBoat : MonoBehaviour {
    [SerializeField]
    float offset_y = 0.1f;
    [SerializeField]
    float offset_x;
    [SerializeField]
    float offset_z = 0.1f;

    [SerializeField]
    [Tooltip("Speed of rotation.")]
    float orbit_speed = 5.0f;
    [SerializeField]
    [Tooltip("Changes camera angle to look more to the player or to the horizon.")]
    float camera_angle_to_player = 1.0f;

    [SerializeField]
    GameObject player;

    Vector3 cam_target;
    LayerMask layer_to_hit;
    Vector3 cam_position;

    float horizontal_rightstick;
    float vertical_rightstick;

    Vector3 offset;
    Vector3 original_offset;

    float desired_y_angle = 0.0f;
    float desired_x_angle = 0.0f;
    float back_pos_angle = 0.0f;
    bool moving_cam_behind = false;

    Quaternion rotation;

    Ray cam_col_ray;
    RaycastHit cam_ray_hit;
    InputManager input_manager;

    void Awake()
    {
        // Collision tests only hit this layer, so other geometry can still come between camera and
        // boat.
        layer_to_hit = 1 << LayerMask.NameToLayer("IslandTerrain");
    }
    // Use this for initialization
    void Start () 
    {
        // The y offset is negated because the position is computed as player minus the rotated
        // offset.
        original_offset = new Vector3(offset_x, -offset_y, offset_z);
        offset = original_offset;
        transform.position = new Vector3(player.transform.position.x + offset_x, player.transform.position.y + offset_y, player.transform.position.z + offset_z);
        input_manager = Singleton.Instance.InputManager;
    }
	
	// Update is called once per frame
    void LateUpdate()
    {
        CameraOrbit();
    }

    void CameraOrbit()
    {
        cam_target = player.transform.position + (Vector3.up * camera_angle_to_player);
        if (!moving_cam_behind)
        {
            vertical_rightstick = input_manager.GetAxisValue("VerticalRight");
            horizontal_rightstick = input_manager.GetAxisValue("HorizontalRight");

            offset = new Vector3(offset_x, -offset_y, offset_z);

            desired_y_angle += horizontal_rightstick * orbit_speed;
            // Pitch changes are only taken while the current pitch plus the step stays between 0
            // and 50 degrees; the pitch is read from -180 to 180, so looking slightly up is under 0.
            if(Mathf.DeltaAngle(0, transform.eulerAngles.x) + vertical_rightstick * orbit_speed > 0)
            {
                if(Mathf.DeltaAngle(0, transform.eulerAngles.x) + vertical_rightstick * orbit_speed < 50)
                desired_x_angle += vertical_rightstick * orbit_speed;
            }

            // clamp our angle to prevent the camera from rolling around the z axis and bounding to 0-360 on the y axis.
            desired_y_angle = ClampAngle(desired_y_angle);

            // create Quaternion
            rotation =  Quaternion.Euler(desired_x_angle, desired_y_angle, 0);

           

            // rotate the position
            cam_position = player.transform.position - (rotation * offset);
            // and set it
            transform.position = cam_position;

            CollisionTest();
            // and look at player
            transform.LookAt(cam_target);
        }
        else
        {
            SetCameraBehind();
            rotation = Quaternion.Euler(desired_x_angle, desired_y_angle , 0);
            cam_position = player.transform.position - (rotation * offset);
            transform.position = cam_position;
            transform.LookAt(cam_target);
        }

        // Holding the button swings the camera behind the boat; any horizontal stick input cancels
        // that.
        if (Input.GetButton("RightButton"))
        {
            moving_cam_behind = true;
        }

        if (input_manager.GetAxisValue("HorizontalRight") != 0)
        {
            moving_cam_behind = false;
        }
    }

    void SetCameraBehind()
    {
        desired_y_angle = ClampAngle(desired_y_angle);
        Vector3 cam_local_pos = player.transform.InverseTransformPoint(transform.position);
        float yaw_step = Mathf.Min(orbit_speed * 2, Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, player.transform.eulerAngles.y)));

        // Turns toward whichever side the camera is on, at up to twice the orbit speed.
        if (cam_local_pos.x < 0)
        {
            desired_y_angle += -1 * yaw_step;
        }
        else
        {
            desired_y_angle += 1 * yaw_step;
        }

        // Stops once the camera yaw is within half a degree of the boat's yaw.
        if (Mathf.DeltaAngle(transform.eulerAngles.y, player.transform.eulerAngles.y) < 0.5f)
        {
            if(Mathf.DeltaAngle(transform.eulerAngles.y, player.transform.eulerAngles.y) > -0.5f)
            {
                moving_cam_behind = false;
            }
        }
    }

    void CollisionTest()
    {
        cam_col_ray = new Ray(cam_target, cam_position - cam_target);
        this.cam_ray_hit = new RaycastHit();
        if (Physics.Raycast(cam_col_ray, out cam_ray_hit, Vector3.Distance(cam_target, cam_position), layer_to_hit))
        {
            // On a terrain hit the camera sits 2 units short of the hit point, toward the target.
            transform.position = cam_ray_hit.point - (cam_ray_hit.point - cam_target).normalized * 2;
        }
    }
    // made to clamp angles from 360 - 0 for gameplay and optimisation purposes
    float ClampAngle(float _angle)
    {
        if (_angle > 360)
        {
            return _angle - 360;
        }
        if (_angle < -360)
        {
            return _angle + 360;
        }
        if (_angle < 0)
        {
            return 360 + _angle;
        }
        return _angle;
    }
}
