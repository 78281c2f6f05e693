using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adds box positions around a broken bridge: six fixed offsets plus ground points traced along the
/// wall.
/// </summary>
public class SCustomClampedPosBrokenBridge : SCustomClampedPositionsObject 
{
    // List of positions used to calculate proyection in the walls surrounding the objects.
    List<Vector3> custom_bridge_positions = new List<Vector3>();
    [SerializeField] float raycast_length = 10.0f;

    public override void Start()
    {
        base.Start();
    }

    public override void ManageClampedPositions()
    {
        base.ManageClampedPositions();
    }

    public override void RemoveClampedPositions()
    {
        base.RemoveClampedPositions();
    }

    public override void AddClampedPositions()
    {
        base.AddClampedPositions();
    }

    public override void CalculatePositions()
    {
        // Bridge points are added before the base class adds one per child, so both sets end up in
        // the list.
        GeneratePointsAroundBrokenBridge();

        base.CalculatePositions();        
    }

    private void GeneratePointsAroundBrokenBridge()
    { 
        // This functions generates the points that are used to see where the objects can be placed near those points.
        Vector3 initial_pos = transform.position;
        // One unit up, left, right, forward and back, and half a unit down.
        custom_bridge_positions.Add(initial_pos + transform.up * 1.0f);
        custom_bridge_positions.Add(initial_pos + -transform.right * 1.0f);
        custom_bridge_positions.Add(initial_pos + transform.right * 1.0f);
        custom_bridge_positions.Add(initial_pos + transform.forward * 1.0f);
        custom_bridge_positions.Add(initial_pos + -transform.forward * 1.0f);
        custom_bridge_positions.Add(initial_pos + -transform.up * 0.5f);

        GeneratePointsOnGround();

        for (int i = 0; i < custom_bridge_positions.Count; i++)
        {
            SClampedPosition clamped = new SClampedPosition(custom_bridge_positions[i], transform.rotation, priority, false);
            list_custom_clamped_positions.Add(clamped);
        }
    }

    private Vector3 GetWallReferencePoint()
    {
        // GetWallReferencePoint is used to find the nearest wall, from that point it launches the rays down to find the necessary positions.
        RaycastHit hit_right;
        hit_right = default(RaycastHit);
        // Only looks one unit to the right; with no wall hit, no ground points are added.
        if (Physics.Raycast(transform.position, transform.right, out hit_right, 1.0f, 1 << LayerMask.NameToLayer("IslandTerrain")))
        {
            // Pulls the hit half a unit back off the wall so the downward ray starts over ground.
            return (hit_right.point - transform.right * 0.5f); // Need to substract the position to correct the wall issues.
        }
        else
        {
            return Vector3.zero;
        }
    }

    private void GeneratePointsOnGround()
    {
        Vector3 wallPoint = GetWallReferencePoint();
        // Vector3.zero means no wall was found.
        if (wallPoint == Vector3.zero)
        {
            return;
        }

        LookForPoints(wallPoint);
    }

    private Vector3 RayCastDown(Vector3 _ray_pos)
    {
        // RayCastDown is used to find the terrain position down the position LookForPoints generates.
        Vector3 _ray_pos_corrected = _ray_pos;
        // Starts 0.1 above the point so a ray from a point on the terrain still hits it.
        _ray_pos_corrected.y += 0.1f;
        RaycastHit _hit;
        _hit = default(RaycastHit);
        if (Physics.Raycast(_ray_pos_corrected, Vector3.down, out _hit, raycast_length, 1 << LayerMask.NameToLayer("IslandTerrain")))
        {
            return _hit.point;
        }
        else
        {
            // -99 on every axis means no ground was found; LookForPoints checks only the y value.
            return new Vector3(-99, -99, -99);
        }
    }

    private Vector3 LookForPoints(Vector3 _pos)
    {
        // LookForPoints is the main logic where the RayCastDown is used to find the points in the ground and in which positions to find the terrain.
        Vector3 posResult = RayCastDown(_pos);
        // Stops the recursion when no ground is under the point.
        if (posResult.y == -99f) {return posResult;}

        custom_bridge_positions.Add(posResult);

        if (CheckIfNextRayPosIsPossible(posResult))
        {
            // Steps one unit left each call until a wall blocks the next step or the ground ends.
            return LookForPoints(posResult + -transform.right * 1.0f);
        }
        else
        {
            return new Vector3(-99, -99, -99);
        }   
    }

    private bool CheckIfNextRayPosIsPossible(Vector3 _pos)
    {
        // CheckIfNextRayPosIsPossible is used to check if there is a proyection wall in the next point of the loop.
        RaycastHit _hit;
        _hit = default(RaycastHit);
        if (Physics.Raycast(_pos, -transform.right, out _hit, 1.0f, 1 << LayerMask.NameToLayer("IslandTerrain")))
        {
            return false;
        }

        return true;
    }
}
