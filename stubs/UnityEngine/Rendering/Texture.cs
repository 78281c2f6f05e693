// Stand-in for UnityEngine.Texture: the base of texture assets; keeps its size and wrap mode.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int texture_width;
        internal int texture_height;

        protected Texture() { }

        public int width { get { return texture_width; } }

        public int height { get { return texture_height; } }

        public TextureWrapMode wrapMode { get; set; }
    }
}
