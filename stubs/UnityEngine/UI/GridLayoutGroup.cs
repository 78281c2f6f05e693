// Stand-in for UnityEngine.UI.GridLayoutGroup: in its LateUpdate each frame (Unity lays out at the
// canvas update, late in the frame) it places its active RectTransform children in 100x100 cells, row
// by row from the upper left of its own rectangle, with constraintCount columns (FixedColumnCount) or
// rows (FixedRowCount), or as many columns as fit (Flexible). No padding or spacing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1,
            FixedRowCount = 2
        }

        static readonly Vector2 CELL = new Vector2(100f, 100f);

        public Constraint constraint { get; set; }

        public int constraintCount { get; set; } = 2;

        void LateUpdate()
        {
            RectTransform self = transform as RectTransform;
            if ((object)self == null) return;
            int count = 0;
            foreach (Transform child in transform)
                if (child is RectTransform && child.gameObject.activeSelf) count++;
            if (count == 0) return;
            Rect r = self.rect;
            int columns;
            if (constraint == Constraint.FixedColumnCount) columns = Mathf.Max(1, constraintCount);
            else if (constraint == Constraint.FixedRowCount) columns = Mathf.Max(1, Mathf.CeilToInt(count / (float)Mathf.Max(1, constraintCount)));
            else columns = Mathf.Max(1, Mathf.FloorToInt(r.width / CELL.x + 0.001f));
            int i = 0;
            foreach (Transform child in transform)
            {
                RectTransform rt = child as RectTransform;
                if ((object)rt == null || !child.gameObject.activeSelf) continue;
                int column = i % columns;
                int row = i / columns;
                rt.anchorMin = new Vector2(0f, 1f);
                rt.anchorMax = new Vector2(0f, 1f);
                rt.sizeDelta = CELL;
                rt.anchoredPosition = new Vector2((column + 0.5f) * CELL.x, -(row + 0.5f) * CELL.y);
                i++;
            }
        }
    }
}
