/*
 * Holds one candidate clamp position together with its priority, which defaults to 10.
 */
using UnityEngine;

public class SClampWaterRayPositionObject
{
    public Vector3 pos;
    public int     priority = 10;

    public SClampWaterRayPositionObject(Vector3 _p, int _priority = 10) {
        pos = _p;
        priority = _priority;
    }
}
