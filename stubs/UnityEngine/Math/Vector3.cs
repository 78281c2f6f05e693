// Stand-in for UnityEngine.Vector3: a 3D vector with Unity's operations (left-handed, angles in degrees,
// == true within 1e-5 distance).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3 : IEquatable<Vector3>
    {
        const float kEpsilon = 0.00001f;
        const float kEpsilonNormalSqrt = 1e-15f;

        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public Vector3(float _x, float _y)
        {
            x = _x;
            y = _y;
            z = 0f;
        }

        public float this[int _index]
        {
            get
            {
                switch (_index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
            set
            {
                switch (_index)
                {
                    case 0: x = value; break;
                    case 1: y = value; break;
                    case 2: z = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public Vector3 normalized { get { return Normalize(this); } }

        public void Normalize()
        {
            this = Normalize(this);
        }

        public static Vector3 Normalize(Vector3 _value)
        {
            float mag = _value.magnitude;
            return mag > kEpsilon ? _value / mag : zero;
        }

        public static float Dot(Vector3 _a, Vector3 _b)
        {
            return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z;
        }

        public static Vector3 Cross(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
        }

        public static float Distance(Vector3 _a, Vector3 _b)
        {
            return (_a - _b).magnitude;
        }

        public static Vector3 Scale(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z);
        }

        public void Scale(Vector3 _scale)
        {
            x *= _scale.x;
            y *= _scale.y;
            z *= _scale.z;
        }

        /// <summary>
        /// Unity builds Min and Max from Mathf.Min and Mathf.Max, which use plain comparisons, so a
        /// NaN in the first argument yields the other value. This stub uses Math.Min and Math.Max,
        /// where a NaN in either argument gives NaN.
        /// </summary>
        public static Vector3 Min(Vector3 _a, Vector3 _b)
        {
            return new Vector3(Math.Min(_a.x, _b.x), Math.Min(_a.y, _b.y), Math.Min(_a.z, _b.z));
        }

        public static Vector3 Max(Vector3 _a, Vector3 _b)
        {
            return new Vector3(Math.Max(_a.x, _b.x), Math.Max(_a.y, _b.y), Math.Max(_a.z, _b.z));
        }

        public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t)
        {
            _t = Mathf.Clamp01(_t);
            return new Vector3(_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t, _a.z + (_b.z - _a.z) * _t);
        }

        public static float Angle(Vector3 _from, Vector3 _to)
        {
            float denominator = (float)Math.Sqrt(_from.sqrMagnitude * _to.sqrMagnitude);
            if (denominator < kEpsilonNormalSqrt)
            {
                return 0f;
            }
            float dot = Mathf.Clamp(Dot(_from, _to) / denominator, -1f, 1f);
            return (float)Math.Acos(dot) * Mathf.Rad2Deg;
        }

        public static Vector3 ClampMagnitude(Vector3 _vector, float _max_length)
        {
            if (_vector.sqrMagnitude > _max_length * _max_length)
            {
                return _vector.normalized * _max_length;
            }
            return _vector;
        }

        public static Vector3 Project(Vector3 _vector, Vector3 _on_normal)
        {
            float sqr_mag = Dot(_on_normal, _on_normal);
            if (sqr_mag < float.Epsilon)
            {
                return zero;
            }
            return _on_normal * (Dot(_vector, _on_normal) / sqr_mag);
        }

        public static Vector3 Reflect(Vector3 _in_direction, Vector3 _in_normal)
        {
            return -2f * Dot(_in_normal, _in_direction) * _in_normal + _in_direction;
        }

        public static Vector3 MoveTowards(Vector3 _current, Vector3 _target, float _max_distance_delta)
        {
            Vector3 diff = _target - _current;
            float sqr_dist = diff.sqrMagnitude;
            if (sqr_dist == 0f || (_max_distance_delta >= 0f && sqr_dist <= _max_distance_delta * _max_distance_delta))
            {
                return _target;
            }
            return _current + diff / (float)Math.Sqrt(sqr_dist) * _max_distance_delta;
        }

        // Turns the direction of current toward target by at most max_radians_delta and moves its length
        // toward target's by at most max_magnitude_delta.
        public static Vector3 RotateTowards(Vector3 _current, Vector3 _target, float _max_radians_delta, float _max_magnitude_delta)
        {
            float current_mag = _current.magnitude;
            float target_mag = _target.magnitude;
            if (current_mag <= kEpsilon || target_mag <= kEpsilon)
            {
                return MoveTowards(_current, _target, _max_magnitude_delta);
            }
            Vector3 from = _current / current_mag;
            Vector3 to = _target / target_mag;
            float new_mag = Mathf.MoveTowards(current_mag, target_mag, _max_magnitude_delta);
            float dot = Dot(from, to);
            if (dot > 1f - kEpsilon)
            {
                return to * new_mag;
            }
            float angle = (float)Math.Acos(Mathf.Clamp(dot, -1f, 1f));
            Vector3 axis = Cross(from, to);
            if (axis.sqrMagnitude < kEpsilon)
            {
                axis = OrthogonalTo(from);
            }
            float step = Math.Min(_max_radians_delta, angle);
            Vector3 dir = Quaternion.AngleAxis(step * Mathf.Rad2Deg, axis) * from;
            return dir * new_mag;
        }

        // Interpolates direction along the arc and length linearly; t is clamped to 0..1.
        public static Vector3 Slerp(Vector3 _a, Vector3 _b, float _t)
        {
            _t = Mathf.Clamp01(_t);
            float mag_a = _a.magnitude;
            float mag_b = _b.magnitude;
            if (mag_a <= kEpsilon || mag_b <= kEpsilon)
            {
                return Lerp(_a, _b, _t);
            }
            Vector3 from = _a / mag_a;
            Vector3 to = _b / mag_b;
            float mag = mag_a + (mag_b - mag_a) * _t;
            float dot = Dot(from, to);
            if (dot > 1f - kEpsilon)
            {
                return Lerp(from, to, _t).normalized * mag;
            }
            float angle = (float)Math.Acos(Mathf.Clamp(dot, -1f, 1f));
            Vector3 axis = Cross(from, to);
            if (axis.sqrMagnitude < kEpsilon)
            {
                axis = OrthogonalTo(from);
            }
            Vector3 dir = Quaternion.AngleAxis(angle * _t * Mathf.Rad2Deg, axis) * from;
            return dir * mag;
        }

        public static Vector3 SmoothDamp(Vector3 _current, Vector3 _target, ref Vector3 _current_velocity, float _smooth_time)
        {
            return SmoothDamp(_current, _target, ref _current_velocity, _smooth_time, Mathf.Infinity, Time.deltaTime);
        }

        public static Vector3 SmoothDamp(Vector3 _current, Vector3 _target, ref Vector3 _current_velocity, float _smooth_time, float _max_speed)
        {
            return SmoothDamp(_current, _target, ref _current_velocity, _smooth_time, _max_speed, Time.deltaTime);
        }

        public static Vector3 SmoothDamp(Vector3 _current, Vector3 _target, ref Vector3 _current_velocity, float _smooth_time, float _max_speed, float _delta_time)
        {
            // Critically damped spring as in Mathf.SmoothDamp, with the change clamped by length.
            float smooth_time = Mathf.Max(0.0001f, _smooth_time);
            float omega = 2f / smooth_time;
            float x = omega * _delta_time;
            float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            Vector3 change = ClampMagnitude(_current - _target, _max_speed * smooth_time);
            Vector3 goal = _target;
            Vector3 target = _current - change;
            Vector3 temp = (_current_velocity + omega * change) * _delta_time;
            _current_velocity = (_current_velocity - omega * temp) * decay;
            Vector3 output = target + (change + temp) * decay;
            if (Dot(goal - _current, output - goal) > 0f)
            {
                output = goal;
                _current_velocity = zero;
            }
            return output;
        }

        static Vector3 OrthogonalTo(Vector3 _v)
        {
            Vector3 axis = Cross(_v, right);
            if (axis.sqrMagnitude < kEpsilon)
            {
                axis = Cross(_v, up);
            }
            return axis.normalized;
        }

        public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
        public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
        public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
        public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
        public static Vector3 operator *(float _d, Vector3 _a) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
        public static Vector3 operator /(Vector3 _a, float _d) { return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d); }

        public static bool operator ==(Vector3 _a, Vector3 _b)
        {
            return (_a - _b).sqrMagnitude < kEpsilon * kEpsilon;
        }

        public static bool operator !=(Vector3 _a, Vector3 _b)
        {
            return !(_a == _b);
        }

        public bool Equals(Vector3 _other)
        {
            return x.Equals(_other.x) && y.Equals(_other.y) && z.Equals(_other.z);
        }

        public override bool Equals(object _other)
        {
            return _other is Vector3 && Equals((Vector3)_other);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
        }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + x.ToString("F1", c) + ", " + y.ToString("F1", c) + ", " + z.ToString("F1", c) + ")";
        }
    }
}
