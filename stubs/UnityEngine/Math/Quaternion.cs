// Stand-in for UnityEngine.Quaternion: unit quaternion rotations with Unity's conventions (left-handed,
// degrees, Euler angles applied Z then X then Y, == true when the dot product exceeds 0.999999).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion : IEquatable<Quaternion>
    {
        const float kEpsilon = 0.000001f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float _x, float _y, float _z, float _w)
        {
            x = _x;
            y = _y;
            z = _z;
            w = _w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// <summary>
        /// Unity's eulerAngles can be both read and set, but this stub has only a getter, so
        /// assigning to eulerAngles does not compile here.
        /// </summary>
        public Vector3 eulerAngles
        {
            get { return ToEuler(this); }
        }

        /// <summary>
        /// Unity's Quaternion.Dot is public, but this stub keeps it private, so callers outside
        /// this struct cannot use Quaternion.Dot.
        /// </summary>
        static float Dot(Quaternion _a, Quaternion _b)
        {
            return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z + _a.w * _b.w;
        }

        public static Quaternion Inverse(Quaternion _q)
        {
            float sqr = Dot(_q, _q);
            if (sqr <= 0f)
            {
                return identity;
            }
            return new Quaternion(-_q.x / sqr, -_q.y / sqr, -_q.z / sqr, _q.w / sqr);
        }

        /// <summary>
        /// Unity exposes Quaternion.Normalize publicly and has a normalized property, but this stub
        /// keeps Normalize private and has no normalized property.
        /// </summary>
        static Quaternion Normalize(Quaternion _q)
        {
            float mag = (float)Math.Sqrt(Dot(_q, _q));
            if (mag < float.Epsilon)
            {
                return identity;
            }
            return new Quaternion(_q.x / mag, _q.y / mag, _q.z / mag, _q.w / mag);
        }

        public static Quaternion AngleAxis(float _angle, Vector3 _axis)
        {
            Vector3 axis = _axis.normalized;
            if (axis.sqrMagnitude == 0f)
            {
                return identity;
            }
            double half = _angle * Mathf.Deg2Rad * 0.5;
            float s = (float)Math.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        public static Quaternion Euler(float _x, float _y, float _z)
        {
            Quaternion qx = AngleAxis(_x, Vector3.right);
            Quaternion qy = AngleAxis(_y, Vector3.up);
            Quaternion qz = AngleAxis(_z, Vector3.forward);
            return qy * qx * qz;
        }

        public static Quaternion Euler(Vector3 _euler)
        {
            return Euler(_euler.x, _euler.y, _euler.z);
        }

        // Reads the rotation as Ry(y) * Rx(x) * Rz(z) and returns the angles in 0..360.
        static Vector3 ToEuler(Quaternion _q)
        {
            Quaternion q = Normalize(_q);
            float m02 = 2f * (q.x * q.z + q.w * q.y);
            float m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
            float m10 = 2f * (q.x * q.y + q.w * q.z);
            float m11 = 1f - 2f * (q.x * q.x + q.z * q.z);
            float m12 = 2f * (q.y * q.z - q.w * q.x);
            float m00 = 1f - 2f * (q.y * q.y + q.z * q.z);
            float m20 = 2f * (q.x * q.z - q.w * q.y);
            double ex;
            double ey;
            double ez;
            if (Math.Abs(m12) < 0.999999f)
            {
                ex = Math.Asin(-m12);
                ey = Math.Atan2(m02, m22);
                ez = Math.Atan2(m10, m11);
            }
            else
            {
                // Looking straight up or down: y and z turn about the same axis, so z is taken as 0.
                ex = m12 < 0f ? Math.PI * 0.5 : -Math.PI * 0.5;
                ey = Math.Atan2(-m20, m00);
                ez = 0.0;
            }
            return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
        }

        static float WrapDegrees(double _radians)
        {
            float deg = (float)(_radians * (180.0 / Math.PI));
            deg = deg % 360f;
            if (deg < 0f)
            {
                deg += 360f;
            }
            if (deg >= 360f || deg == 0f)
            {
                deg = 0f;
            }
            return deg;
        }

        public static Quaternion LookRotation(Vector3 _forward)
        {
            return LookRotation(_forward, Vector3.up);
        }

        public static Quaternion LookRotation(Vector3 _forward, Vector3 _upwards)
        {
            Vector3 f = _forward.normalized;
            if (f.sqrMagnitude == 0f)
            {
                Debug.Log("Look rotation viewing vector is zero");
                return identity;
            }
            Vector3 r = Vector3.Cross(_upwards, f);
            if (r.sqrMagnitude < 1e-12f)
            {
                // Up is parallel to forward: turn from +Z to forward by the shortest arc.
                return FromToRotation(Vector3.forward, f);
            }
            r = r.normalized;
            Vector3 u = Vector3.Cross(f, r);
            return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
        }

        static Quaternion FromMatrix(float _m00, float _m01, float _m02, float _m10, float _m11, float _m12, float _m20, float _m21, float _m22)
        {
            float trace = _m00 + _m11 + _m22;
            Quaternion q;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                q = new Quaternion((_m21 - _m12) / s, (_m02 - _m20) / s, (_m10 - _m01) / s, 0.25f * s);
            }
            else if (_m00 > _m11 && _m00 > _m22)
            {
                float s = (float)Math.Sqrt(1f + _m00 - _m11 - _m22) * 2f;
                q = new Quaternion(0.25f * s, (_m01 + _m10) / s, (_m02 + _m20) / s, (_m21 - _m12) / s);
            }
            else if (_m11 > _m22)
            {
                float s = (float)Math.Sqrt(1f + _m11 - _m00 - _m22) * 2f;
                q = new Quaternion((_m01 + _m10) / s, 0.25f * s, (_m12 + _m21) / s, (_m02 - _m20) / s);
            }
            else
            {
                float s = (float)Math.Sqrt(1f + _m22 - _m00 - _m11) * 2f;
                q = new Quaternion((_m02 + _m20) / s, (_m12 + _m21) / s, 0.25f * s, (_m10 - _m01) / s);
            }
            return Normalize(q);
        }

        public static Quaternion FromToRotation(Vector3 _from_direction, Vector3 _to_direction)
        {
            Vector3 from = _from_direction.normalized;
            Vector3 to = _to_direction.normalized;
            if (from.sqrMagnitude == 0f || to.sqrMagnitude == 0f)
            {
                return identity;
            }
            float dot = Vector3.Dot(from, to);
            if (dot >= 1f - kEpsilon)
            {
                return identity;
            }
            if (dot <= -1f + kEpsilon)
            {
                Vector3 axis = Vector3.Cross(Vector3.right, from);
                if (axis.sqrMagnitude < 1e-6f)
                {
                    axis = Vector3.Cross(Vector3.up, from);
                }
                return AngleAxis(180f, axis);
            }
            Vector3 c = Vector3.Cross(from, to);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1f + dot));
        }

        public static float Angle(Quaternion _a, Quaternion _b)
        {
            float dot = Math.Min(Math.Abs(Dot(_a, _b)), 1f);
            return dot > 1f - kEpsilon ? 0f : (float)Math.Acos(dot) * 2f * Mathf.Rad2Deg;
        }

        public static Quaternion Lerp(Quaternion _a, Quaternion _b, float _t)
        {
            _t = Mathf.Clamp01(_t);
            float sign = Dot(_a, _b) < 0f ? -1f : 1f;
            Quaternion q = new Quaternion(
                _a.x + (sign * _b.x - _a.x) * _t,
                _a.y + (sign * _b.y - _a.y) * _t,
                _a.z + (sign * _b.z - _a.z) * _t,
                _a.w + (sign * _b.w - _a.w) * _t);
            return Normalize(q);
        }

        public static Quaternion Slerp(Quaternion _a, Quaternion _b, float _t)
        {
            return SlerpUnclamped(_a, _b, Mathf.Clamp01(_t));
        }

        /// <summary>
        /// Unity's Quaternion.SlerpUnclamped is public, but this stub keeps it private, so callers
        /// can reach only the clamped Slerp and RotateTowards.
        /// </summary>
        static Quaternion SlerpUnclamped(Quaternion _a, Quaternion _b, float _t)
        {
            Quaternion a = Normalize(_a);
            Quaternion b = Normalize(_b);
            double dot = Dot(a, b);
            if (dot < 0.0)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            double wa;
            double wb;
            if (dot > 0.9995)
            {
                wa = 1.0 - _t;
                wb = _t;
            }
            else
            {
                double theta = Math.Acos(dot);
                double sin = Math.Sin(theta);
                wa = Math.Sin((1.0 - _t) * theta) / sin;
                wb = Math.Sin(_t * theta) / sin;
            }
            return Normalize(new Quaternion(
                (float)(a.x * wa + b.x * wb),
                (float)(a.y * wa + b.y * wb),
                (float)(a.z * wa + b.z * wb),
                (float)(a.w * wa + b.w * wb)));
        }

        public static Quaternion RotateTowards(Quaternion _from, Quaternion _to, float _max_degrees_delta)
        {
            float angle = Angle(_from, _to);
            if (angle == 0f)
            {
                return _to;
            }
            return SlerpUnclamped(_from, _to, Math.Min(1f, _max_degrees_delta / angle));
        }

        public static Quaternion operator *(Quaternion _a, Quaternion _b)
        {
            return new Quaternion(
                _a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
                _a.w * _b.y + _a.y * _b.w + _a.z * _b.x - _a.x * _b.z,
                _a.w * _b.z + _a.z * _b.w + _a.x * _b.y - _a.y * _b.x,
                _a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
        }

        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            // v + 2w (q x v) + 2 q x (q x v)
            float tx = 2f * (_q.y * _v.z - _q.z * _v.y);
            float ty = 2f * (_q.z * _v.x - _q.x * _v.z);
            float tz = 2f * (_q.x * _v.y - _q.y * _v.x);
            return new Vector3(
                _v.x + _q.w * tx + (_q.y * tz - _q.z * ty),
                _v.y + _q.w * ty + (_q.z * tx - _q.x * tz),
                _v.z + _q.w * tz + (_q.x * ty - _q.y * tx));
        }

        public static bool operator ==(Quaternion _a, Quaternion _b)
        {
            return Dot(_a, _b) > 1f - kEpsilon;
        }

        public static bool operator !=(Quaternion _a, Quaternion _b)
        {
            return !(_a == _b);
        }

        public bool Equals(Quaternion _other)
        {
            return x.Equals(_other.x) && y.Equals(_other.y) && z.Equals(_other.z) && w.Equals(_other.w);
        }

        public override bool Equals(object _other)
        {
            return _other is Quaternion && Equals((Quaternion)_other);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + x.ToString("F1", c) + ", " + y.ToString("F1", c) + ", " + z.ToString("F1", c) + ", " + w.ToString("F1", c) + ")";
        }
    }
}
