// Stand-in for UnityEngine.Resolution: a display size.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's, it holds no refresh rate.
    /// </summary>
    public struct Resolution
    {
        private int m_Width;
        private int m_Height;

        public int width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public int height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
    }
}
