// Stand-in for UnityEngine.AnimatorStateInfo and AnimatorClipInfo: what an Animator answers about the
// state a layer is in, and about a playing clip.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int short_hash;
        internal int full_hash;
        internal float normalized_time;

        public bool IsName(string _name)
        {
            int h = Animator.StringToHash(_name);
            return h == short_hash || h == full_hash;
        }

        public int fullPathHash { get { return full_hash; } }

        public float normalizedTime { get { return normalized_time; } }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip info_clip;

        public AnimationClip clip { get { return info_clip; } }
    }
}
