// Stand-in for UnityEngine.RectTransform: a Transform with anchors and a size (the pivot stays at the
// centre). The rectangle is worked out from the parent's as Unity does (a parent that is no
// RectTransform counts as a zero-size rectangle, so a root canvas's rectangle is its sizeDelta);
// anchoredPosition is read from and written to localPosition. A later change of the parent's size does
// not move or resize the children.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        Vector2 anchor_min = new Vector2(0.5f, 0.5f);
        Vector2 anchor_max = new Vector2(0.5f, 0.5f);
        Vector2 pivot_point = new Vector2(0.5f, 0.5f);
        Vector2 size_delta = new Vector2(100f, 100f);

        public Vector2 anchorMin
        {
            get { return anchor_min; }
            set { Vector2 keep = anchoredPosition; anchor_min = value; anchoredPosition = keep; }
        }

        public Vector2 anchorMax
        {
            get { return anchor_max; }
            set { Vector2 keep = anchoredPosition; anchor_max = value; anchoredPosition = keep; }
        }

        public Vector2 sizeDelta
        {
            get { return size_delta; }
            set { size_delta = value; }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                Vector3 local = localPosition;
                return new Vector2(local.x - reference.x, local.y - reference.y);
            }
            set
            {
                Vector2 reference = AnchorReference();
                Vector3 local = localPosition;
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, local.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector3(a.x, a.y, localPosition.z);
            }
            set
            {
                anchoredPosition = new Vector2(value.x, value.y);
                Vector3 local = localPosition;
                localPosition = new Vector3(local.x, local.y, value.z);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-pivot_point.x * size.x, -pivot_point.y * size.y, size.x, size.y);
            }
        }

        Vector2 ParentSize()
        {
            RectTransform p = parent as RectTransform;
            return (object)p == null ? Vector2.zero : p.Size();
        }

        Vector2 Size()
        {
            Vector2 parent_size = ParentSize();
            return new Vector2(size_delta.x + (anchor_max.x - anchor_min.x) * parent_size.x,
                               size_delta.y + (anchor_max.y - anchor_min.y) * parent_size.y);
        }

        // The point, in the parent's local space, that anchoredPosition is measured from: the anchors
        // interpolated by the pivot, inside the parent's rectangle.
        Vector2 AnchorReference()
        {
            RectTransform p = parent as RectTransform;
            if ((object)p == null) return Vector2.zero;
            Rect pr = p.rect;
            float ax = anchor_min.x + (anchor_max.x - anchor_min.x) * pivot_point.x;
            float ay = anchor_min.y + (anchor_max.y - anchor_min.y) * pivot_point.y;
            return new Vector2(pr.x + ax * pr.width, pr.y + ay * pr.height);
        }
    }
}
