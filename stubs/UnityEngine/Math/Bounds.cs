// Stand-in for UnityEngine.Bounds: an axis-aligned box kept as center and extents (Contains is inclusive).
namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 m_center;
        Vector3 m_extents;

        public Bounds(Vector3 _center, Vector3 _size)
        {
            m_center = _center;
            m_extents = _size * 0.5f;
        }

        public Vector3 center { get { return m_center; } set { m_center = value; } }
        /// <summary>
        /// Read-only in this stub, unlike Unity's Bounds, whose extents can also be set.
        /// </summary>
        public Vector3 extents { get { return m_extents; } }
        public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
        public Vector3 min { get { return m_center - m_extents; } }
        public Vector3 max { get { return m_center + m_extents; } }

        public void SetMinMax(Vector3 _min, Vector3 _max)
        {
            m_extents = (_max - _min) * 0.5f;
            m_center = _min + m_extents;
        }

        public void Encapsulate(Vector3 _point)
        {
            SetMinMax(Vector3.Min(min, _point), Vector3.Max(max, _point));
        }

        public void Encapsulate(Bounds _bounds)
        {
            Encapsulate(_bounds.m_center - _bounds.m_extents);
            Encapsulate(_bounds.m_center + _bounds.m_extents);
        }

        public bool Contains(Vector3 _point)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return _point.x >= lo.x && _point.x <= hi.x && _point.y >= lo.y && _point.y <= hi.y && _point.z >= lo.z && _point.z <= hi.z;
        }

        public override string ToString()
        {
            return "Center: " + m_center + ", Extents: " + m_extents;
        }
    }
}
