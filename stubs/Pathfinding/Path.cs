// Stand-in for Pathfinding.Path: a path request and its result, the points to walk through
// (vectorPath) and whether it failed (error). How it is computed: see AstarPath.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public abstract class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();

        internal OnPathDelegate callback;

        public bool error { get; protected set; }

        internal abstract void Calculate();

        internal void Return()
        {
            if (callback != null)
            {
                callback(this);
            }
        }
    }
}
