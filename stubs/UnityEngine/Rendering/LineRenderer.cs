// Stand-in for UnityEngine.LineRenderer: keeps its points (in world space, or in its own space when
// useWorldSpace is false); the obsolete SetVertexCount and numPositions set the point count. Its
// bounds enclose the points.
using System;

namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];

        public bool useWorldSpace { get; set; } = true;

        public int numPositions
        {
            get { return points.Length; }
            set { Array.Resize(ref points, Math.Max(0, value)); }
        }

        public void SetVertexCount(int _count) { numPositions = _count; }

        public void SetPosition(int _index, Vector3 _position)
        {
            if (_index < 0 || _index >= points.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            points[_index] = _position;
        }

        internal override Bounds? LocalBounds()
        {
            if (points.Length == 0) return null;
            Bounds b = new Bounds(points[0], Vector3.zero);
            for (int i = 1; i < points.Length; i++) b.Encapsulate(points[i]);
            return b;
        }

        internal override Bounds WorldBounds()
        {
            if (!useWorldSpace || points.Length == 0) return base.WorldBounds();
            return LocalBounds().Value;
        }
    }
}
