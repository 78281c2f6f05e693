// Stand-in for UnityEngine.AudioSource: keeps its settings; plays nothing.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public bool playOnAwake { get; set; } = true;
    }
}
