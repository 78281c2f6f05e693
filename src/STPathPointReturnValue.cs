using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Result of the ray probes around a path point: my_bool is true when anything was hit, ray_hit
/// holds the hits and direction the sides they were found on.
/// </summary>
public class STPathPointReturnValue
{
    [System.Flags]
    public enum TRANSFORM_DIR
    {
        NONE = 0,
        FORWARD = 1 << 0,
        BACK = 1 << 1,
        RIGHT = 1 << 2,
        LEFT = 1 << 3
    }

    public bool my_bool = false;
    public List<RaycastHit> ray_hit = new List<RaycastHit>();
    public TRANSFORM_DIR direction = TRANSFORM_DIR.NONE;
}
