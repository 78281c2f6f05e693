// Stand-in for UnityEngine.AudioClip: a sound asset (a name; no samples).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }
    }
}
