/*
 * Eases an output rotation toward a target rotation in a coroutine hosted on the camera
 * controller, starting from the input reference's value at construction. While not inverted, the
 * target follows UpdateQuaternionReference and the routine keeps running. Invert retargets it to
 * the product of the other modules' current outputs in the controller's list. Once the output is
 * within 0.1 degrees, the optional callback runs and the module asks the controller to remove it.
 */
using System.Collections;
using UnityEngine;

public class QuaternionOffsetModule
{

    SReferenceTemplate<Quaternion> ref_input_quaternion;
    Quaternion return_quaternion;
    Quaternion initial_rotation;
    Quaternion final_rotation;


    /// <summary>
    /// Handle of the running coroutine, kept so a restart can stop it first; it runs on the camera
    /// controller because this class is not a MonoBehaviour.
    /// </summary>
    IEnumerator quaternion_offset_routine;

    bool inverted = false;

    UnityEngine.Events.UnityAction callback;

    /// <summary>
    /// Speed of lerping for output quaternion of this object
    /// </summary>
    public float speed = 2f;

    public QuaternionOffsetModule(SReferenceTemplate<Quaternion> _input, float _speed = 2f)
    {
        ref_input_quaternion = _input;
        final_rotation = _input.MyReference;
        initial_rotation = Singleton.Instance.CameraController.transform.rotation;

        speed = _speed;

        StartQuaternionRoutine();
    }

    public void StartQuaternionRoutine()
    {
        //In case it's already doing something, stop everything
        if (quaternion_offset_routine != null)
        {
            Singleton.Instance.CameraController.StopCoroutine(quaternion_offset_routine);
            quaternion_offset_routine = null;
        }

        // A new routine starts from the current output, so a restart continues the rotation
        // without a jump.
        quaternion_offset_routine = RotationLogicRoutine();
        Singleton.Instance.CameraController.StartCoroutine(quaternion_offset_routine);
    }

    public Quaternion GetOutputQuaternion()
    {
        return return_quaternion;
    }

    public SReferenceTemplate<Quaternion> GetQuaternionReference()
    {
        return ref_input_quaternion;
    }

    public void FinishOffset()
    {
        Singleton.Instance.CameraController.RemoveQuaternionOffset(this);
    }

    /// <summary>
    /// Update this module's reference Quaternion with a new reference
    /// </summary>
    public void UpdateQuaternionReference(ref Quaternion _quaternion)
    {
        // While inverted, incoming references are ignored so the return target set by Invert is
        // kept.
        if (inverted)
        { }
        else
            final_rotation = _quaternion;
    }

    public void Invert(UnityEngine.Events.UnityAction _callback = null)
    {
        callback = _callback;
        var final_list = Singleton.Instance.CameraController.QuaternionOffsetList;
        var list_count = final_list.Count;
        var new_quat = Quaternion.identity;

        // Composes the outputs of all other modules in list order; with no other module the target
        // stays identity.
        for (int i = 0; i < list_count; i++)
        {
            if (final_list[i] != this)
                new_quat *= final_list[i].GetOutputQuaternion();
        }

        final_rotation = new_quat;
        
        StartQuaternionRoutine();
        // Set after starting the routine, which still sees it because its first closeness check
        // happens only after its first yield.
        inverted = true;
    }

    public IEnumerator RotationLogicRoutine()
    {
        var initial_rot = return_quaternion;

        while (true)
        {
            // Moves a fixed fraction of the remaining angle each frame, e.g. speed 2 at 0.016 s
            // frames gives 0.032, so the output approaches the target ever more slowly.
            initial_rot = Quaternion.Slerp(initial_rot, final_rotation, speed * Time.deltaTime);
            return_quaternion = initial_rot;
            
            yield return null;

            if (Quaternion.Angle(return_quaternion, final_rotation) < 0.1f)
            {
                if (inverted == true)
                {
                    if (callback != null)
                        callback();

                    FinishOffset();
                    break;
                }                    
            }                
        }
    }
}
