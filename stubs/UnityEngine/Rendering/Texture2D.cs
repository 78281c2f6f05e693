// Stand-in for UnityEngine.Texture2D: keeps real pixels (row 0 at the bottom, as in Unity). LoadImage
// decodes PNG/JPG through StbImageSharp; EncodeToJPG encodes through StbImageWriteSharp.
// Nothing is rendered, so ReadPixels fills the rectangle with plain grey.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        Color[] pixels;

        Texture2D() : this(2, 2) { }

        public Texture2D(int _width, int _height)
        {
            Resize(_width, _height);
        }

        // Every format keeps full RGBA pixels here; no mipmaps are made.
        public Texture2D(int _width, int _height, TextureFormat _format, bool _mipChain) : this(_width, _height) { }

        void Resize(int _width, int _height)
        {
            texture_width = Math.Max(0, _width);
            texture_height = Math.Max(0, _height);
            pixels = new Color[texture_width * texture_height];
            // Unity leaves a new texture's pixels undefined; here they start white.
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color(1f, 1f, 1f, 1f);
        }

        /// <summary>
        /// GetPixel is private in this stub, while Unity's Texture2D makes it public. Outside code
        /// here can read pixels only through GetPixelBilinear.
        /// </summary>
        Color GetPixel(int _x, int _y)
        {
            if (pixels.Length == 0) return new Color(0f, 0f, 0f, 0f);
            _x = Wrap(_x, texture_width);
            _y = Wrap(_y, texture_height);
            return pixels[_y * texture_width + _x];
        }

        int Wrap(int _v, int _size)
        {
            if (wrapMode == TextureWrapMode.Clamp) return Math.Min(Math.Max(_v, 0), _size - 1);
            int m = _v % _size;
            return m < 0 ? m + _size : m;
        }

        public Color GetPixelBilinear(float _u, float _v)
        {
            if (pixels.Length == 0) return new Color(0f, 0f, 0f, 0f);
            float x = _u * texture_width - 0.5f;
            float y = _v * texture_height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color a = Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color b = Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Lerp(a, b, fy);
        }

        static Color Lerp(Color _a, Color _b, float _t)
        {
            return new Color(_a.r + (_b.r - _a.r) * _t, _a.g + (_b.g - _a.g) * _t, _a.b + (_b.b - _a.b) * _t, _a.a + (_b.a - _a.a) * _t);
        }

        public void SetPixel(int _x, int _y, Color _color)
        {
            if (_x < 0 || _y < 0 || _x >= texture_width || _y >= texture_height) return;
            pixels[_y * texture_width + _x] = _color;
        }

        /// <summary>
        /// Apply does nothing in this stub because the pixels live only in memory. In Unity, Apply
        /// uploads the changed pixels to the GPU, and SetPixel changes are not drawn until it is
        /// called.
        /// </summary>
        public void Apply() { }

        public void ReadPixels(Rect _source, int _destX, int _destY)
        {
            Color fill = new Color(0.5f, 0.5f, 0.5f, 1f);
            int w = (int)_source.width, h = (int)_source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    SetPixel(_destX + x, _destY + y, fill);
        }

        // ---- image files ----

        public bool LoadImage(byte[] _data)
        {
            if (_data == null || _data.Length == 0) return false;
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(_data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (image == null) return false;
            Resize(image.Width, image.Height);
            byte[] d = image.Data;
            for (int y = 0; y < texture_height; y++)
            {
                int row = texture_height - 1 - y;
                for (int x = 0; x < texture_width; x++)
                {
                    int i = (row * texture_width + x) * 4;
                    pixels[y * texture_width + x] = new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f);
                }
            }
            return true;
        }

        byte[] Bytes(int _components)
        {
            byte[] d = new byte[texture_width * texture_height * _components];
            for (int y = 0; y < texture_height; y++)
            {
                int row = texture_height - 1 - y;
                for (int x = 0; x < texture_width; x++)
                {
                    Color c = pixels[y * texture_width + x];
                    int i = (row * texture_width + x) * _components;
                    d[i] = ToByte(c.r);
                    d[i + 1] = ToByte(c.g);
                    d[i + 2] = ToByte(c.b);
                    if (_components == 4) d[i + 3] = ToByte(c.a);
                }
            }
            return d;
        }

        static byte ToByte(float _v) { return (byte)Math.Round(Math.Min(Math.Max(_v, 0f), 1f) * 255f); }

        // Unity's default quality is 75.
        public byte[] EncodeToJPG()
        {
            using (MemoryStream s = new MemoryStream())
            {
                new ImageWriter().WriteJpg(Bytes(3), texture_width, texture_height, StbImageWriteSharp.ColorComponents.RedGreenBlue, s, 75);
                return s.ToArray();
            }
        }
    }
}
