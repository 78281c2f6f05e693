// Stand-in for ClipperLib.IntPoint: a point with integer coordinates, as the polygon clipper takes
// and gives them.
namespace ClipperLib
{
    public struct IntPoint
    {
        public long X;
        public long Y;

        public IntPoint(long x, long y)
        {
            X = x;
            Y = y;
        }
    }
}
