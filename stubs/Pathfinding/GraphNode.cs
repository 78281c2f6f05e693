// Stand-in for Pathfinding.GraphNode: one node of the stand-in graph (see AstarPath), with its
// walkability, its area and, for the stand-in's own use, its position.
using UnityEngine;

namespace Pathfinding
{
    public class GraphNode
    {
        internal readonly Vector3 position;

        internal GraphNode(bool walkable, uint area, Vector3 position)
        {
            Walkable = walkable;
            Area = area;
            this.position = position;
        }

        public bool Walkable { get; private set; }

        public uint Area { get; private set; }
    }
}
