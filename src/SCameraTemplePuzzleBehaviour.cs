/*
 * Drives scripted camera moves. Each public Calculate method takes a list of scene objects or one
 * look target and works out a camera position and a look point. It then blocks the controller's
 * normal orbiting and starts one coroutine. That coroutine flies the camera there, holds, flies it
 * back to where it started, and hands control back. The methods share state through fields: the
 * object list, initial_camera_pos, the callbacks, and camera_routine, which holds the running
 * routine that each new call stops. Start must run before any of them, because it caches the
 * controller and its transform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// This script handles the movement of the camera for the totems at the start of the lake trail.
/// And it handles the movement of the camera for looking at the top of the lighthouse before doing the cutscene montage.
/// </summary>
public class SCameraTemplePuzzleBehaviour : MonoBehaviour
{
    /// <summary>
    /// Objects the camera frames. Any non-null list passed to a Calculate method replaces it;
    /// otherwise the previous list is kept. The two-point methods and the lighthouse and special
    /// routines read entries 0 and 1, so those paths need at least two entries, with entry 1 as the
    /// pivot.
    /// </summary>
    public List<GameObject> transform_list = null;
    Bounds col_bounds;
    /// <summary>
    /// Running sum for FindMidPoint, reset on each call. Several methods and routines declare a
    /// local final_pos that hides this field.
    /// </summary>
    Vector3 final_pos = Vector3.zero;
    SCameraController camera_controller = null;
    Transform camera_transform = null;

    /// <summary>
    /// For the new behaviour of the camera.
    /// </summary>
    [Tooltip("height offset when the camera moves to the inital offset position.")]
    [SerializeField]
    private float initial_offset_height = 0f;
    private float distance_back = -15f;
    /// <summary>
    /// The hold at the final view in every routine, unless CameraGoToPosSimpleRoutine is started
    /// with the special condition. SetNewSettings overwrites it.
    /// </summary>
    [Tooltip("Time looking at target object.")]
    [SerializeField]
    private float time_looking_at_object = 4f;
    /// <summary>
    /// Every routine uses this for the move to the final view and for the return trip, so a larger
    /// value slows both.
    /// </summary>
    [Tooltip("Duration of movement from the initial offset position to the final position.")]
    public float duration = 5f;
    [Header("Special offset behaviour variables:")]
    [Space]
    [Tooltip("Duration of movement of the initial offset position.")]
    public float initial_offset_movement_duration = 5f;
    /// <summary>
    /// The lighthouse and special paths pick the sign on each call from the way the camera faces.
    /// CalculatePosBetweenTwoPoints always uses it as given.
    /// </summary>
    [Tooltip("Degrees to rotate vector of initial gameobject to final gameobject. Final gameobject is pivot.")]
    [SerializeField]
    private float degrees_offset = 15f;
    /// <summary>
    /// CalculateCameraPos declares a local with the same name, derived from the field of view, so
    /// this field has no effect there.
    /// </summary>
    [Tooltip("Distance back of final position.")]
    [SerializeField]
    private float dist_back = 20f;
    /// <summary>
    /// Horizontal distance from object 0 to the first, offset view in the lighthouse and special
    /// routines, before any height is added.
    /// </summary>
    [Tooltip("Distance offset on perpendicular axis of initial gameobject to final gameobject vector.")]
    [SerializeField]
    private float initial_offset = 8f;
    [Tooltip("Time looking over initial gameobject during initial offset.")]
    [SerializeField]
    private float time_looking_over_initial_gameobject = 0.5f;
    [Tooltip("Where the camera looks over this gameobject before looking to the final point.")]
    [SerializeField]
    private float initial_height_look_point_over_gameobject = 4f;

    #region SPECIAL CONDITION to stay locked on a point for some reason
    /// <summary>
    /// Gate for CameraGoToPosSimpleRoutine when it is started with the special flag. The routine
    /// holds at the target until this is true, then sets it back to false. A value that is already
    /// true when the hold begins lets it pass without a further call.
    /// </summary>
    public bool SpecialCondition {get;set;}
    #endregion

    void Awake()
    {
    }

    /// <summary>
    /// Caches the controller and its transform. Every Calculate method and StopCameraMovement
    /// dereference these, so none of them may run before Start.
    /// </summary>
    void Start()
    {
        // For the new behaviour of the camera.
        camera_controller = Singleton.Instance.CameraController;
        camera_transform = camera_controller.transform;
    }

    /// <summary>
    /// Currently being used for the lighthouse cutscene and for the totem camera behaviour.
    /// </summary>
    public Vector3 FindMidPoint()
    {
        // The sum is kept in a field, so it is cleared here each time. The list must hold at least
        // one object, since the total is divided by Count.
        final_pos = Vector3.zero;
        for (int i = 0; i < transform_list.Count; i++)
        {
            final_pos += transform_list[i].transform.position;
        }

        // The sum is divided by Count, so this is the average of all positions. With three objects
        // at (0,0,0), (2,0,0) and (4,0,0) it returns (2,0,0).
        return final_pos / transform_list.Count;
    }

    /// <summary>
    /// Same as calculating the mid point, but instead of finding out the mid point at the world space, it transform the transform list
    /// to local space of the camera transform, then interpolate the position of the targetscreen and return in world space
    /// </summary>
    public Vector3 FindMidPointMinMaxMode()
    {
        //get local position x, y, z
        float[] x_pos = new float[transform_list.Count];
        float[] y_pos = new float[transform_list.Count];
        float[] z_pos = new float[transform_list.Count];

        for (int i = 0; i < transform_list.Count; i++)
        {
            // Each point is taken into the camera's local space, where x is right, y is up and z
            // is forward from the camera.
            x_pos[i] = camera_transform.InverseTransformPoint(transform_list[i].transform.position).x;
            y_pos[i] = camera_transform.InverseTransformPoint(transform_list[i].transform.position).y;
            z_pos[i] = camera_transform.InverseTransformPoint(transform_list[i].transform.position).z;
        }

        // Each axis takes its own maximum, so the result is a corner of the local bounding box
        // rather than any one object. Local points (1,2,5) and (3,0,4) give (3,2,5).
        float final_x = Mathf.Max(x_pos);
        float final_y = Mathf.Max(y_pos);
        float final_z = Mathf.Max(z_pos);

        Vector3 final_point = camera_transform.TransformPoint(new Vector3(final_x, final_y, final_z));
        // Once back in world space the height is halved, so a world y of 8 becomes 4 whatever the
        // objects' base height.
        final_point.y = final_point.y / 2f;
        return final_point;
    }

    /// <summary>
    /// Returns the highest y position of the transform list.
    /// </summary>
    float GetHighestPoint()
    {
        // Only world y is compared; x and z play no part.
        float[] y_pos = new float[transform_list.Count];

        for (int i = 0; i < transform_list.Count; i++)
        {
            y_pos[i] = transform_list[i].transform.position.y;
        }

        return Mathf.Max(y_pos);
    }

    /// <summary>
    /// Calculate position that the camera needs to be so that the points are always on the target screen.
    /// </summary>
    public void CalculateCameraPos(List<GameObject> _t_list)
    {
        // A null argument keeps the previous list. The method returns without moving the camera
        // only when there is no list at all.
        if (_t_list != null)
        {
            transform_list = _t_list;
        }

        if (transform_list == null)
        {
            return;
        }

        Vector3 mid_point = FindMidPoint();

        #region V3 test
        Vector3 temp_mid_point = mid_point;
        // This point sits straight above the average at the highest y. temp_dist is therefore the
        // vertical gap from the average height to the tallest object. When all objects share one
        // height it is zero, and so is the distance back.
        temp_mid_point.y = GetHighestPoint();

        float temp_dist = Vector3.Distance(temp_mid_point, mid_point);
        // Unity's fieldOfView is vertical, so half of it is the angle from the view centre to the
        // top edge.
        float camera_fov = camera_controller.GetComponent<Camera>().fieldOfView / 2f;
        float interior_angle = 15f;

        float angle_temp = interior_angle;

        //take the angle of the mid point of the camera
        angle_temp = (180f - (90f + angle_temp));
        //take the line out of it.
        angle_temp = 180f - angle_temp;

        // Worked through with temp_dist 4 and a 60 degree field of view: height = 4 × sin 105° ≈
        // 3.86 and b_height = sin 30° = 0.5, so dist_back ≈ 7.73. This local hides the dist_back
        // field.
        float height = temp_dist * Mathf.Sin(angle_temp * Mathf.Deg2Rad);
        float b_height = Mathf.Sin(camera_fov * Mathf.Deg2Rad);
        float dist_back = height / b_height;

        Vector3 new_pos = mid_point;
        // axis is the TGScriptUtils.DirVectorIgnoringYValue vector turned 90 degrees about world
        // up. The next line takes that same vector, normalized and tipped by interior_angle about
        // axis. Scaled by dist_back and negated, it is the offset from the mid point to new_pos.
        Vector3 axis = Quaternion.AngleAxis(90f, Vector3.up) * TGScriptUtils.DirVectorIgnoringYValue(mid_point, camera_transform.position);
        new_pos = new_pos + ((Quaternion.AngleAxis(interior_angle, axis) * TGScriptUtils.DirVectorIgnoringYValue(mid_point, camera_transform.position).normalized) * dist_back) * -1f;

        Vector3 axis2 = Quaternion.AngleAxis(90f, Vector3.up) * TGScriptUtils.DirVectorIgnoringYValue(mid_point, new_pos);
        axis2.Normalize();
        Vector3 new_dir = mid_point - new_pos;
        new_dir = new_dir.normalized;

        // The debug draws use only values local to this method and change no state read later.
        SDebugDraw.Vector(
            new_pos,
            new_dir * dist_back,
            Color.red,
            10
        );

        SDebugDraw.Vector(
            new_pos,
            Quaternion.AngleAxis(-camera_fov, axis2) * (new_dir * dist_back),
            Color.red,
            10
        );

        new_dir = (mid_point - new_pos).normalized;

        SDebugDraw.Vector(
            new_pos,
            new_dir * dist_back,
            Color.black,
            10
        );

        SDebugDraw.Vector(
            new_pos,
            Quaternion.AngleAxis(-camera_fov, axis2) * (new_dir * dist_back),
            Color.black,
            10
        );
        #endregion

        // CalculatePosBetweenTwoPoints also puts the character into the BLOCKED state; the other
        // entry methods leave the character state alone.
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        camera_controller.ChangeState(CAMERA_STATE.BLOCKED);
        camera_controller.BlockOrbit = true;
        // Both callbacks are cleared, so none left over from an earlier call fires during this
        // run.
        mid_point_callback = null;
        finished_callback = null;
        // This must be stored before the routine starts, because the routine copies it as both its
        // start and its return position.
        initial_camera_pos = camera_transform.position;

        // Only one routine drives the camera at a time. The old one is stopped, not finished, so
        // its finished callback never runs.
        if (camera_routine != null)
        {
            StopCoroutine(camera_routine);
            camera_routine = null;
        }
        // The camera flies to new_pos looking at the mid point, holds for time_looking_at_object,
        // then flies back.
        camera_routine = CameraGoToPosSimpleRoutine(new_pos, mid_point);
        StartCoroutine(camera_routine);
    }

    /// <summary>
    /// Cancels the running routine and hands control back wherever the camera stands. The camera is
    /// not moved back to initial_camera_pos, and no callback runs.
    /// </summary>
    public void StopCameraMovement()
    {
        if (camera_routine != null)
        {
            StopCoroutine(camera_routine);
            camera_routine = null;
        }

        // The orbit block is released here as well, so the orbit is not left locked.
        camera_controller.BlockOrbit = false;
        camera_controller.DoingCamMovementBehaviour = false;
        camera_controller.ChangeState(CAMERA_STATE.NORMAL);
    }

    /// <summary>
    /// Lets calculate pos between two points only.
    /// </summary>
    public void CalculatePosBetweenTwoPoints(List<GameObject> _t_list)
    {
        if (_t_list != null)
        {
            transform_list = _t_list;
        }

        if (transform_list == null)
        {
            return;
        }

        float camera_fov = camera_controller.GetComponent<Camera>().fieldOfView;

        // Starts at object 1 and adds the vector from object 1 to object 0, turned degrees_offset
        // about world up, which swings object 0 around object 1. The point is then pushed
        // dist_back further along the line from the mid point through it. Example with object 0 at
        // (0,0,0), object 1 at (10,0,0), degrees_offset 0 and dist_back 20: its_perp is (-10,0,0)
        // and the point is (0,0,0). The mid point is (5,0,0), so the result is (-20,0,0).
        Vector3 mid_point = FindMidPoint();
        //now let's go back...
        Vector3 final_pos = transform_list[1].transform.position;
        Vector3 its_perp = Quaternion.AngleAxis(degrees_offset, Vector3.up) * (transform_list[0].transform.position - transform_list[1].transform.position);
        final_pos += its_perp;
        final_pos += ((final_pos - mid_point).normalized * dist_back);

        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        camera_controller.ChangeState(CAMERA_STATE.BLOCKED);
        camera_controller.BlockOrbit = true;
        mid_point_callback = null;
        finished_callback = null;
        initial_camera_pos = camera_transform.position;

        if (camera_routine != null)
        {
            StopCoroutine(camera_routine);
            camera_routine = null;
        }
        camera_routine = CameraGoToPosSimpleRoutine(final_pos, mid_point);
        StartCoroutine(camera_routine);
    }

    int current_camera_index = 0;
    /// <summary>
    /// Runs once the camera reaches its final look target in CameraGoToPosSimpleRoutine and
    /// SpecialCamBehaviourRoutine, before the hold.
    /// </summary>
    UnityAction mid_point_callback;
    /// <summary>
    /// Runs last in every routine, after the camera is back and the controller is released.
    /// </summary>
    UnityAction finished_callback;
    /// <summary>
    /// The last look target given. A null _go reuses it, and the method returns early only if there
    /// has never been one.
    /// </summary>
    GameObject simple_look_go = null;
    /// <summary>
    /// For the camera to look at a simple point and then return to its normal state.
    /// </summary>
    public void CalculateCameraPosSimpleAndReturn(GameObject _go, UnityAction _callback_reached_look_point = null, bool _has_special_condition = false, UnityAction _callback_when_finished = null)
    {
        if (_go != null)
        {
            simple_look_go = _go;
        }

        if (simple_look_go == null)
        {
            return;
        }

        // Set before the move starts; the routine clears it when the camera is back.
        camera_controller.DoingCamMovementBehaviour = true;
        mid_point_callback = _callback_reached_look_point;
        finished_callback = _callback_when_finished;

        float pos_offset = 0;
        // The distance is measured from this component's object, not from _go, to the camera. The
        // formula's result is clamped to 0–20 units of extra height.
        float dist_to_target = Vector3.Distance(transform.position, camera_controller.transform.position);
        pos_offset = TGScriptUtils.LinearFormula(10f, 0f, 100f, 20f, dist_to_target);
        pos_offset = Mathf.Clamp(pos_offset, 0f, 20f);

        Vector3 new_pos = camera_transform.position;
        Vector3 cam_pos = camera_transform.position;
        // The camera rises straight up from where it is. It gains 5 units when it is less than 3
        // units above this object, or below it, and then the clamped offset. A camera 1 unit above
        // with an offset of 10 rises 15 units.
        if (cam_pos.y - transform.position.y < 3f)
        {
            new_pos.y += 5f;
        }
        new_pos.y += pos_offset;

        camera_controller.ChangeState(CAMERA_STATE.BLOCKED);
        camera_controller.BlockOrbit = true;
        initial_camera_pos = camera_transform.position;

        if (camera_routine != null)
        {
            StopCoroutine(camera_routine);
            camera_routine = null;
        }
        // With _has_special_condition set, the hold at the target lasts until
        // SetSpecialConditionTrue is called instead of a fixed time.
        camera_routine = CameraGoToPosSimpleRoutine(new_pos, simple_look_go.transform.position, _has_special_condition); ;
        StartCoroutine(camera_routine);
    }

    public void SetSpecialConditionTrue()
    {
        SpecialCondition = true;
    }

    /// <summary>
    /// Calculate position that the camera needs to be to show lighthouse beam.
    /// </summary>
    public void CalculatePosLighthouse(List<GameObject> _t_list, GameObject _lighthouse_center_pos, UnityAction _callback_looking_over_lh = null, UnityAction _callback_finished = null)
    {
        if (_t_list != null)
        {
            transform_list = _t_list;
        }

        if (transform_list == null)
        {
            return;
        }

        // cam_behaviour is a single cache shared with CalculatePosSpecialBehaviour. Whichever
        // asset is loaded first stays in it and is reapplied by both methods.
        if (cam_behaviour == null)
        {
            cam_behaviour = Resources.Load<SCamBehaviourSettings>("CameraBehaviourSettings/CameraBehaviourLightHouseSetting");
        }

        if (cam_behaviour != null)
        {
            // Overwrites the inspector fields, so later calls of any entry method in this
            // component use the asset's values as well.
            SetNewSettings(cam_behaviour);
        }

        camera_controller.DoingCamMovementBehaviour = true;
        // mid_point_callback is left as it was, and LightHouseRoutine never calls it.
        callback_after_looking_over_lh = _callback_looking_over_lh;
        finished_callback = _callback_finished;
        float camera_fov = camera_controller.GetComponent<Camera>().fieldOfView;

        Vector3 mid_point = FindMidPoint();
        //now let's go back...
        Vector3 final_pos = transform_list[1].transform.position;
        Vector3 t_d = final_pos - transform_list[0].transform.position;

        // A horizontal vector perpendicular to the line from object 0 to object 1.
        Vector3 t_dir = Vector3.Cross(t_d.normalized, Vector3.up);

        Vector3 its_perp = Vector3.zero;
        //Check if data is correct. If not, revert
        if (Vector3.Dot(camera_transform.forward, t_dir) > 0)
        {
            its_perp = Quaternion.AngleAxis(-degrees_offset, Vector3.up) * (transform_list[0].transform.position - transform_list[1].transform.position);
        }
        else
        {
            its_perp = Quaternion.AngleAxis(degrees_offset, Vector3.up) * (transform_list[0].transform.position - transform_list[1].transform.position);
        }
        
        final_pos += its_perp;
        final_pos += ((final_pos - mid_point).normalized * dist_back);

        camera_controller.ChangeState(CAMERA_STATE.BLOCKED);
        camera_controller.BlockOrbit = true;
        initial_camera_pos = camera_transform.position;

        if (camera_routine != null)
        {
            StopCoroutine(camera_routine);
            camera_routine = null;
        }
        // _lighthouse_center_pos is dereferenced here, so it must be set.
        camera_routine = LightHouseRoutine(final_pos, mid_point, _lighthouse_center_pos.transform.position);
        StartCoroutine(camera_routine);
    }

    /// <summary>
    /// Special behaviour to look at a point after looking at 2 monoliths.
    /// </summary>
    public void CalculatePosSpecialBehaviour(List<GameObject> _t_list, UnityAction _callback_looking_over_lh = null, UnityAction _callback_looking_at_target = null, UnityAction _callback_finished = null, bool _load_settings = true, bool _focus_initial_look_on_player = true)
    {
        if (_t_list != null)
        {
            transform_list = _t_list;
        }

        if (transform_list == null)
        {
            return;
        }

        // With _load_settings false, the values already in the fields are used as they stand.
        if (_load_settings)
        {
            if (cam_behaviour == null)
            {
                cam_behaviour = Resources.Load<SCamBehaviourSettings>("CameraBehaviourSettings/CameraBehaviourTotemSetting");
            }

            if (cam_behaviour != null)
            {
                SetNewSettings(cam_behaviour);
            }
        }


        camera_controller.DoingCamMovementBehaviour = true;
        callback_after_looking_over_lh = _callback_looking_over_lh;
        finished_callback = _callback_finished;
        mid_point_callback = _callback_looking_at_target;

        float camera_fov = camera_controller.GetComponent<Camera>().fieldOfView;

        Vector3 mid_point = FindMidPoint();
        //now let's go back...
        Vector3 final_pos = transform_list[1].transform.position;
        Vector3 t_perp = transform_list[1].transform.position - transform_list[0].transform.position;
        Vector3 t_dir = t_perp.normalized;
        Vector3 up_cross_t_dir = Vector3.Cross(Vector3.up, t_dir);

        Vector3 look_dir = (Singleton.Instance.CharacterController.transform.position - transform.position).normalized;

        Vector3 its_perp = Vector3.zero;
        //Check if data is correct if not revert to the correct
        if (Vector3.Dot(camera_transform.forward, up_cross_t_dir) < 0)
        {
            its_perp = Quaternion.AngleAxis(-degrees_offset, Vector3.up) * (transform_list[0].transform.position - transform_list[1].transform.position);
        }
        else
        {
            its_perp = Quaternion.AngleAxis(degrees_offset, Vector3.up) * (transform_list[0].transform.position - transform_list[1].transform.position);
        }

        final_pos += its_perp;
        final_pos += ((final_pos - mid_point).normalized * dist_back);

        camera_controller.ChangeState(CAMERA_STATE.BLOCKED);
        camera_controller.BlockOrbit = true;
        initial_camera_pos = camera_transform.position;

        if (camera_routine != null)
        {
            StopCoroutine(camera_routine);
            camera_routine = null;
        }
        // The routine also lifts the final position by 10 units before flying there.
        camera_routine = SpecialCamBehaviourRoutine(final_pos, mid_point, _focus_initial_look_on_player);
        StartCoroutine(camera_routine);
    }

    IEnumerator CameraGoToPosSimpleRoutine(Vector3 _p, Vector3 _look_point, bool _special_condition = false)
    {
        // StartCoroutine runs the routine up to its first yield at once, so this copy is taken
        // before the calling method returns.
        Vector3 index_start_pos = initial_camera_pos;
        Vector3 final_pos = _p;
        // The start look point comes from the controller's current target, so the return phase
        // ends aimed where the player camera was aimed.
        Vector3 initial_look_point = Singleton.Instance.CameraController.ActualTarget.GetTargetLookScreen();
        Vector3 final_look_point = _look_point;
        Vector3 current_look_point = initial_look_point;
        Quaternion initial_rot = camera_transform.rotation;
        Quaternion final_rot = Quaternion.LookRotation(_look_point - final_pos, Vector3.up);
        float time_passed = 0f;

        while (true)
        {
            time_passed += Time.deltaTime;

            float pos_perc = time_passed / duration;
            // Smootherstep, 6t^5 - 15t^4 + 10t^3, gives 0 at t = 0 and 1 at t = 1. t = 0.25 gives
            // about 0.104 and t = 0.5 gives 0.5, so the motion eases in and out. The value is not
            // clamped, but Vector3.Lerp clamps its factor, so once time passes duration the camera
            // sits exactly on the end point.
            pos_perc = pos_perc * pos_perc * pos_perc * (pos_perc * (6f * pos_perc - 15f) + 10f);

            camera_transform.position = Vector3.Lerp(index_start_pos, final_pos, pos_perc);

            current_look_point = Vector3.Lerp(initial_look_point, final_look_point, pos_perc);
            camera_transform.LookAt(current_look_point);

            yield return null;

            // Both position and look point must be within 0.01 before the phase ends; it then
            // snaps to the exact end values.
            float temp_dist = Vector3.Distance(camera_transform.position, final_pos);
            float temp_look_dist = Vector3.Distance(current_look_point, final_look_point);
            if (temp_dist <= 0.01f && temp_look_dist <= 0.01f)
            {
                camera_transform.position = final_pos;
                camera_transform.LookAt(final_look_point);
                break;
            }
        }

        if (mid_point_callback != null)
        {
            mid_point_callback();
        }

        if (_special_condition)
        {
            yield return new WaitUntil(() => SpecialCondition);

            // The flag is reset here, so it must be set again for the next special hold.
            SpecialCondition = false;
        }
        else
        { 
            yield return new WaitForSeconds(time_looking_at_object);
        }

        // The return trip runs the same curve and duration back to the start position and look
        // point.
        time_passed = 0f;

        while (true)
        {
            time_passed += Time.deltaTime;

            float perc = time_passed / duration;
            perc = perc * perc * perc * (perc * (6f * perc - 15f) + 10f);

            camera_transform.position = Vector3.Lerp(final_pos, index_start_pos, perc);

            current_look_point = Vector3.Lerp(final_look_point, initial_look_point, perc);
            camera_transform.LookAt(current_look_point);

            yield return null;

            float temp_dist = Vector3.Distance(camera_transform.position, index_start_pos);
            float temp_look_dist = Vector3.Distance(current_look_point, initial_look_point);
            if (temp_dist <= 0.01f && temp_look_dist <= 0.01f)
            {
                camera_transform.position = index_start_pos;
                camera_transform.LookAt(initial_look_point);
                break;
            }
        }

        // Control goes back to the controller before the finished callback, so the callback sees
        // the camera in its normal state.
        camera_controller.BlockOrbit = false;
        camera_controller.ChangeState(CAMERA_STATE.NORMAL);
        camera_controller.DoingCamMovementBehaviour = false;

        if (finished_callback != null)
        {
            finished_callback();
        }
    }

    /// <summary>
    /// Called by the lighthouse and special routines when the first, offset view is reached.
    /// </summary>
    UnityAction callback_after_looking_over_lh;
    /// <summary>
    /// The routine now driving the camera, or null. Entry methods stop it before starting another,
    /// and StopCameraMovement clears it. It keeps its value when a routine ends on its own.
    /// </summary>
    IEnumerator camera_routine = null;
    /// <summary>
    /// Runs in stages: to an offset view beside object 0 looking above the lighthouse centre, a
    /// short hold, on to the final view looking at the mid point, a hold, then back to the start.
    /// </summary>
    IEnumerator LightHouseRoutine(Vector3 _p, Vector3 _look_point, Vector3 _light_house_center)
    {
        Vector3 index_start_pos = initial_camera_pos;
        Vector3 final_pos = _p;
        Vector3 initial_look_point = Singleton.Instance.CameraController.ActualTarget.GetTargetLookScreen();
        Vector3 final_look_point = _look_point;
        Vector3 current_look_point = initial_look_point;
        float time_passed = 0f;

        // The horizontal normal is flipped when it points along the camera's forward. The offset
        // view then lands on the side of the pair that faces back toward the camera.
        Vector3 normal = Vector3.Cross((transform_list[1].transform.position - transform_list[0].transform.position).normalized, Vector3.up);

        //Check if data is correct if not revert to the correct
        if (Vector3.Dot(camera_transform.forward, normal) > 0)
        {
            normal = -normal;
        }
        // Height is added before the scale by initial_offset, so a height of 1 with initial_offset
        // 8 lifts the view 8 units.
        normal.y += initial_offset_height;

        Vector3 final_lighthouse_cam_pos = transform_list[0].transform.position;
        final_lighthouse_cam_pos += normal * initial_offset;

        Vector3 final_lighthouse_look_pos = _light_house_center + Vector3.up * initial_height_look_point_over_gameobject;

        while (true)
        {
            time_passed += Time.deltaTime;

            // This first move uses initial_offset_movement_duration; the later moves use duration.
            float pos_perc = time_passed / initial_offset_movement_duration;
            pos_perc = pos_perc * pos_perc * pos_perc * (pos_perc * (6f * pos_perc - 15f) + 10f);

            camera_transform.position = Vector3.Lerp(index_start_pos, final_lighthouse_cam_pos, pos_perc);

            current_look_point = Vector3.Lerp(initial_look_point, final_lighthouse_look_pos, pos_perc);
            camera_transform.LookAt(current_look_point);

            yield return null;

            float temp_dist = Vector3.Distance(camera_transform.position, final_lighthouse_cam_pos);
            float temp_look_dist = Vector3.Distance(current_look_point, final_lighthouse_look_pos);
            if (temp_dist <= 0.01f && temp_look_dist <= 0.01f)
            {
                camera_transform.position = final_lighthouse_cam_pos;
                camera_transform.LookAt(final_lighthouse_look_pos);
                break;
            }
        }

        //First part is done, next wait for set period of time then move to the second point.
        if (callback_after_looking_over_lh != null)
        {
            // Called on arrival, before the short hold. SpecialCamBehaviourRoutine calls the same
            // callback after the hold instead.
            callback_after_looking_over_lh();
        }

        //Wait for some time then move to the second position.
        yield return new WaitForSeconds(time_looking_over_initial_gameobject);

        //Move to the final pos of the lighthouse.

        time_passed = 0f;

        //We need to asign new index variables since the camera is now at a different pos.
        Vector3 to_portal_initial_cam_pos = final_lighthouse_cam_pos;
        // The second move starts from the look point already reached, so the view turns from above
        // the lighthouse toward the mid point without a jump.
        Vector3 to_portal_initial_cam_look_pos = current_look_point;

        while (true)
        {
            time_passed += Time.deltaTime;

            float pos_perc = time_passed / duration;
            pos_perc = pos_perc * pos_perc * pos_perc * (pos_perc * (6f * pos_perc - 15f) + 10f);

            camera_transform.position = Vector3.Lerp(to_portal_initial_cam_pos, final_pos, pos_perc);

            current_look_point = Vector3.Lerp(to_portal_initial_cam_look_pos, final_look_point, pos_perc);
            camera_transform.LookAt(current_look_point);

            yield return null;

            float temp_dist = Vector3.Distance(camera_transform.position, final_pos);
            float temp_look_dist = Vector3.Distance(current_look_point, final_look_point);
            if (temp_dist <= 0.01f && temp_look_dist <= 0.01f)
            {
                camera_transform.position = final_pos;
                camera_transform.LookAt(final_look_point);
                break;
            }
        }

        // Hold on the final view before returning.
        yield return new WaitForSeconds(time_looking_at_object);

        time_passed = 0f;

        while (true)
        {
            time_passed += Time.deltaTime;

            float perc = time_passed / duration;
            perc = perc * perc * perc * (perc * (6f * perc - 15f) + 10f);

            camera_transform.position = Vector3.Lerp(final_pos, index_start_pos, perc);

            current_look_point = Vector3.Lerp(final_look_point, initial_look_point, perc);
            camera_transform.LookAt(current_look_point);

            yield return null;

            float temp_dist = Vector3.Distance(camera_transform.position, index_start_pos);
            float temp_look_dist = Vector3.Distance(current_look_point, initial_look_point);
            if (temp_dist <= 0.01f && temp_look_dist <= 0.01f)
            {
                camera_transform.position = index_start_pos;
                camera_transform.LookAt(initial_look_point);
                break;
            }
        }

        // Released only after the camera is back at its start.
        camera_controller.BlockOrbit = false;
        camera_controller.ChangeState(CAMERA_STATE.NORMAL);
        camera_controller.DoingCamMovementBehaviour = false;

        if (finished_callback != null)
        {
            finished_callback();
        }
    }

    /// <summary>
    /// Same stages as LightHouseRoutine, with three differences. The first view looks above the
    /// player or object 0. The final view is raised 10 units. mid_point_callback runs on reaching
    /// it.
    /// </summary>
    IEnumerator SpecialCamBehaviourRoutine(Vector3 _p, Vector3 _look_point, bool _focus_on_player)
    {
        Vector3 index_start_pos = initial_camera_pos;
        Vector3 final_pos = _p;
        final_pos.y = final_pos.y + 10f;
        Vector3 initial_look_point = Singleton.Instance.CameraController.ActualTarget.GetTargetLookScreen();
        Vector3 final_look_point = _look_point;
        Vector3 current_look_point = initial_look_point;
        float time_passed = 0f;

        Vector3 totem_to_target_dir = transform_list[1].transform.position - transform_list[0].transform.position;
        totem_to_target_dir = totem_to_target_dir.normalized;
        // Cross(up, t) with this flip ends on the same side as LightHouseRoutine's Cross(t, up)
        // with its flip, since both keep the normal that does not point along the camera's
        // forward.
        Vector3 normal = Vector3.Cross(Vector3.up, totem_to_target_dir).normalized;
        Vector3 final_normal = normal;

        // Scene-view ray shown for 5 seconds.
        Debug.DrawRay(transform_list[0].transform.position, normal, Color.black, 5);

        //Check if data is correct if not revert to the correct
        if (Vector3.Dot(camera_transform.forward, normal) > 0)
        {
            final_normal = -normal;
        }
        Vector3 fina_offset_pos = transform_list[0].transform.position;
        fina_offset_pos += final_normal * initial_offset;
        // Height is added after scaling, so here initial_offset_height is used in plain units.
        fina_offset_pos.y += initial_offset_height;
        
        Vector3 final_offset_look_pos;
        if (_focus_on_player)
        {
            // The target is 1.5 units plus initial_height_look_point_over_gameobject above the
            // player, read once when the routine starts; later player movement is not followed.
            final_offset_look_pos = Singleton.Instance.CharacterController.transform.position + Vector3.up * 1.5f + (Vector3.up * initial_height_look_point_over_gameobject);
        }
        else
        {
            final_offset_look_pos = transform_list[0].transform.position + Vector3.up * 1.5f + (Vector3.up * initial_height_look_point_over_gameobject);
        }

        while (true)
        {
            time_passed += Time.deltaTime;

            float pos_perc = time_passed / initial_offset_movement_duration;
            pos_perc = pos_perc * pos_perc * pos_perc * (pos_perc * (6f * pos_perc - 15f) + 10f);

            camera_transform.position = Vector3.Lerp(index_start_pos, fina_offset_pos, pos_perc);

            current_look_point = Vector3.Lerp(initial_look_point, final_offset_look_pos, pos_perc);
            camera_transform.LookAt(current_look_point);

            yield return null;

            float temp_dist = Vector3.Distance(camera_transform.position, fina_offset_pos);
            float temp_look_dist = Vector3.Distance(current_look_point, final_offset_look_pos);
            if (temp_dist <= 0.01f && temp_look_dist <= 0.01f)
            {
                camera_transform.position = fina_offset_pos;
                camera_transform.LookAt(final_offset_look_pos);
                break;
            }
        }

        //First part is done, next wait for set period of time then move to the second point.
        yield return new WaitForSeconds(time_looking_over_initial_gameobject);

        // Unlike in LightHouseRoutine, this callback runs after the short hold.
        if (callback_after_looking_over_lh != null)
        {
            callback_after_looking_over_lh();
        }

        //Second part move to the second gameobject.
        time_passed = 0f;
        //We need to asign new index variables since the camera is now at a different pos.
        Vector3 to_portal_initial_cam_pos = fina_offset_pos;
        Vector3 to_portal_initial_cam_look_pos = current_look_point;
        while (true)
        {
            time_passed += Time.deltaTime;

            float pos_perc = time_passed / duration;
            pos_perc = pos_perc * pos_perc * pos_perc * (pos_perc * (6f * pos_perc - 15f) + 10f);

            camera_transform.position = Vector3.Lerp(to_portal_initial_cam_pos, final_pos, pos_perc);

            current_look_point = Vector3.Lerp(to_portal_initial_cam_look_pos, final_look_point, pos_perc);
            camera_transform.LookAt(current_look_point);

            yield return null;

            float temp_dist = Vector3.Distance(camera_transform.position, final_pos);
            float temp_look_dist = Vector3.Distance(current_look_point, final_look_point);
            if (temp_dist <= 0.01f && temp_look_dist <= 0.01f)
            {
                camera_transform.position = final_pos;
                camera_transform.LookAt(final_look_point);
                break;
            }
        }

        // Runs on reaching the final view, before the hold.
        if (mid_point_callback != null)
        {
            mid_point_callback();
        }

        //Look at the target for some time.
        yield return new WaitForSeconds(time_looking_at_object);

        time_passed = 0f;

        while (true)
        {
            time_passed += Time.deltaTime;

            float perc = time_passed / duration;
            perc = perc * perc * perc * (perc * (6f * perc - 15f) + 10f);

            camera_transform.position = Vector3.Lerp(final_pos, index_start_pos, perc);

            current_look_point = Vector3.Lerp(final_look_point, initial_look_point, perc);
            camera_transform.LookAt(current_look_point);

            yield return null;

            float temp_dist = Vector3.Distance(camera_transform.position, index_start_pos);
            float temp_look_dist = Vector3.Distance(current_look_point, initial_look_point);
            if (temp_dist <= 0.01f && temp_look_dist <= 0.01f)
            {
                camera_transform.position = index_start_pos;
                camera_transform.LookAt(initial_look_point);
                break;
            }
        }

        // Released only after the camera is back at its start, then the finished callback runs.
        camera_controller.BlockOrbit = false;
        camera_controller.ChangeState(CAMERA_STATE.NORMAL);
        camera_controller.DoingCamMovementBehaviour = false;

        if (finished_callback != null)
        {
            finished_callback();
        }
    }

    /// <summary>
    /// Written by each entry method just before its routine starts. Every routine returns the
    /// camera to it.
    /// </summary>
    Vector3 initial_camera_pos;
    /// <summary>
    /// Camera settings loaded on demand.
    /// </summary>
    SCamBehaviourSettings cam_behaviour = null;

    /// <summary>
    /// Setting new values from the behaviour settings.
    /// </summary>
    void SetNewSettings(SCamBehaviourSettings _s)
    {
        // Copies nine tunable fields from the asset; they keep these values until the next call.
        time_looking_at_object = _s.time_looking_at_object;
        duration = _s.duration;
        initial_offset_movement_duration = _s.initial_offset_movement_duration;
        degrees_offset = _s.degrees_offset;
        dist_back = _s.dist_back;
        initial_offset = _s.initial_offset;
        initial_offset_height = _s.initial_offset_height;
        time_looking_over_initial_gameobject = _s.time_looking_over_initial_gameobject;
        initial_height_look_point_over_gameobject = _s.initial_height_look_point_over_gameobject;
    }
}
