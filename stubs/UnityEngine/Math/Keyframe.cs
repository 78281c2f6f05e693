// Stand-in for UnityEngine.Keyframe: one key of an AnimationCurve (time, value and the slopes on each side).
namespace UnityEngine
{
    public struct Keyframe
    {
        float m_time;
        float m_value;
        float m_in_tangent;
        float m_out_tangent;

        public float time { get { return m_time; } set { m_time = value; } }
        public float value { get { return m_value; } set { m_value = value; } }
        public float inTangent { get { return m_in_tangent; } set { m_in_tangent = value; } }
        public float outTangent { get { return m_out_tangent; } set { m_out_tangent = value; } }
    }
}
