/*
 * Eases a camera look vector from the controller's current look target toward the direction from
 * the camera to an input point, then, after Invert, back toward zero. The easing advances inside
 * GetOutputVector, so each call steps it by one frame's time. Once it is close enough while
 * inverted, the module asks the camera controller to remove it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;


public class VectorLookDirOffsetModule
{

    public GameObject go;

    SReferenceTemplate<Vector3> ref_input_vector;

    Vector3 ref_look_dir;
    Vector3 final_vector;
    Vector3 my_look_vector;
    Vector3 initial_pos;

    bool inverted = false;
    IEnumerator vector_offset_routine;
    float time_passed = 0;

    //Current velocity, only for SmoothDamp "ref" parameter
    Vector3 velocity = Vector3.zero;
    //Time it takes to reach 63% of its actual position
    float speed = 0.3f;
    //Max speed the object can go, with SmoothDamp
    float max_speed = Mathf.Infinity;

    float time_added = 0;

    bool reached;


    public VectorLookDirOffsetModule(SReferenceTemplate<Vector3> _input, float _time, float _max_speed, GameObject _go)
    {
        time_added = 0;

        go = _go;
        ref_input_vector = _input;
        speed = _time;
        max_speed = _max_speed;

        my_look_vector = Singleton.Instance.CameraController.LookTarget;
        initial_pos = my_look_vector;

        // Direction from the camera to the input point at construction; UpdateVectorReference
        // replaces it later.
        ref_look_dir = ref_input_vector.MyReference - Singleton.Instance.CameraController.transform.position;
    }

    /// <summary>
    /// Applies SmoothDamp to move the output look vector towards its target vector
    /// </summary>
    void CalculateMyVectorPos()
    {
        if (!reached)
        {
            time_added += Time.deltaTime;

            if (!inverted)
            {
                final_vector = ref_look_dir;
                // The smooth time shrinks as time passes, e.g. 0.3 reaches 0 after 0.9 s, so the
                // approach speeds up the longer it takes.
                my_look_vector = Vector3.SmoothDamp(my_look_vector, final_vector, ref velocity, speed - time_added / 3, max_speed);
            }
            else
            {
                final_vector = Vector3.zero;
                my_look_vector = Vector3.SmoothDamp(my_look_vector, final_vector, ref velocity, speed - time_added / 3, max_speed);
            }
        }
        
        // Runs even after reaching. While not inverted, the output is snapped to ref_look_dir on
        // every call, so it then follows reference updates directly; while inverted, the module
        // asks to be removed.
        if (Vector3.Distance(my_look_vector, final_vector) <= 0.01f)
        {
            if (!inverted)
            {
                final_vector = ref_look_dir;
                my_look_vector = final_vector;
            }
            reached = true;
            FinishOffset();
        }
    }

    public Vector3 GetOutputVector()
    {
        CalculateMyVectorPos();

        return my_look_vector;
    }

    /// <summary>
    /// Reset the elapsed time and invert the direction of the offset vector
    /// </summary>
    public void Invert()
    {
        // Restarting time_added gives the return leg the full smooth time again; velocity is kept,
        // so the motion turns around without a jump.
        time_added = 0;
        inverted = true;
        reached = false;
    }

    /// <summary>
    /// Remove this offset
    /// </summary>
    public void FinishOffset()
    {
        if (inverted)
        {
            Singleton.Instance.CameraController.RemoveVectorLookdirOffset(this);
        }
    }

    /// <summary>
    /// Removes the module regardless of direction, unlike FinishOffset.
    /// </summary>
    public void ForceRemove()
    {
        Singleton.Instance.CameraController.RemoveVectorLookdirOffset(this);
    }

    public void UpdateVectorReference(ref Vector3 _vector3, ref float _strength)
    {
        ref_input_vector.MyReference = _vector3;

        // Up to 0.5, the direction is scaled by 2*strength, e.g. 0.25 gives half of it and 0.5 the
        // full direction.
        if (_strength <= 0.5f)
        {
            ref_look_dir = (ref_input_vector.MyReference - Singleton.Instance.CameraController.transform.position) * 2 * _strength;
        }
        else
        {
            // Above 0.5, the clamped result weights the negated initial look target, which is
            // added to the full direction.
            float strength = TGScriptUtils.LinearFormula(0.5f, 0, 1, 1, _strength);
            strength = Mathf.Clamp(strength, 0, 1);

            ref_look_dir = (ref_input_vector.MyReference - Singleton.Instance.CameraController.transform.position) + ((-Singleton.Instance.CameraController.InitialLookTarget) * strength);
        }
        
    }

    public void DrawOffsetVector()
    {
        if (ref_look_dir != Vector3.zero)
        {
            SDebugDraw.Vector(Singleton.Instance.CameraController.transform.position, ref_look_dir, Color.yellow);
        }

        if (my_look_vector != Vector3.zero)
        {
            SDebugDraw.Vector(Singleton.Instance.CameraController.transform.position, my_look_vector, Color.yellow);
        }
        SDebugDraw.Point(my_look_vector, Color.yellow);
    }

}
