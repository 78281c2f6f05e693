// Stand-in for UnityEngine.Font: a font asset (a name; no glyphs).
namespace UnityEngine
{
    public sealed class Font : Object
    {
        Font() { }
    }
}
