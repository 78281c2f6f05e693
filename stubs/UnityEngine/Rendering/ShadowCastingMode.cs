// Stand-in for UnityEngine.Rendering.ShadowCastingMode (Unity's names and values).
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        ShadowsOnly = 3
    }
}
