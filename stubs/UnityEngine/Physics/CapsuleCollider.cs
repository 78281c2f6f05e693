// Stand-in for UnityEngine.CapsuleCollider: keeps center, radius, height and direction (0 X, 1 Y,
// 2 Z axis, local); its world box holds both end spheres of the scaled, rotated capsule.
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
            int axis = Math.Max(0, Math.Min(2, capsule_direction));
            float along = Math.Abs(world_scale[axis]);
            float across = 0f;
            for (int i = 0; i < 3; i++)
                if (i != axis) across = Math.Max(across, Math.Abs(world_scale[i]));
            float r = Math.Abs(capsule_radius) * across;
            float half = Math.Max(Math.Abs(capsule_height) * along * 0.5f, r);
            Vector3 local_axis = Vector3.zero;
            local_axis[axis] = 1f;
            Vector3 c = world_position + world_rotation * Vector3.Scale(world_scale, capsule_center);
            Vector3 d = world_rotation * local_axis * (half - r);
            Vector3 e = new Vector3(Math.Abs(d.x) + r, Math.Abs(d.y) + r, Math.Abs(d.z) + r);
            return new Bounds(c, e * 2f);
        }
    }
}
