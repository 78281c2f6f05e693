// Not a Unity type: the geometry behind the physics stand-in's queries and contacts (ray against box,
// capsule and triangle, box against box and triangle by separating axes, closest points, segment distances).
using System;

namespace UnityEngine
{
    internal static class PhysicsShapes
    {
        // Penetration below this counts as touching, not overlapping.
        internal const float EPS = 1e-5f;

        // Ray against an axis-aligned box. A ray that starts inside the box does not hit it (as Unity's
        // queries skip colliders that hold the origin). _dir is a unit vector.
        internal static bool RayBox(Vector3 _origin, Vector3 _dir, float _maxDistance, Vector3 _min, Vector3 _max, out float _distance, out Vector3 _normal)
        {
            _distance = 0f;
            _normal = Vector3.zero;
            if (Inside(_origin, _min, _max)) return false;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            int axis = -1;
            if (!Slab(_origin.x, _dir.x, _min.x, _max.x, 0, ref enter, ref exit, ref axis)) return false;
            if (!Slab(_origin.y, _dir.y, _min.y, _max.y, 1, ref enter, ref exit, ref axis)) return false;
            if (!Slab(_origin.z, _dir.z, _min.z, _max.z, 2, ref enter, ref exit, ref axis)) return false;
            if (axis < 0 || enter < 0f || enter > _maxDistance) return false;
            _distance = enter;
            if (axis == 0) _normal = new Vector3(_dir.x > 0f ? -1f : 1f, 0f, 0f);
            else if (axis == 1) _normal = new Vector3(0f, _dir.y > 0f ? -1f : 1f, 0f);
            else _normal = new Vector3(0f, 0f, _dir.z > 0f ? -1f : 1f);
            return true;
        }

        static bool Slab(float _o, float _d, float _min, float _max, int _axis, ref float _enter, ref float _exit, ref int _enterAxis)
        {
            if (Math.Abs(_d) < 1e-12f) return _o >= _min && _o <= _max;
            float t1 = (_min - _o) / _d;
            float t2 = (_max - _o) / _d;
            if (t1 > t2)
            {
                float tmp = t1;
                t1 = t2;
                t2 = tmp;
            }
            if (t1 > _enter)
            {
                _enter = t1;
                _enterAxis = _axis;
            }
            if (t2 < _exit) _exit = t2;
            return _enter <= _exit;
        }

        // The span [enter, exit] of a ray inside a box, cut to [0, _maxDistance].
        internal static bool RaySpan(Vector3 _origin, Vector3 _dir, float _maxDistance, Vector3 _min, Vector3 _max, out float _enter, out float _exit)
        {
            _enter = 0f;
            _exit = _maxDistance;
            int axis = -1;
            return Slab(_origin.x, _dir.x, _min.x, _max.x, 0, ref _enter, ref _exit, ref axis)
                && Slab(_origin.y, _dir.y, _min.y, _max.y, 1, ref _enter, ref _exit, ref axis)
                && Slab(_origin.z, _dir.z, _min.z, _max.z, 2, ref _enter, ref _exit, ref axis);
        }

        static bool Inside(Vector3 _p, Vector3 _min, Vector3 _max)
        {
            return _p.x > _min.x && _p.x < _max.x && _p.y > _min.y && _p.y < _max.y && _p.z > _min.z && _p.z < _max.z;
        }

