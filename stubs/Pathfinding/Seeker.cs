// Stand-in for Pathfinding.Seeker: the component that asks AstarPath for its object's paths. As in
// A*, only its latest path is returned to the callback (a newer request, or the object's
// destruction, drops the older one).
using UnityEngine;

namespace Pathfinding
{
    public class Seeker : MonoBehaviour
    {
        private Path current;

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            ABPath path = ABPath.Construct(start, end, null);
            current = path;
            path.callback = delegate(Path done)
            {
                if (done == current)
                {
                    current = null;
                    if (callback != null)
                    {
                        callback(done);
                    }
                }
            };
            AstarPath.StartPath(path);
            return path;
        }

        public void CancelCurrentPathRequest()
        {
            current = null;
        }

        private void OnDestroy()
        {
            current = null;
        }
    }
}
