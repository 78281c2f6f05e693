// Stand-in for ClipperLib.Clipper: polygon clipping of closed integer polygons, handed on to the
// Clipper2 package (Clipper2Lib.Clipper64), which does the work. AddPaths collects subject and clip
// polygons; Execute clears the solution and fills it with the result polygons. Open paths are not
// supported (src adds closed ones only).
using System;
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
    /// <summary>
    /// Keeps closed subject and clip polygons across calls; each Execute hands them all to a new
    /// Clipper2 Clipper64 and copies its result into the emptied solution. Only union with even-odd
    /// fill is mapped; any other value throws.
    /// </summary>
    public class Clipper
    {
        private readonly Paths64 subjects = new Paths64();
        private readonly Paths64 clips = new Paths64();

        public bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            if (!closed)
            {
                throw new NotSupportedException("Open paths are not supported by this stand-in");
            }
            Paths64 target = polyType == PolyType.ptSubject ? subjects : clips;
            bool added = false;
            foreach (List<IntPoint> points in paths)
            {
                Path64 path = new Path64(points.Count);
                foreach (IntPoint point in points)
                {
                    path.Add(new Point64(point.X, point.Y));
                }
                // Every path is kept here, even one with fewer than three points. ClipperLib's
                // AddPaths drops such a path after removing repeated points, but this stub still
                // counts raw points in its return value.
                target.Add(path);
                added |= path.Count > 2;
            }
            return added;
        }

        public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType fillType)
        {
            Clipper64 clipper = new Clipper64();
            clipper.AddSubject(subjects);
            clipper.AddClip(clips);
            Paths64 result = new Paths64();
            bool succeeded = clipper.Execute(ToClipper2(clipType), ToClipper2(fillType), result);
            solution.Clear();
            foreach (Path64 path in result)
            {
                List<IntPoint> points = new List<IntPoint>(path.Count);
                foreach (Point64 point in path)
                {
                    points.Add(new IntPoint(point.X, point.Y));
                }
                solution.Add(points);
            }
            return succeeded;
        }

        private static Clipper2Lib.ClipType ToClipper2(ClipType clipType)
        {
            switch (clipType)
            {
                case ClipType.ctUnion:
                    return Clipper2Lib.ClipType.Union;
                default:
                    throw new ArgumentOutOfRangeException("clipType");
            }
        }

        private static FillRule ToClipper2(PolyFillType fillType)
        {
            switch (fillType)
            {
                case PolyFillType.pftEvenOdd:
                    return FillRule.EvenOdd;
                default:
                    throw new ArgumentOutOfRangeException("fillType");
            }
        }
    }
}
