// Stand-in for UnityEngine.Mathf: float math helpers with Unity's semantics (Lerp clamps t, Sign(0) is 1,
// Round and RoundToInt round halves to even, SmoothDamp is the critically damped spring).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Sin(float _f) { return (float)Math.Sin(_f); }
        public static float Cos(float _f) { return (float)Math.Cos(_f); }
        public static float Tan(float _f) { return (float)Math.Tan(_f); }
        public static float Atan2(float _y, float _x) { return (float)Math.Atan2(_y, _x); }
        public static float Sqrt(float _f) { return (float)Math.Sqrt(_f); }
        public static float Pow(float _f, float _p) { return (float)Math.Pow(_f, _p); }

        public static float Abs(float _f) { return Math.Abs(_f); }
        public static int Abs(int _value) { return Math.Abs(_value); }

        public static float Min(float _a, float _b) { return _a < _b ? _a : _b; }
        public static int Min(int _a, int _b) { return _a < _b ? _a : _b; }
        public static float Max(float _a, float _b) { return _a > _b ? _a : _b; }
        public static int Max(int _a, int _b) { return _a > _b ? _a : _b; }

        public static float Max(params float[] _values)
        {
            if (_values.Length == 0)
            {
                return 0f;
            }
            float result = _values[0];
            for (int i = 1; i < _values.Length; i++)
            {
                if (_values[i] > result)
                {
                    result = _values[i];
                }
            }
            return result;
        }

        public static float Sign(float _f) { return _f >= 0f ? 1f : -1f; }

        public static float Floor(float _f) { return (float)Math.Floor(_f); }
        public static float Ceil(float _f) { return (float)Math.Ceiling(_f); }
        public static float Round(float _f) { return (float)Math.Round(_f); }
        public static int FloorToInt(float _f) { return (int)Math.Floor(_f); }
        public static int CeilToInt(float _f) { return (int)Math.Ceiling(_f); }
        public static int RoundToInt(float _f) { return (int)Math.Round(_f); }

        public static float Clamp(float _value, float _min, float _max)
        {
            if (_value < _min)
            {
                return _min;
            }
            if (_value > _max)
            {
                return _max;
            }
            return _value;
        }

        public static int Clamp(int _value, int _min, int _max)
        {
            if (_value < _min)
            {
                return _min;
            }
            if (_value > _max)
            {
                return _max;
            }
            return _value;
        }

        public static float Clamp01(float _value)
        {
            return Clamp(_value, 0f, 1f);
        }

        public static float Lerp(float _a, float _b, float _t)
        {
            return _a + (_b - _a) * Clamp01(_t);
        }

        public static float MoveTowards(float _current, float _target, float _max_delta)
        {
            if (Math.Abs(_target - _current) <= _max_delta)
            {
                return _target;
            }
            return _current + Sign(_target - _current) * _max_delta;
        }

        public static float DeltaAngle(float _current, float _target)
        {
            float delta = _target - _current;
            delta -= Floor(delta / 360f) * 360f;
            return delta > 180f ? delta - 360f : delta;
        }

        public static float PingPong(float _t, float _length)
        {
            float period = _length * 2f;
            float t = Clamp(_t - Floor(_t / period) * period, 0f, period);
            return _length - Math.Abs(t - _length);
        }

        public static float SmoothDamp(float _current, float _target, ref float _current_velocity, float _smooth_time)
        {
            return SmoothDamp(_current, _target, ref _current_velocity, _smooth_time, Infinity, Time.deltaTime);
        }

        public static float SmoothDamp(float _current, float _target, ref float _current_velocity, float _smooth_time, float _max_speed)
        {
            return SmoothDamp(_current, _target, ref _current_velocity, _smooth_time, _max_speed, Time.deltaTime);
        }

        public static float SmoothDamp(float _current, float _target, ref float _current_velocity, float _smooth_time, float _max_speed, float _delta_time)
        {
            // Critically damped spring, integrated with a rational approximation of exp(-omega * dt).
            float smooth_time = Max(0.0001f, _smooth_time);
            float omega = 2f / smooth_time;
            float x = omega * _delta_time;
            float decay = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float max_change = _max_speed * smooth_time;
            float change = Clamp(_current - _target, -max_change, max_change);
            float goal = _target;
            float target = _current - change;
            float temp = (_current_velocity + omega * change) * _delta_time;
            _current_velocity = (_current_velocity - omega * temp) * decay;
            float output = target + (change + temp) * decay;
            if ((goal - _current > 0f) == (output > goal))
            {
                output = goal;
                _current_velocity = 0f;
            }
            return output;
        }
    }
}
