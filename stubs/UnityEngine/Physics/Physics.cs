// Stand-in for UnityEngine.Physics, the queries: Raycast, RaycastAll, OverlapSphere, OverlapBox,
// OverlapCapsule, CheckBox, CheckCapsule and IgnoreCollision. They answer from the enabled colliders of
// active objects, as their world boxes (MeshCollider: its triangles), filtered by layer mask and by
// QueryTriggerInteraction (triggers are hit unless told to ignore them). A ray that starts inside a
// box does not hit it. The step (bodies and contact messages) is in PhysicsSimulation.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        internal const int IgnoreRaycastLayer = 1 << 2;
        internal const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        internal const int AllLayers = ~0;

        /// <summary>
        /// Gravity and the trigger setting are internal fields here, whereas Unity exposes
        /// Physics.gravity and Physics.queriesHitTriggers as public properties; the starting values
        /// match Unity's defaults.
        /// </summary>
        internal static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static bool queriesHitTriggers = true;
        internal const float CONTACT_OFFSET = 0.01f;

        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly HashSet<long> ignored_pairs = new HashSet<long>();

        static Physics()
        {
            Host.Resetting += Reset;
        }

        static void Reset()
        {
            colliders.Clear();
            bodies.Clear();
            ignored_pairs.Clear();
            contacts.Clear();
        }

        internal static void Register(Collider _collider) { colliders.Add(_collider); }

        internal static void Register(Rigidbody _body) { bodies.Add(_body); }

        // Calls _action for each live collider on the layers of _layerMask that the trigger rule lets in.
        static void ForEachLive(int _layerMask, QueryTriggerInteraction _triggers, Action<Collider> _action)
        {
            bool triggers = _triggers == QueryTriggerInteraction.Collide || _triggers == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
            int dead = 0;
            int count = colliders.Count;
            for (int i = 0; i < count; i++)
            {
                Collider c = colliders[i];
                if (c.destroyed)
                {
                    dead++;
                    continue;
                }
                GameObject go = c.gameObject;
                if ((object)go == null || (_layerMask & (1 << go.layer)) == 0 || c.isTrigger && !triggers || !c.Live) continue;
                _action(c);
            }
            if (dead > 256) Compact();
        }

        static void Compact()
        {
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
        }

        // ---------------- rays ----------------

        public static bool Raycast(Vector3 _origin, Vector3 _direction, float _maxDistance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers, QueryTriggerInteraction _queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(_origin, _direction, out hit, _maxDistance, _layerMask, _queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 _origin, Vector3 _direction, out RaycastHit _hitInfo, float _maxDistance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers, QueryTriggerInteraction _queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(_origin, _direction, _maxDistance, _layerMask, _queryTriggerInteraction, true);
            _hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static bool Raycast(Ray _ray, float _maxDistance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers, QueryTriggerInteraction _queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(_ray.origin, _ray.direction, out hit, _maxDistance, _layerMask, _queryTriggerInteraction);
        }

        public static bool Raycast(Ray _ray, out RaycastHit _hitInfo, float _maxDistance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers, QueryTriggerInteraction _queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(_ray.origin, _ray.direction, out _hitInfo, _maxDistance, _layerMask, _queryTriggerInteraction);
        }

        public static RaycastHit[] RaycastAll(Vector3 _origin, Vector3 _direction, float _maxDistance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers, QueryTriggerInteraction _queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // The hits come back sorted nearest first, one per collider. Unity's RaycastAll
            // returns its hits in no set order, so code that works here may rely on an order that
            // Unity does not give.
            return Cast(_origin, _direction, _maxDistance, _layerMask, _queryTriggerInteraction, false).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray _ray, float _maxDistance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers, QueryTriggerInteraction _queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(_ray.origin, _ray.direction, _maxDistance, _layerMask, _queryTriggerInteraction);
        }

        // The hits along a ray, nearest first (one per collider); only the nearest when _nearestOnly.
        static List<RaycastHit> Cast(Vector3 _origin, Vector3 _direction, float _maxDistance, int _layerMask, QueryTriggerInteraction _triggers, bool _nearestOnly)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            float length = _direction.magnitude;
            if (length < 1e-12f || float.IsNaN(length) || _maxDistance < 0f) return hits;
            Vector3 dir = _direction / length;
            float reach = _maxDistance;
            ForEachLive(_layerMask, _triggers, c =>
            {
                float distance;
                Vector3 normal;
                if (!c.RayHit(_origin, dir, reach, out distance, out normal)) return;
                RaycastHit hit = new RaycastHit(c, _origin + dir * distance, normal, distance);
                if (_nearestOnly)
                {
                    hits.Clear();
                    reach = distance;
                }
                hits.Add(hit);
            });
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // ---------------- overlaps ----------------

        public static Collider[] OverlapSphere(Vector3 _position, float _radius, int _layerMask = AllLayers, QueryTriggerInteraction _queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap(_layerMask, _queryTriggerInteraction, c => c.OverlapsSphere(_position, _radius)).ToArray();
        }

        public static Collider[] OverlapBox(Vector3 _center, Vector3 _halfExtents, Quaternion _orientation, int _layerMask = AllLayers, QueryTriggerInteraction _queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3[] axes = Axes(_orientation);
            return Overlap(_layerMask, _queryTriggerInteraction, c => c.OverlapsOrientedBox(_center, Abs(_halfExtents), axes)).ToArray();
        }

        public static int OverlapBoxNonAlloc(Vector3 _center, Vector3 _halfExtents, Collider[] _results, Quaternion _orientation, int _mask = AllLayers, QueryTriggerInteraction _queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Collider[] found = OverlapBox(_center, _halfExtents, _orientation, _mask, _queryTriggerInteraction);
            int count = Math.Min(found.Length, _results.Length);
            Array.Copy(found, _results, count);
            return count;
        }

        public static Collider[] OverlapCapsule(Vector3 _point0, Vector3 _point1, float _radius, int _layerMask = AllLayers, QueryTriggerInteraction _queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap(_layerMask, _queryTriggerInteraction, c => c.OverlapsCapsule(_point0, _point1, _radius)).ToArray();
        }

        public static bool CheckBox(Vector3 _center, Vector3 _halfExtents, Quaternion _orientation = default(Quaternion), int _layermask = DefaultRaycastLayers, QueryTriggerInteraction _queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return OverlapBox(_center, _halfExtents, _orientation, _layermask, _queryTriggerInteraction).Length > 0;
        }

        public static bool CheckCapsule(Vector3 _start, Vector3 _end, float _radius, int _layermask = DefaultRaycastLayers, QueryTriggerInteraction _queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return OverlapCapsule(_start, _end, _radius, _layermask, _queryTriggerInteraction).Length > 0;
        }

        static List<Collider> Overlap(int _layerMask, QueryTriggerInteraction _triggers, Func<Collider, bool> _test)
        {
            List<Collider> found = new List<Collider>();
            ForEachLive(_layerMask, _triggers, c =>
            {
                if (_test(c)) found.Add(c);
            });
            return found;
        }

        static Vector3[] Axes(Quaternion _rotation)
        {
            // A default (all zero) quaternion stands for no rotation.
            if (_rotation.x == 0f && _rotation.y == 0f && _rotation.z == 0f && _rotation.w == 0f) _rotation = Quaternion.identity;
            return new[] { (_rotation * Vector3.right).normalized, (_rotation * Vector3.up).normalized, (_rotation * Vector3.forward).normalized };
        }

        static Vector3 Abs(Vector3 _v) { return new Vector3(Math.Abs(_v.x), Math.Abs(_v.y), Math.Abs(_v.z)); }

        // ---------------- pairs ----------------

        public static void IgnoreCollision(Collider _collider1, Collider _collider2, bool _ignore = true)
        {
            if ((object)_collider1 == null || (object)_collider2 == null) return;
            long key = PairKey(_collider1, _collider2);
            if (_ignore) ignored_pairs.Add(key);
            else ignored_pairs.Remove(key);
        }

        internal static bool Ignored(Collider _a, Collider _b)
        {
            return ignored_pairs.Count > 0 && ignored_pairs.Contains(PairKey(_a, _b));
        }

        static long PairKey(Collider _a, Collider _b)
        {
            long a = (uint)_a.GetInstanceID();
            long b = (uint)_b.GetInstanceID();
            return a < b ? (a << 32) | b : (b << 32) | a;
        }
    }
}
