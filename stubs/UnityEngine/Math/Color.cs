// Stand-in for UnityEngine.Color: an RGBA color of floats with Unity's named colors and Lerp.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float _r, float _g, float _b, float _a)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }

        public Color(float _r, float _g, float _b)
        {
            r = _r;
            g = _g;
            b = _b;
            a = 1f;
        }

        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
        public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
        public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

        public static Color Lerp(Color _a, Color _b, float _t)
        {
            _t = Mathf.Clamp01(_t);
            return new Color(_a.r + (_b.r - _a.r) * _t, _a.g + (_b.g - _a.g) * _t, _a.b + (_b.b - _a.b) * _t, _a.a + (_b.a - _a.a) * _t);
        }

        // Hue, saturation and value in 0..1 to an opaque color.
        internal static Color FromHSV(float _h, float _s, float _v)
        {
            if (_s <= 0f)
            {
                return new Color(_v, _v, _v, 1f);
            }
            float h = (_h - (float)Math.Floor(_h)) * 6f;
            int sector = (int)Math.Floor(h);
            float f = h - sector;
            float p = _v * (1f - _s);
            float q = _v * (1f - _s * f);
            float t = _v * (1f - _s * (1f - f));
            switch (sector)
            {
                case 0: return new Color(_v, t, p, 1f);
                case 1: return new Color(q, _v, p, 1f);
                case 2: return new Color(p, _v, t, 1f);
                case 3: return new Color(p, q, _v, 1f);
                case 4: return new Color(t, p, _v, 1f);
                default: return new Color(_v, p, q, 1f);
            }
        }

        public static bool operator ==(Color _a, Color _b)
        {
            float r = _a.r - _b.r, g = _a.g - _b.g, b = _a.b - _b.b, a = _a.a - _b.a;
            return r * r + g * g + b * b + a * a < 1e-10f;
        }

        public static bool operator !=(Color _a, Color _b)
        {
            return !(_a == _b);
        }

        public bool Equals(Color _other)
        {
            return r.Equals(_other.r) && g.Equals(_other.g) && b.Equals(_other.b) && a.Equals(_other.a);
        }

        public override bool Equals(object _other)
        {
            return _other is Color && Equals((Color)_other);
        }

        public override int GetHashCode()
        {
            return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "RGBA(" + r.ToString("F3", c) + ", " + g.ToString("F3", c) + ", " + b.ToString("F3", c) + ", " + a.ToString("F3", c) + ")";
        }
    }
}
