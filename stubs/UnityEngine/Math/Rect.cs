// Stand-in for UnityEngine.Rect: a 2D rectangle from x, y, width and height (min edges inclusive, max
// edges exclusive for Contains).
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        float m_x;
        float m_y;
        float m_width;
        float m_height;

        public Rect(float _x, float _y, float _width, float _height)
        {
            m_x = _x;
            m_y = _y;
            m_width = _width;
            m_height = _height;
        }

        public Rect(Vector2 _position, Vector2 _size)
        {
            m_x = _position.x;
            m_y = _position.y;
            m_width = _size.x;
            m_height = _size.y;
        }

        public Rect(Rect _source)
        {
            m_x = _source.m_x;
            m_y = _source.m_y;
            m_width = _source.m_width;
            m_height = _source.m_height;
        }

        /// <summary>
        /// Unity's Rect lets callers set x and y, but here both are get-only, so a rectangle can be
        /// moved only through center, Set or a new Rect.
        /// </summary>
        public float x { get { return m_x; } }
        public float y { get { return m_y; } }
        public float width { get { return m_width; } set { m_width = value; } }
        public float height { get { return m_height; } set { m_height = value; } }

        public Vector2 size
        {
            get { return new Vector2(m_width, m_height); }
        }

        public Vector2 center
        {
            get { return new Vector2(m_x + m_width / 2f, m_y + m_height / 2f); }
            set { m_x = value.x - m_width / 2f; m_y = value.y - m_height / 2f; }
        }

        public void Set(float _x, float _y, float _width, float _height)
        {
            m_x = _x;
            m_y = _y;
            m_width = _width;
            m_height = _height;
        }

        public bool Contains(Vector2 _point)
        {
            return _point.x >= m_x && _point.x < m_x + m_width && _point.y >= m_y && _point.y < m_y + m_height;
        }

        public bool Overlaps(Rect _other)
        {
            return _other.m_x + _other.m_width > m_x && _other.m_x < m_x + m_width
                && _other.m_y + _other.m_height > m_y && _other.m_y < m_y + m_height;
        }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(x:" + m_x.ToString("F2", c) + ", y:" + m_y.ToString("F2", c) + ", width:" + m_width.ToString("F2", c) + ", height:" + m_height.ToString("F2", c) + ")";
        }
    }
}
