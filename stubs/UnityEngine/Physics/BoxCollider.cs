// Stand-in for UnityEngine.BoxCollider: keeps center and size (local); its world box is the rotated,
// scaled box's axis-aligned bounds.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        Vector3 box_center = Vector3.zero;
        Vector3 box_size = Vector3.one;

        public Vector3 center
        {
            get { return box_center; }
            set { box_center = value; shape_dirty = true; }
        }

        public Vector3 size
        {
            get { return box_size; }
            set { box_size = value; shape_dirty = true; }
        }

        internal override Bounds ComputeWorldBounds()
        {
            return WorldBox(box_center, box_size);
        }
    }
}
