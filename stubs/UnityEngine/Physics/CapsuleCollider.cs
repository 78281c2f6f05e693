// Stand-in for UnityEngine.CapsuleCollider: keeps center, radius, height and direction (0 X, 1 Y,
// 2 Z axis, local); its world box holds both end spheres of the scaled, rotated capsule; rays hit the
// capsule itself.
using System;

namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        Vector3 capsule_center = Vector3.zero;
        float capsule_radius = 0.5f;
        float capsule_height = 2f;
        int capsule_direction = 1;

        public Vector3 center
        {
            get { return capsule_center; }
            set { capsule_center = value; shape_dirty = true; }
        }

        public float radius
        {
            get { return capsule_radius; }
            set { capsule_radius = value; shape_dirty = true; }
        }

        public float height
        {
            get { return capsule_height; }
            set { capsule_height = value; shape_dirty = true; }
        }

        public int direction
        {
            get { return capsule_direction; }
            set { capsule_direction = value; shape_dirty = true; }
        }

        internal override Bounds ComputeWorldBounds()
        {
            Vector3 c;
            Vector3 d;
            float r;
            Segment(out c, out d, out r);
            Vector3 e = new Vector3(Math.Abs(d.x) + r, Math.Abs(d.y) + r, Math.Abs(d.z) + r);
            return new Bounds(c, e * 2f);
        }

        internal override bool RayHit(Vector3 _origin, Vector3 _dir, float _maxDistance, out float _distance, out Vector3 _normal)
        {
            Refresh();
            Vector3 c;
            Vector3 d;
            float r;
            Segment(out c, out d, out r);
            return PhysicsShapes.RayCapsule(_origin, _dir, _maxDistance, c - d, c + d, r, out _distance, out _normal);
        }

        // The world capsule: its middle, the half segment between the end spheres' centers, the radius.
        void Segment(out Vector3 _c, out Vector3 _d, out float _r)
        {
            int axis = Math.Max(0, Math.Min(2, capsule_direction));
            float along = Math.Abs(world_scale[axis]);
            float across = 0f;
            for (int i = 0; i < 3; i++)
                if (i != axis) across = Math.Max(across, Math.Abs(world_scale[i]));
            float r = Math.Abs(capsule_radius) * across;
            float half = Math.Max(Math.Abs(capsule_height) * along * 0.5f, r);
            Vector3 local_axis = Vector3.zero;
            local_axis[axis] = 1f;
            _c = world_position + world_rotation * Vector3.Scale(world_scale, capsule_center);
            _d = world_rotation * local_axis * (half - r);
            _r = r;
        }
    }
}
