using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A point of the route an animal walks in the get-together mission. Points made from a box keep
/// that box (or bridge tile) transform, by which SSideMissionTogether finds them again; the far end
/// of a bridge box also keeps an extra transform, from which the search goes on. Points made from
/// a bare position (route start and end on the terrain) have neither.
/// </summary>
public class STogetherPathPoint
{
    private Vector3 path_pos;
    private bool has_clamped_points;
    private Transform box_transform;
    private Transform extra_transform;

    /// <summary>
    /// Points tied to this one, such as the far end of a bridge box for its near end.
    /// </summary>
    public List<STogetherPathPoint> children_clamped_points = new List<STogetherPathPoint>();

    public STogetherPathPoint(Vector3 _pos)
    {
        path_pos = _pos;
    }

    public STogetherPathPoint(Vector3 _pos, bool _has_clamped_points, Transform _box_transform, Transform _extra_transform)
    {
        path_pos = _pos;
        has_clamped_points = _has_clamped_points;
        box_transform = _box_transform;
        extra_transform = _extra_transform;
    }

    public void SetPos(Vector3 _pos)
    {
        path_pos = _pos;
    }

    public Vector3 GetPathPos()
    {
        return path_pos;
    }

    public Transform GetBoxTransform()
    {
        return box_transform;
    }

    public Transform GetExtraTransform()
    {
        return extra_transform;
    }
}
