// Stand-in for UnityEngine.RenderTexture: a render target of a size; GetTemporary hands out (and
// ReleaseTemporary takes back) pooled targets. Nothing is drawn into it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> pool = new List<RenderTexture>();

        RenderTexture() { }

        internal RenderTexture(int _width, int _height, int _depth)
        {
            texture_width = _width;
            texture_height = _height;
            depth = _depth;
        }

        internal int depth { get; set; }

        // Frees the (absent) GPU copy; the texture stays usable, as in Unity.
        public void Release() { }

        public static RenderTexture GetTemporary(int _width, int _height, int _depthBuffer)
        {
            for (int i = 0; i < pool.Count; i++)
            {
                RenderTexture rt = pool[i];
                if (rt && rt.width == _width && rt.height == _height && rt.depth == _depthBuffer)
                {
                    pool.RemoveAt(i);
                    return rt;
                }
            }
            return new RenderTexture(_width, _height, _depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture _temp)
        {
            if (_temp && !pool.Contains(_temp)) pool.Add(_temp);
        }
    }
}
