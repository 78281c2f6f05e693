/*
 * Orbits this object around world up through where the target stood at Start, at Speed degrees per
 * second.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour
{
    public Transform Target;

    protected Vector3 m_TargetPosition;
    public float               Speed = 1f;

    void Start ()
    {
        m_TargetPosition = Target.position;
    }

    void Update ()
    {
        transform.RotateAround(m_TargetPosition, Vector3.up, Time.deltaTime * Speed);
    }
}
