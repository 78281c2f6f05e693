/*
 * Turns this transform gradually toward a target transform after each Update, and undoes any step
 * that would take it beyond constraint_angle from its rest local rotation. Awake records the rest
 * pose, the public methods set or release the target and the speed, and the Reset methods restore
 * that pose.
 */
using UnityEngine;

public class SBoneModifier : MonoBehaviour
{
    public Vector3 initial_pos;
    public Quaternion initial_rot;
    private Quaternion initial_local_rot;
    public bool has_to_rotate = true;
    public Transform target_bone;
    public Vector3 pos_to_look;
    public float constraint_angle=90.0f,speed_rotation=1f;
    public float angle_between_origin,angle_to_pos;

    private Quaternion previous_rotation;

    private void Awake()
    {
        initial_pos = transform.position;
        initial_local_rot = transform.localRotation;
        initial_rot = transform.rotation;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    private void LateUpdate()
    {
        if (!has_to_rotate) return;
        if (target_bone != null)
        {
            angle_between_origin = Quaternion.Angle(initial_rot, Quaternion.LookRotation(target_bone.transform.position - this.transform.position));
            previous_rotation = this.transform.rotation;
            // The blend factor is speed_rotation times frame time: at speed 1 and 50 frames per
            // second, each blend covers 2% of the remaining angle.
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.LookRotation(target_bone.transform.position - this.transform.position), speed_rotation * Time.deltaTime);
            // This is measured in local space against the Awake pose, so rotation of the parent
            // does not count toward the limit.
            angle_to_pos = Quaternion.Angle(initial_local_rot, this.transform.localRotation);
            if (angle_to_pos < constraint_angle)
            {
                this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.LookRotation(target_bone.transform.position - this.transform.position), speed_rotation * Time.deltaTime);
            }
            else
            {
                // Past the limit, this frame's turn is undone and the last allowed orientation is
                // kept.
                this.transform.rotation = previous_rotation;
            }
        }
        else if(pos_to_look!=Vector3.zero)
        {
        }
    }

    public void SetTarget(Transform _target)
    {
        this.target_bone = _target;
        has_to_rotate = true;
    }

    public void RotateTo(Transform _target)
    {
        // This snaps at once but leaves has_to_rotate unchanged, so after StopRotating the bone
        // does not keep following.
        this.transform.LookAt(_target);
        target_bone = _target;
    }

    public void RotateTo(Vector3 _target)
    {
        pos_to_look = _target;
        has_to_rotate = true;
    }

    public void StopRotating()
    {
        has_to_rotate = false;
    }

    public void FollowTarget(Transform _target, float _speed)
    {
        target_bone = _target;
        speed_rotation = _speed;
        has_to_rotate = true;
    }

    public void ResetPosition()
    {
        // Restores the world position captured in Awake.
        transform.position = initial_pos;
    }

    public void ResetRotation()
    {
        // The rest pose is restored relative to the parent, so the parent's rotation is respected.
        transform.localRotation = initial_local_rot;
    }

    public void ResetAll()
    {
        ResetPosition();
        ResetRotation();
    }
}
