// Stand-in for UnityEngine.SphereCollider: keeps center and radius (local); its world box is the
// sphere of radius × the largest scale axis; rays hit the sphere itself.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        Vector3 sphere_center = Vector3.zero;
        float sphere_radius = 0.5f;

        public Vector3 center
        {
            get { return sphere_center; }
            set { sphere_center = value; shape_dirty = true; }
        }

        public float radius
        {
            get { return sphere_radius; }
            set { sphere_radius = value; shape_dirty = true; }
        }

        internal override Bounds ComputeWorldBounds()
        {
            Vector3 c = world_position + world_rotation * Vector3.Scale(world_scale, sphere_center);
            float r = Math.Abs(sphere_radius) * Math.Max(Math.Abs(world_scale.x), Math.Max(Math.Abs(world_scale.y), Math.Abs(world_scale.z)));
            return new Bounds(c, Vector3.one * (2f * r));
        }

        internal override bool RayHit(Vector3 _origin, Vector3 _dir, float _maxDistance, out float _distance, out Vector3 _normal)
        {
            Bounds b = WorldBounds();
            return PhysicsShapes.RayCapsule(_origin, _dir, _maxDistance, b.center, b.center, b.extents.x, out _distance, out _normal);
        }
    }
}
