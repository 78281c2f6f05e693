// Stand-in for the A* Pathfinding Project's AstarPath component (the scene's one graph). There is
// no scanned grid: every query reads the plain physics at the point asked. A node is walkable where
// a ray down, from 2 units above the point to 10 units below it, hits a non-trigger collider on a
// ground layer (IslandTerrain, Walkable, WalkableCantPlaceObjects); the node lies at the hit point
// (or at the point itself when unwalkable). All walkable nodes form one area (Area 1), unwalkable
// ones have Area 0; obstacles standing on the ground are not tested. A path (ABPath, Seeker) is the
// straight line from the start node to the end node through a node each unit, with error set when
// either end is unwalkable; it is returned to its callback in this component's next Update, as A*
// returns paths a frame or more later. UpdateGraphs and Scan (for the game's SAstarpathManager after
// it moves boxes or the graph's bounds) have nothing to redo, since nothing is cached.
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    private const float RayStartAbove = 2f;
    private const float RayLength = 12f;

    public static AstarPath active;

    private static readonly List<Path> pending = new List<Path>();

    private static int groundMask = -1;

    static AstarPath()
    {
        Host.Resetting += () =>
        {
            active = null;
            pending.Clear();
        };
    }

    public NNInfo GetNearest(Vector3 position)
    {
        return GetNearest(position, NNConstraint.None);
    }

    public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
    {
        NNInfo info = new NNInfo();
        GraphNode node = NodeAt(position);
        if (constraint != null)
        {
            if (constraint.constrainWalkability && node.Walkable != constraint.walkable)
            {
                return info;
            }
            if (constraint.constrainArea && constraint.area >= 0 && node.Area != (uint)constraint.area)
            {
                return info;
            }
        }
        info.node = node;
        info.position = node.position;
        return info;
    }

    public static void StartPath(Path path, bool pushToFront = false)
    {
        if (active == null)
        {
            throw new InvalidOperationException("No AstarPath object in the scene");
        }
        path.Calculate();
        if (pushToFront)
        {
            pending.Insert(0, path);
        }
        else
        {
            pending.Add(path);
        }
    }

    public void UpdateGraphs(Bounds bounds)
    {
    }

    public void Scan()
    {
    }

    internal static GraphNode NodeAt(Vector3 position)
    {
        if (groundMask == -1)
        {
            groundMask = LayerMask.GetMask(new string[] { "IslandTerrain", "Walkable", "WalkableCantPlaceObjects" });
        }
        RaycastHit hit;
        Vector3 origin = position + Vector3.up * RayStartAbove;
        if (Physics.Raycast(origin, Vector3.down, out hit, RayLength, groundMask, QueryTriggerInteraction.Ignore))
        {
            return new GraphNode(true, 1, hit.point);
        }
        return new GraphNode(false, 0, position);
    }

    private void Awake()
    {
        active = this;
    }

    private void Update()
    {
        if (active != this)
        {
            return;
        }
        Path[] done = pending.ToArray();
        pending.Clear();
        foreach (Path path in done)
        {
            path.Return();
        }
    }

    private void OnDestroy()
    {
        if (active == this)
        {
            active = null;
            pending.Clear();
        }
    }
}