        // Ray against a capsule: the points within _r of the segment _a-_b (a sphere when _a == _b).
        // A ray that starts inside does not hit it. _dir is a unit vector.
        internal static bool RayCapsule(Vector3 _origin, Vector3 _dir, float _maxDistance, Vector3 _a, Vector3 _b, float _r, out float _distance, out Vector3 _normal)
        {
            _distance = 0f;
            _normal = Vector3.zero;
            if ((_origin - ClosestOnSegment(_origin, _a, _b)).sqrMagnitude < _r * _r) return false;
            float best = Math.Min(RaySphere(_origin, _dir, _a, _r), RaySphere(_origin, _dir, _b, _r));
            Vector3 ab = _b - _a;
            float length = ab.magnitude;
            if (length > 1e-6f)
            {
                // The side: where the ray's distance to the axis reaches _r, between the ends.
                Vector3 axis = ab / length;
                Vector3 ao = _origin - _a;
                Vector3 d = _dir - axis * Vector3.Dot(_dir, axis);
                Vector3 o = ao - axis * Vector3.Dot(ao, axis);
                float qa = Vector3.Dot(d, d);
                float qb = Vector3.Dot(d, o);
                float disc = qb * qb - qa * (Vector3.Dot(o, o) - _r * _r);
                if (qa > 1e-12f && disc >= 0f)
                {
                    float t = (-qb - (float)Math.Sqrt(disc)) / qa;
                    float s = Vector3.Dot(ao + _dir * t, axis);
                    if (t >= 0f && s >= 0f && s <= length && t < best) best = t;
                }
            }
            if (best > _maxDistance) return false;
            _distance = best;
            Vector3 p = _origin + _dir * best;
            _normal = (p - ClosestOnSegment(p, _a, _b)).normalized;
            return true;
        }

        // The distance along a ray to a sphere from outside, or infinity.
        static float RaySphere(Vector3 _origin, Vector3 _dir, Vector3 _center, float _r)
        {
            Vector3 oc = _origin - _center;
            float b = Vector3.Dot(oc, _dir);
            float disc = b * b - (Vector3.Dot(oc, oc) - _r * _r);
            if (disc < 0f) return float.PositiveInfinity;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0f ? t : float.PositiveInfinity;
        }

        static Vector3 ClosestOnSegment(Vector3 _p, Vector3 _a, Vector3 _b)
        {
            Vector3 ab = _b - _a;
            float l2 = Vector3.Dot(ab, ab);
            if (l2 < 1e-12f) return _a;
            return _a + ab * Mathf.Clamp01(Vector3.Dot(_p - _a, ab) / l2);
        }

        // Ray against a triangle's front face (Unity's winding: Cross(b - a, c - a) faces the viewer);
        // back faces are not hit, as Unity's mesh queries do by default.
        internal static bool RayTriangle(Vector3 _origin, Vector3 _dir, Vector3 _a, Vector3 _b, Vector3 _c, out float _distance)
        {
            _distance = 0f;
            Vector3 e1 = _b - _a;
            Vector3 e2 = _c - _a;
            Vector3 n = Vector3.Cross(e1, e2);
            if (Vector3.Dot(n, _dir) >= 0f) return false;
            Vector3 p = Vector3.Cross(_dir, e2);
            float det = Vector3.Dot(e1, p);
            if (Math.Abs(det) < 1e-12f) return false;
            float inv = 1f / det;
            Vector3 s = _origin - _a;
            float u = Vector3.Dot(s, p) * inv;
            if (u < 0f || u > 1f) return false;
            Vector3 q = Vector3.Cross(s, e1);
            float v = Vector3.Dot(_dir, q) * inv;
            if (v < 0f || u + v > 1f) return false;
            float t = Vector3.Dot(e2, q) * inv;
            if (t < 0f) return false;
            _distance = t;
            return true;
        }

        internal static bool BoxesOverlap(Vector3 _minA, Vector3 _maxA, Vector3 _minB, Vector3 _maxB)
        {
            return _minA.x < _maxB.x - EPS && _minB.x < _maxA.x - EPS
                && _minA.y < _maxB.y - EPS && _minB.y < _maxA.y - EPS
                && _minA.z < _maxB.z - EPS && _minB.z < _maxA.z - EPS;
        }

        // An oriented box (center, half extents, unit axes) against an axis-aligned box, by separating axes.
        internal static bool OrientedBoxOverlapsBox(Vector3 _center, Vector3 _half, Vector3[] _axes, Vector3 _min, Vector3 _max)
        {
            Vector3 box_center = (_min + _max) * 0.5f;
            Vector3 box_half = (_max - _min) * 0.5f;
            Vector3[] world = { Vector3.right, Vector3.up, Vector3.forward };
            Vector3 d = box_center - _center;
            for (int i = 0; i < 3; i++)
            {
                if (!OverlapOnAxis(world[i], d, _half, _axes, box_half)) return false;
                if (!OverlapOnAxis(_axes[i], d, _half, _axes, box_half)) return false;
            }
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Vector3 axis = Vector3.Cross(_axes[i], world[j]);
                    if (axis.sqrMagnitude < 1e-10f) continue;
                    if (!OverlapOnAxis(axis.normalized, d, _half, _axes, box_half)) return false;
                }
            return true;
        }

