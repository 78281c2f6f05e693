// Stand-in for Pathfinding.NNInfo: the answer of AstarPath.GetNearest, the node found (null when
// none meets the constraint) and its position (clampedPosition is the same point).
using UnityEngine;

namespace Pathfinding
{
    public struct NNInfo
    {
        public GraphNode node;
        public Vector3 position;

        public Vector3 clampedPosition
        {
            get { return position; }
        }
    }
}
