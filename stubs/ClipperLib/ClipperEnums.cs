// Stand-in for ClipperLib's enums PolyType, ClipType and PolyFillType: only the members src uses.
namespace ClipperLib
{
    public enum PolyType
    {
        ptSubject,
        ptClip
    }

    public enum ClipType
    {
        ctUnion
    }

    public enum PolyFillType
    {
        pftEvenOdd
    }
}
