// Stand-in for UnityEngine.SystemInfo: the one capability src asks about.
namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public static bool supportsImageEffects
        {
            get { return true; }
        }
    }
}