        static bool OverlapOnAxis(Vector3 _axis, Vector3 _d, Vector3 _half, Vector3[] _axes, Vector3 _boxHalf)
        {
            float ra = _half.x * Math.Abs(Vector3.Dot(_axes[0], _axis)) + _half.y * Math.Abs(Vector3.Dot(_axes[1], _axis)) + _half.z * Math.Abs(Vector3.Dot(_axes[2], _axis));
            float rb = _boxHalf.x * Math.Abs(_axis.x) + _boxHalf.y * Math.Abs(_axis.y) + _boxHalf.z * Math.Abs(_axis.z);
            return Math.Abs(Vector3.Dot(_d, _axis)) < ra + rb - EPS;
        }

        // An axis-aligned box (center, half extents) against a triangle, by separating axes.
        internal static bool BoxOverlapsTriangle(Vector3 _center, Vector3 _half, Vector3 _a, Vector3 _b, Vector3 _c)
        {
            Vector3 v0 = _a - _center;
            Vector3 v1 = _b - _center;
            Vector3 v2 = _c - _center;
            for (int i = 0; i < 3; i++)
            {
                float mn = Math.Min(v0[i], Math.Min(v1[i], v2[i]));
                float mx = Math.Max(v0[i], Math.Max(v1[i], v2[i]));
                if (mn > _half[i] - EPS || mx < -_half[i] + EPS) return false;
            }
            Vector3[] edges = { v1 - v0, v2 - v1, v0 - v2 };
            Vector3 n = Vector3.Cross(edges[0], edges[1]);
            if (n.sqrMagnitude > 1e-14f && !TriangleOverlapOnAxis(n.normalized, v0, v1, v2, _half)) return false;
            Vector3[] world = { Vector3.right, Vector3.up, Vector3.forward };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    Vector3 axis = Vector3.Cross(world[i], edges[j]);
                    if (axis.sqrMagnitude < 1e-14f) continue;
                    if (!TriangleOverlapOnAxis(axis.normalized, v0, v1, v2, _half)) return false;
                }
            return true;
        }

        static bool TriangleOverlapOnAxis(Vector3 _axis, Vector3 _v0, Vector3 _v1, Vector3 _v2, Vector3 _half)
        {
            float p0 = Vector3.Dot(_v0, _axis);
            float p1 = Vector3.Dot(_v1, _axis);
            float p2 = Vector3.Dot(_v2, _axis);
            float r = _half.x * Math.Abs(_axis.x) + _half.y * Math.Abs(_axis.y) + _half.z * Math.Abs(_axis.z);
            return Math.Min(p0, Math.Min(p1, p2)) < r - EPS && Math.Max(p0, Math.Max(p1, p2)) > -r + EPS;
        }

        internal static Vector3 Min(Vector3 _a, Vector3 _b)
        {
            return new Vector3(Math.Min(_a.x, _b.x), Math.Min(_a.y, _b.y), Math.Min(_a.z, _b.z));
        }

        internal static Vector3 Max(Vector3 _a, Vector3 _b)
        {
            return new Vector3(Math.Max(_a.x, _b.x), Math.Max(_a.y, _b.y), Math.Max(_a.z, _b.z));
        }

        internal static Vector3 ClosestOnBox(Vector3 _p, Vector3 _min, Vector3 _max)
        {
            return new Vector3(Mathf.Clamp(_p.x, _min.x, _max.x), Mathf.Clamp(_p.y, _min.y, _max.y), Mathf.Clamp(_p.z, _min.z, _max.z));
        }

        internal static Vector3 ClosestOnTriangle(Vector3 _p, Vector3 _a, Vector3 _b, Vector3 _c)
        {
            Vector3 ab = _b - _a;
            Vector3 ac = _c - _a;
            Vector3 ap = _p - _a;
            float d1 = Vector3.Dot(ab, ap);
            float d2 = Vector3.Dot(ac, ap);
            if (d1 <= 0f && d2 <= 0f) return _a;
            Vector3 bp = _p - _b;
            float d3 = Vector3.Dot(ab, bp);
            float d4 = Vector3.Dot(ac, bp);
            if (d3 >= 0f && d4 <= d3) return _b;
            float vc = d1 * d4 - d3 * d2;
            if (vc <= 0f && d1 >= 0f && d3 <= 0f) return _a + ab * (d1 / (d1 - d3));
            Vector3 cp = _p - _c;
            float d5 = Vector3.Dot(ab, cp);
            float d6 = Vector3.Dot(ac, cp);
            if (d6 >= 0f && d5 <= d6) return _c;
            float vb = d5 * d2 - d1 * d6;
            if (vb <= 0f && d2 >= 0f && d6 <= 0f) return _a + ac * (d2 / (d2 - d6));
            float va = d3 * d6 - d5 * d4;
            if (va <= 0f && d4 - d3 >= 0f && d5 - d6 >= 0f) return _b + (_c - _b) * ((d4 - d3) / (d4 - d3 + d5 - d6));
            float denom = 1f / (va + vb + vc);
            return _a + ab * (vb * denom) + ac * (vc * denom);
        }

        // The least distance from the segment p0-p1 to a convex set, given the set's closest-point
        // function (the distance along the segment is convex, so a golden-section search finds it).
        internal static float SegmentDistance(Vector3 _p0, Vector3 _p1, Func<Vector3, Vector3> _closest)
        {
            const float GOLDEN = 0.618034f;
            float lo = 0f;
            float hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = hi - (hi - lo) * GOLDEN;
                float m2 = lo + (hi - lo) * GOLDEN;
                if (DistanceAt(_p0, _p1, m1, _closest) < DistanceAt(_p0, _p1, m2, _closest)) hi = m2;
                else lo = m1;
            }
            float best = DistanceAt(_p0, _p1, (lo + hi) * 0.5f, _closest);
            return Math.Min(best, Math.Min(DistanceAt(_p0, _p1, 0f, _closest), DistanceAt(_p0, _p1, 1f, _closest)));
        }

        static float DistanceAt(Vector3 _p0, Vector3 _p1, float _t, Func<Vector3, Vector3> _closest)
        {
            Vector3 p = _p0 + (_p1 - _p0) * _t;
            return (p - _closest(p)).magnitude;
        }

        // The highest point of a triangle inside the rectangle [min, max] in x and z (the triangle clipped
        // to it), or false when the triangle lies outside.
        internal static bool HighestOverRect(Vector3 _a, Vector3 _b, Vector3 _c, Vector3 _min, Vector3 _max, out float _top)
        {
            _top = float.NegativeInfinity;
            Vector3[] poly = { _a, _b, _c };
            int count = 3;
            poly = Clip(poly, ref count, 0, _min.x, true);
            poly = Clip(poly, ref count, 0, _max.x, false);
            poly = Clip(poly, ref count, 2, _min.z, true);
            poly = Clip(poly, ref count, 2, _max.z, false);
            if (count == 0) return false;
            for (int i = 0; i < count; i++) _top = Math.Max(_top, poly[i].y);
            return true;
        }

        static Vector3[] Clip(Vector3[] _poly, ref int _count, int _axis, float _limit, bool _keepAbove)
        {
            if (_count == 0) return _poly;
            Vector3[] result = new Vector3[_count * 2];
            int n = 0;
            for (int i = 0; i < _count; i++)
            {
                Vector3 p = _poly[i];
                Vector3 q = _poly[(i + 1) % _count];
                float dp = _keepAbove ? p[_axis] - _limit : _limit - p[_axis];
                float dq = _keepAbove ? q[_axis] - _limit : _limit - q[_axis];
                if (dp >= 0f) result[n++] = p;
                if ((dp >= 0f) != (dq >= 0f))
                {
                    float t = dp / (dp - dq);
                    result[n++] = p + (q - p) * t;
                }
            }
            _count = n;
            return result;
        }
    }
}
