// Stand-in for UnityEngine.Collision: what OnCollisionEnter/Stay/Exit receive — the other side's object
// (its body's when it has one, as Unity answers) and the contact points.
namespace UnityEngine
{
    public class Collision
    {
        readonly Collider other;
        readonly ContactPoint[] contact_points;

        internal Collision(Collider _other, ContactPoint[] _contacts)
        {
            other = _other;
            contact_points = _contacts;
        }

        public GameObject gameObject
        {
            get
            {
                Rigidbody body = other.attachedRigidbody;
                return (object)body != null ? body.gameObject : other.gameObject;
            }
        }

        public ContactPoint[] contacts { get { return contact_points; } }
    }
}
