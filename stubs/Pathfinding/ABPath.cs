// Stand-in for Pathfinding.ABPath: a path from one point to another. It is the straight line from
// the walkable node below the start to the one below the end, with a point at each node on the way
// (one a unit, as a grid graph's path lists its nodes); error when either end is not walkable
// (see AstarPath).
using UnityEngine;

namespace Pathfinding
{
    public class ABPath : Path
    {
        private Vector3 startPoint;
        private Vector3 endPoint;

        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            ABPath path = new ABPath();
            path.startPoint = start;
            path.endPoint = end;
            path.callback = callback;
            return path;
        }

        internal override void Calculate()
        {
            vectorPath.Clear();
            GraphNode startNode = AstarPath.NodeAt(startPoint);
            GraphNode endNode = AstarPath.NodeAt(endPoint);
            if (!startNode.Walkable || !endNode.Walkable)
            {
                error = true;
                return;
            }
            error = false;
            vectorPath.Add(startNode.position);
            int steps = Mathf.FloorToInt(Vector3.Distance(startNode.position, endNode.position));
            for (int i = 1; i < steps; i++)
            {
                vectorPath.Add(AstarPath.NodeAt(Vector3.Lerp(startNode.position, endNode.position, (float)i / steps)).position);
            }
            vectorPath.Add(endNode.position);
        }
    }
}
