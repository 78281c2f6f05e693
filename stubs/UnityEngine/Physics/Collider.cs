// Stand-in for UnityEngine.Collider: the base of the collider kinds. Keeps enabled, isTrigger and its
// PhysicMaterial; the physics stand-in sees it as its world axis-aligned box (bounds), kept until the
// transform chain or the shape changes. MeshCollider refines the queries with its triangles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool is_enabled = true;
        PhysicMaterial physic_material;

        // The world pose this collider's box was computed from: each transform up the chain and its
        // local values. Any difference, or a shape change (shape_dirty), recomputes the box.
        struct PoseLink
        {
            public Transform transform;
            public Vector3 position;
            public Quaternion rotation;
            public Vector3 scale;
        }

        PoseLink[] pose = new PoseLink[0];
        internal bool shape_dirty = true;
        Bounds world_bounds;
        internal Vector3 box_min;
        internal Vector3 box_max;
        internal Vector3 world_position;
        internal Quaternion world_rotation = Quaternion.identity;
        internal Vector3 world_scale = Vector3.one;

        public Collider()
        {
            Physics.Register(this);
        }

        // Counts the times it was switched off: a contact that outlives a switch-off ends (Exit) and
        // starts again (Enter), as Unity removes a disabled collider from the scene.
        internal int switched_off;

        public bool enabled
        {
            get { return is_enabled; }
            set
            {
                if (is_enabled && !value) switched_off++;
                is_enabled = value;
            }
        }

        public bool isTrigger { get; set; }

        public PhysicMaterial material
        {
            get { return physic_material; }
            set { physic_material = value; }
        }

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.parent_transform)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if ((object)rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds { get { return WorldBounds(); } }

        // ---------------- physics side ----------------

        /// <summary>Enabled, on an active object of the scene (not a prefab), and not destroyed.</summary>
        internal bool Live
        {
            get { return !destroyed && (object)owner != null && !owner.destroyed && !owner.is_asset && is_enabled && owner.activeInHierarchy; }
        }

        internal Bounds WorldBounds()
        {
            Refresh();
            return world_bounds;
        }

        /// <summary>Brings box_min/box_max (and the world pose) up to date with the transforms.</summary>
        internal void Refresh()
        {
            if (!PoseChanged()) return;
            Transform own = owner.transform;
            int depth = 0;
            for (Transform t = own; (object)t != null; t = t.parent_transform) depth++;
            PoseLink[] links = new PoseLink[depth];
            int i = 0;
            for (Transform t = own; (object)t != null; t = t.parent_transform, i++)
            {
                links[i].transform = t;
                links[i].position = t.localPosition;
                links[i].rotation = t.localRotation;
                links[i].scale = t.localScale;
            }
            pose = links;
            world_position = own.position;
            world_rotation = own.rotation;
            world_scale = own.lossyScale;
            shape_dirty = false;
            world_bounds = ComputeWorldBounds();
            box_min = world_bounds.min;
            box_max = world_bounds.max;
        }

        bool PoseChanged()
        {
            if (shape_dirty) return true;
            PoseLink[] links = pose;
            Transform t = owner.transform;
            for (int i = 0; i < links.Length; i++)
            {
                if ((object)t != links[i].transform) return true;
                Vector3 p = t.localPosition;
                Vector3 p0 = links[i].position;
                if (p.x != p0.x || p.y != p0.y || p.z != p0.z) return true;
                Quaternion r = t.localRotation;
                Quaternion r0 = links[i].rotation;
                if (r.x != r0.x || r.y != r0.y || r.z != r0.z || r.w != r0.w) return true;
                Vector3 s = t.localScale;
                Vector3 s0 = links[i].scale;
                if (s.x != s0.x || s.y != s0.y || s.z != s0.z) return true;
                t = t.parent_transform;
            }
            return (object)t != null;
        }

        /// <summary>The world box of this shape, from world_position, world_rotation and world_scale.</summary>
        internal virtual Bounds ComputeWorldBounds()
        {
            return WorldBox(Vector3.zero, Vector3.one);
        }

        /// <summary>The world axis-aligned box around a local box (center, size) under this collider's pose.</summary>
        internal Bounds WorldBox(Vector3 _center, Vector3 _size)
        {
            Vector3 c = world_position + world_rotation * Vector3.Scale(world_scale, _center);
            Vector3 h = Vector3.Scale(world_scale, _size * 0.5f);
            Vector3[] axes = { world_rotation * Vector3.right, world_rotation * Vector3.up, world_rotation * Vector3.forward };
            Vector3 e = Vector3.zero;
            for (int i = 0; i < 3; i++)
                e[i] = Math.Abs(axes[0][i] * h.x) + Math.Abs(axes[1][i] * h.y) + Math.Abs(axes[2][i] * h.z);
            return new Bounds(c, e * 2f);
        }

        // The shape tests. The plain kinds answer from their world box; MeshCollider from its triangles.

        internal virtual bool RayHit(Vector3 _origin, Vector3 _dir, float _maxDistance, out float _distance, out Vector3 _normal)
        {
            Refresh();
            return PhysicsShapes.RayBox(_origin, _dir, _maxDistance, box_min, box_max, out _distance, out _normal);
        }

        internal virtual bool OverlapsBox(Vector3 _min, Vector3 _max)
        {
            Refresh();
            return PhysicsShapes.BoxesOverlap(box_min, box_max, _min, _max);
        }

        internal virtual bool OverlapsOrientedBox(Vector3 _center, Vector3 _half, Vector3[] _axes)
        {
            Refresh();
            return PhysicsShapes.OrientedBoxOverlapsBox(_center, _half, _axes, box_min, box_max);
        }

        internal virtual bool OverlapsSphere(Vector3 _center, float _radius)
        {
            Refresh();
            Vector3 p = PhysicsShapes.ClosestOnBox(_center, box_min, box_max);
            return (p - _center).sqrMagnitude < _radius * _radius;
        }

        internal virtual bool OverlapsCapsule(Vector3 _p0, Vector3 _p1, float _radius)
        {
            Refresh();
            Vector3 min = box_min;
            Vector3 max = box_max;
            return PhysicsShapes.SegmentDistance(_p0, _p1, p => PhysicsShapes.ClosestOnBox(p, min, max)) < _radius;
        }

        /// <summary>The highest surface of this collider under the x/z rectangle of [min, max] that is no
        /// higher than _ceiling, for a body coming to rest on it.</summary>
        internal virtual bool SupportUnder(Vector3 _min, Vector3 _max, float _ceiling, out float _top)
        {
            Refresh();
            _top = box_max.y;
            return box_min.x < _max.x && box_max.x > _min.x && box_min.z < _max.z && box_max.z > _min.z && _top <= _ceiling;
        }

        /// <summary>Contact points where the box [min, max] (the other collider's, grown by the contact
        /// offset) touches this collider; normals point from this collider toward the box.</summary>
        internal virtual void ContactsWith(Vector3 _min, Vector3 _max, List<ContactPoint> _contacts)
        {
            Refresh();
            Vector3 bmin = box_min;
            Vector3 bmax = box_max;
            if (!PhysicsShapes.BoxesOverlap(bmin, bmax, _min, _max)) return;
            Vector3 lo = PhysicsShapes.Max(bmin, _min);
            Vector3 hi = PhysicsShapes.Min(bmax, _max);
            Vector3 other_center = (_min + _max) * 0.5f;
            int axis = 0;
            float least = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float depth = hi[i] - lo[i];
                if (depth < least)
                {
                    least = depth;
                    axis = i;
                }
            }
            Vector3 normal = Vector3.zero;
            normal[axis] = other_center[axis] >= (bmin[axis] + bmax[axis]) * 0.5f ? 1f : -1f;
            _contacts.Add(new ContactPoint(normal));
        }
    }
}
