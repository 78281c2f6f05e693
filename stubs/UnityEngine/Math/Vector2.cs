// Stand-in for UnityEngine.Vector2: a 2D vector with Unity's operations and its implicit conversions to
// and from Vector3 (z dropped / set to 0).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2 : IEquatable<Vector2>
    {
        const float kEpsilon = 0.00001f;

        public float x;
        public float y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public float sqrMagnitude { get { return x * x + y * y; } }

        public Vector2 normalized
        {
            get
            {
                float mag = magnitude;
                return mag > kEpsilon ? new Vector2(x / mag, y / mag) : zero;
            }
        }

        public void Normalize()
        {
            this = normalized;
        }

        public static float Dot(Vector2 _a, Vector2 _b)
        {
            return _a.x * _b.x + _a.y * _b.y;
        }

        public static float Distance(Vector2 _a, Vector2 _b)
        {
            return (_a - _b).magnitude;
        }

        public static Vector2 Scale(Vector2 _a, Vector2 _b)
        {
            return new Vector2(_a.x * _b.x, _a.y * _b.y);
        }

        /// <summary>
        /// Unity's Vector2 also declares approximate == and !=, unary minus, division and float *
        /// Vector2, but this stub declares none of them, and Equals compares exactly.
        /// </summary>
        public static Vector2 operator +(Vector2 _a, Vector2 _b) { return new Vector2(_a.x + _b.x, _a.y + _b.y); }
        public static Vector2 operator -(Vector2 _a, Vector2 _b) { return new Vector2(_a.x - _b.x, _a.y - _b.y); }
        public static Vector2 operator *(Vector2 _a, float _d) { return new Vector2(_a.x * _d, _a.y * _d); }

        public static implicit operator Vector2(Vector3 _v)
        {
            return new Vector2(_v.x, _v.y);
        }

        public static implicit operator Vector3(Vector2 _v)
        {
            return new Vector3(_v.x, _v.y, 0f);
        }

        public bool Equals(Vector2 _other)
        {
            return x.Equals(_other.x) && y.Equals(_other.y);
        }

        public override bool Equals(object _other)
        {
            return _other is Vector2 && Equals((Vector2)_other);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2);
        }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + x.ToString("F1", c) + ", " + y.ToString("F1", c) + ")";
        }
    }
}
