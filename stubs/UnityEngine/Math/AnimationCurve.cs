// Stand-in for UnityEngine.AnimationCurve: keys sorted by time, evaluated as cubic Hermite segments from
// the keys' tangents (an infinite tangent holds the value); outside the keys the end values hold (clamp).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationCurve
    {
        List<Keyframe> key_list = new List<Keyframe>();

        public Keyframe[] keys
        {
            get { return key_list.ToArray(); }
            set
            {
                key_list = new List<Keyframe>(value ?? new Keyframe[0]);
                // Stable sort by time, so keys set out of order are read in time order.
                Keyframe[] sorted = key_list.ToArray();
                int[] order = new int[sorted.Length];
                for (int i = 0; i < order.Length; i++)
                {
                    order[i] = i;
                }
                Array.Sort(order, (_a, _b) => sorted[_a].time != sorted[_b].time ? sorted[_a].time.CompareTo(sorted[_b].time) : _a.CompareTo(_b));
                key_list.Clear();
                for (int i = 0; i < order.Length; i++)
                {
                    key_list.Add(sorted[order[i]]);
                }
            }
        }

        public float Evaluate(float _time)
        {
            int count = key_list.Count;
            if (count == 0)
            {
                return 0f;
            }
            if (count == 1 || _time <= key_list[0].time)
            {
                return key_list[0].value;
            }
            if (_time >= key_list[count - 1].time)
            {
                return key_list[count - 1].value;
            }
            int index = 0;
            while (index < count - 2 && _time >= key_list[index + 1].time)
            {
                index++;
            }
            Keyframe k0 = key_list[index];
            Keyframe k1 = key_list[index + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            float s = (_time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
