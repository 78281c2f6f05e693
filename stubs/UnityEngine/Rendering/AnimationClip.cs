// Stand-in for UnityEngine.AnimationClip: a clip asset with a name, a length in seconds and its events
// (read and written as copies, as in Unity). The length is 0 unless the host gives one
// (RuntimeAnimatorController.Create).
using System.Linq;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        AnimationEvent[] clip_events = new AnimationEvent[0];

        internal AnimationClip() { }

        public float length { get; internal set; }

        public AnimationEvent[] events
        {
            get { return clip_events.Select(e => e.Copy()).ToArray(); }
            set { clip_events = value == null ? new AnimationEvent[0] : value.Where(e => e != null).Select(e => e.Copy()).ToArray(); }
        }
    }
}
