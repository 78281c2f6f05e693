// Stand-in for UnityEngine.ContactPoint: the normal of one collision contact, pointing from the other
// collider toward the one that receives the message.
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal ContactPoint(Vector3 _normal)
        {
            normal = _normal;
        }

        public Vector3 normal { get; }
    }
}
