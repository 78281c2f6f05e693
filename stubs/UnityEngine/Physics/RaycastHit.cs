// Stand-in for UnityEngine.RaycastHit: what a ray query hit (collider, point, face normal, distance);
// transform and rigidbody are the hit body's, else the collider's own transform.
namespace UnityEngine
{
    public struct RaycastHit
    {
        Collider hit_collider;

        internal RaycastHit(Collider _collider, Vector3 _point, Vector3 _normal, float _distance)
        {
            hit_collider = _collider;
            point = _point;
            normal = _normal;
            distance = _distance;
        }

        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        public Collider collider { get { return hit_collider; } }

        public Rigidbody rigidbody { get { return (object)hit_collider == null ? null : hit_collider.attachedRigidbody; } }

        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                if ((object)body != null) return body.transform;
                return (object)hit_collider == null ? null : hit_collider.transform;
            }
        }
    }
}
