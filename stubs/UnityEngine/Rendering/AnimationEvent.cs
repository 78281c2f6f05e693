// Stand-in for UnityEngine.AnimationEvent: an event on an animation clip (only the int argument the
// game edits; the stand-in fires no events).
namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public int intParameter { get; set; }

        internal AnimationEvent Copy() { return (AnimationEvent)MemberwiseClone(); }
    }
}
