// Stand-in for the texture enums UnityEngine.TextureFormat and TextureWrapMode (Unity's names and values).
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        DXT1 = 10
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }
}
