// Stand-in for UnityEngine.RenderSettings: the scene's render settings, kept as set.
namespace UnityEngine
{
    public sealed class RenderSettings : Object
    {
        RenderSettings() { }

        public static Material skybox { get; set; }
    }
}
