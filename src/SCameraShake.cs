/*
 * Jitters the camera for a given time by feeding a random vector into a shared offset reference
 * that the camera controller reads through an offset module. Every shake_rate seconds a new point
 * inside a sphere of radius shake_amount is written; when the time runs out, the module is
 * finished.
 */
using UnityEngine;
using System.Collections;

public class SCameraShake : MonoBehaviour {

    VectorOffsetModule vom;
    SReferenceTemplate<Vector3> ref_vector_offset;
    
    Vector3 offset_shake = Vector3.zero;
    public Vector3 OffsetShake
    {
        get { return offset_shake; }
    }

    SCameraController camera_controller;

    [SerializeField]
    [Range(0.025f, 0.2f)]
    float shake_amount = 0.1f;

    [SerializeField]
    float shake_rate = 0.05f;

    void Start ()
    {
        camera_controller = Singleton.Instance.CameraController;
        // Vector3 is a struct, so the reference gets its own copy; later changes reach the
        // controller only through MyReference.
        ref_vector_offset = new SReferenceTemplate<Vector3>(offset_shake);
    }

    public void Shake(float _time)
    {
        StartCoroutine(ShakeCoroutine(_time));
    }

    IEnumerator ShakeCoroutine(float _time)
    {
        float elapsed_time = 0f;
        float elapsed_change = 0f;

        // Each Shake call adds its own offset and keeps its own module locally, so overlapping
        // shakes each finish their own offset.
        VectorOffsetModule my_vom = camera_controller.AddVectorOffsetCollision(ref_vector_offset);
        vom = my_vom;

        while(true)
        {
            elapsed_time += Time.deltaTime;
            elapsed_change += Time.deltaTime;
            if (elapsed_change >= shake_rate)
            {
                offset_shake = Random.insideUnitSphere * shake_amount;
                ref_vector_offset.MyReference = offset_shake;
                // Resetting to 0 drops the leftover time, e.g. a rate of 0.05 at 60 fps picks a
                // new offset about every 3 frames.
                elapsed_change = 0f;
            }

            if (elapsed_time >= _time)
            {
                offset_shake = Vector3.zero;
                my_vom.FinishOffset();
                break;
            }

            yield return null;
        }
    }
}
