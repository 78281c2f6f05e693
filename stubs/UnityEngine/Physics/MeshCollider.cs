// Stand-in for UnityEngine.MeshCollider: keeps sharedMesh and, as Unity does when a mesh is assigned,
// takes its vertices and triangles at that moment. Queries test those triangles in world space (front
// faces only for rays, the surface only for overlaps, as for a non-convex mesh); without triangles it
// acts as the mesh's bounds, or a unit box, under the transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        const int MAX_CONTACTS = 16;

        Mesh shared_mesh;
        Vector3[] local_vertices = new Vector3[0];
        int[] local_triangles = new int[0];
        Bounds local_bounds = new Bounds(Vector3.zero, Vector3.one);
        Vector3[] world_vertices = new Vector3[0];

        // A grid over the world box listing the triangles (their first index) that reach each cell,
        // so that a query looks only at the triangles near it.
        const int GRID_CELLS = 16;
        const int GRID_MIN_TRIANGLES = 64;
        int[][] grid_cells;
        int grid_nx, grid_ny, grid_nz;
        float grid_cell;
        Vector3 grid_origin;
        int[] triangle_stamp = new int[0];
        int stamp;
        readonly List<int> near = new List<int>();

        public Mesh sharedMesh
        {
            get { return shared_mesh; }
            set
            {
                shared_mesh = value;
                Cook();
                shape_dirty = true;
            }
        }

        void Cook()
        {
            local_vertices = new Vector3[0];
            local_triangles = new int[0];
            local_bounds = new Bounds(Vector3.zero, Vector3.one);
            if ((object)shared_mesh == null) return;
            Vector3[] vertices = shared_mesh.vertices ?? new Vector3[0];
            int[] triangles = shared_mesh.triangles ?? new int[0];
            List<int> kept = new List<int>();
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i];
                int b = triangles[i + 1];
                int c = triangles[i + 2];
                if (a < 0 || b < 0 || c < 0 || a >= vertices.Length || b >= vertices.Length || c >= vertices.Length) continue;
                kept.Add(a);
                kept.Add(b);
                kept.Add(c);
            }
            if (kept.Count > 0)
            {
                local_vertices = (Vector3[])vertices.Clone();
                local_triangles = kept.ToArray();
            }
            else if (shared_mesh.bounds.size != Vector3.zero)
            {
                local_bounds = shared_mesh.bounds;
            }
        }

        bool HasTriangles { get { return local_triangles.Length > 0; } }

        internal override Bounds ComputeWorldBounds()
        {
            // Without usable triangles, this stub answers as a box under the transform. The box is
            // the mesh's bounds, or a unit box when there is no mesh or its bounds are empty. In
            // Unity, a MeshCollider with no mesh, or with no triangles, has no shape and collides
            // with nothing.
            if (!HasTriangles) return WorldBox(local_bounds.center, local_bounds.size);
            if (world_vertices.Length != local_vertices.Length) world_vertices = new Vector3[local_vertices.Length];
            Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < local_vertices.Length; i++)
            {
                Vector3 w = world_position + world_rotation * Vector3.Scale(world_scale, local_vertices[i]);
                world_vertices[i] = w;
            }
            for (int i = 0; i < local_triangles.Length; i++)
            {
                Vector3 w = world_vertices[local_triangles[i]];
                min = PhysicsShapes.Min(min, w);
                max = PhysicsShapes.Max(max, w);
            }
            BuildGrid(min, max);
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            return b;
        }

        void BuildGrid(Vector3 _min, Vector3 _max)
        {
            int count = local_triangles.Length / 3;
            grid_cells = null;
            if (count < GRID_MIN_TRIANGLES) return;
            Vector3 size = _max - _min;
            grid_cell = Math.Max(Math.Max(size.x, size.y), Math.Max(size.z, 1e-3f)) / GRID_CELLS;
            grid_origin = _min;
            grid_nx = Math.Max(1, (int)Math.Ceiling(size.x / grid_cell));
            grid_ny = Math.Max(1, (int)Math.Ceiling(size.y / grid_cell));
            grid_nz = Math.Max(1, (int)Math.Ceiling(size.z / grid_cell));
            List<int>[] lists = new List<int>[grid_nx * grid_ny * grid_nz];
            for (int i = 0; i < local_triangles.Length; i += 3)
            {
                Vector3 a, b, c;
                Triangle(i, out a, out b, out c);
                int x0, y0, z0, x1, y1, z1;
                CellRange(PhysicsShapes.Min(a, PhysicsShapes.Min(b, c)), PhysicsShapes.Max(a, PhysicsShapes.Max(b, c)), out x0, out y0, out z0, out x1, out y1, out z1);
                for (int x = x0; x <= x1; x++)
                    for (int y = y0; y <= y1; y++)
                        for (int z = z0; z <= z1; z++)
                        {
                            int cell = (x * grid_ny + y) * grid_nz + z;
                            if (lists[cell] == null) lists[cell] = new List<int>();
                            lists[cell].Add(i);
                        }
            }
            grid_cells = new int[lists.Length][];
            for (int i = 0; i < lists.Length; i++) grid_cells[i] = lists[i] == null ? null : lists[i].ToArray();
            triangle_stamp = new int[count];
            stamp = 0;
        }

        void CellRange(Vector3 _min, Vector3 _max, out int _x0, out int _y0, out int _z0, out int _x1, out int _y1, out int _z1)
        {
            _x0 = Cell(_min.x - grid_origin.x, grid_nx);
            _y0 = Cell(_min.y - grid_origin.y, grid_ny);
            _z0 = Cell(_min.z - grid_origin.z, grid_nz);
            _x1 = Cell(_max.x - grid_origin.x, grid_nx);
            _y1 = Cell(_max.y - grid_origin.y, grid_ny);
            _z1 = Cell(_max.z - grid_origin.z, grid_nz);
        }

        int Cell(float _offset, int _count)
        {
            float f = _offset / grid_cell;
            if (f <= 0f || float.IsNaN(f)) return 0;
            if (f >= _count) return _count - 1;
            return (int)f;
        }

        /// <summary>The first indices of the triangles that may reach the world box [min, max].</summary>
        List<int> TrianglesNear(Vector3 _min, Vector3 _max)
        {
            near.Clear();
            if (grid_cells == null)
            {
                for (int i = 0; i < local_triangles.Length; i += 3) near.Add(i);
                return near;
            }
            if (++stamp == int.MaxValue)
            {
                Array.Clear(triangle_stamp, 0, triangle_stamp.Length);
                stamp = 1;
            }
            int x0, y0, z0, x1, y1, z1;
            CellRange(_min, _max, out x0, out y0, out z0, out x1, out y1, out z1);
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    for (int z = z0; z <= z1; z++)
                    {
                        int[] cell = grid_cells[(x * grid_ny + y) * grid_nz + z];
                        if (cell == null) continue;
                        foreach (int i in cell)
                        {
                            if (triangle_stamp[i / 3] == stamp) continue;
                            triangle_stamp[i / 3] = stamp;
                            near.Add(i);
                        }
                    }
            return near;
        }

        void Triangle(int _index, out Vector3 _a, out Vector3 _b, out Vector3 _c)
        {
            _a = world_vertices[local_triangles[_index]];
            _b = world_vertices[local_triangles[_index + 1]];
            _c = world_vertices[local_triangles[_index + 2]];
        }

        static bool TriangleOutside(Vector3 _a, Vector3 _b, Vector3 _c, Vector3 _min, Vector3 _max)
        {
            for (int i = 0; i < 3; i++)
            {
                if (Math.Min(_a[i], Math.Min(_b[i], _c[i])) > _max[i]) return true;
                if (Math.Max(_a[i], Math.Max(_b[i], _c[i])) < _min[i]) return true;
            }
            return false;
        }

        internal override bool RayHit(Vector3 _origin, Vector3 _dir, float _maxDistance, out float _distance, out Vector3 _normal)
        {
            if (!HasTriangles) return base.RayHit(_origin, _dir, _maxDistance, out _distance, out _normal);
            _distance = 0f;
            _normal = Vector3.zero;
            Refresh();
            float enter, exit;
            if (!PhysicsShapes.RaySpan(_origin, _dir, _maxDistance, box_min, box_max, out enter, out exit)) return false;
            Vector3 p0 = _origin + _dir * enter;
            Vector3 p1 = _origin + _dir * exit;
            bool hit = false;
            float best = _maxDistance;
            foreach (int i in TrianglesNear(PhysicsShapes.Min(p0, p1), PhysicsShapes.Max(p0, p1)))
            {
                Vector3 a, b, c;
                Triangle(i, out a, out b, out c);
                float t;
                if (PhysicsShapes.RayTriangle(_origin, _dir, a, b, c, out t) && t <= best)
                {
                    best = t;
                    hit = true;
                    _normal = Vector3.Cross(b - a, c - a).normalized;
                }
            }
            _distance = best;
            return hit;
        }

        internal override bool OverlapsBox(Vector3 _min, Vector3 _max)
        {
            if (!HasTriangles) return base.OverlapsBox(_min, _max);
            Refresh();
            if (!PhysicsShapes.BoxesOverlap(box_min, box_max, _min, _max)) return false;
            Vector3 center = (_min + _max) * 0.5f;
            Vector3 half = (_max - _min) * 0.5f;
            foreach (int i in TrianglesNear(_min, _max))
            {
                Vector3 a, b, c;
                Triangle(i, out a, out b, out c);
                if (TriangleOutside(a, b, c, _min, _max)) continue;
                if (PhysicsShapes.BoxOverlapsTriangle(center, half, a, b, c)) return true;
            }
            return false;
        }

        internal override bool OverlapsOrientedBox(Vector3 _center, Vector3 _half, Vector3[] _axes)
        {
            if (!HasTriangles) return base.OverlapsOrientedBox(_center, _half, _axes);
            Vector3 e = Vector3.zero;
            for (int i = 0; i < 3; i++)
                e[i] = Math.Abs(_axes[0][i] * _half.x) + Math.Abs(_axes[1][i] * _half.y) + Math.Abs(_axes[2][i] * _half.z);
            Vector3 min = _center - e;
            Vector3 max = _center + e;
            Refresh();
            if (!PhysicsShapes.BoxesOverlap(box_min, box_max, min, max)) return false;
            foreach (int i in TrianglesNear(min, max))
            {
                Vector3 a, b, c;
                Triangle(i, out a, out b, out c);
                if (TriangleOutside(a, b, c, min, max)) continue;
                if (PhysicsShapes.BoxOverlapsTriangle(Vector3.zero, _half, ToBox(a, _center, _axes), ToBox(b, _center, _axes), ToBox(c, _center, _axes))) return true;
            }
            return false;
        }

        static Vector3 ToBox(Vector3 _p, Vector3 _center, Vector3[] _axes)
        {
            Vector3 d = _p - _center;
            return new Vector3(Vector3.Dot(d, _axes[0]), Vector3.Dot(d, _axes[1]), Vector3.Dot(d, _axes[2]));
        }

        internal override bool OverlapsSphere(Vector3 _center, float _radius)
        {
            if (!HasTriangles) return base.OverlapsSphere(_center, _radius);
            Vector3 min = _center - Vector3.one * _radius;
            Vector3 max = _center + Vector3.one * _radius;
            Refresh();
            if (!PhysicsShapes.BoxesOverlap(box_min, box_max, min, max)) return false;
            foreach (int i in TrianglesNear(min, max))
            {
                Vector3 a, b, c;
                Triangle(i, out a, out b, out c);
                if (TriangleOutside(a, b, c, min, max)) continue;
                if ((PhysicsShapes.ClosestOnTriangle(_center, a, b, c) - _center).sqrMagnitude < _radius * _radius) return true;
            }
            return false;
        }

        internal override bool OverlapsCapsule(Vector3 _p0, Vector3 _p1, float _radius)
        {
            if (!HasTriangles) return base.OverlapsCapsule(_p0, _p1, _radius);
            Vector3 min = PhysicsShapes.Min(_p0, _p1) - Vector3.one * _radius;
            Vector3 max = PhysicsShapes.Max(_p0, _p1) + Vector3.one * _radius;
            Refresh();
            if (!PhysicsShapes.BoxesOverlap(box_min, box_max, min, max)) return false;
            foreach (int i in TrianglesNear(min, max))
            {
                Vector3 a, b, c;
                Triangle(i, out a, out b, out c);
                if (TriangleOutside(a, b, c, min, max)) continue;
                if (PhysicsShapes.SegmentDistance(_p0, _p1, p => PhysicsShapes.ClosestOnTriangle(p, a, b, c)) < _radius) return true;
            }
            return false;
        }

        internal override bool SupportUnder(Vector3 _min, Vector3 _max, float _ceiling, out float _top)
        {
            if (!HasTriangles) return base.SupportUnder(_min, _max, _ceiling, out _top);
            _top = float.NegativeInfinity;
            Refresh();
            Vector3 bmin = box_min;
            Vector3 bmax = box_max;
            if (bmin.x >= _max.x || bmax.x <= _min.x || bmin.z >= _max.z || bmax.z <= _min.z || bmin.y > _ceiling) return false;
            bool found = false;
            foreach (int i in TrianglesNear(new Vector3(_min.x, float.NegativeInfinity, _min.z), new Vector3(_max.x, _ceiling, _max.z)))
            {
                Vector3 a, b, c;
                Triangle(i, out a, out b, out c);
                if (Math.Min(a.y, Math.Min(b.y, c.y)) > _ceiling) continue;
                if (Math.Min(a.x, Math.Min(b.x, c.x)) >= _max.x || Math.Max(a.x, Math.Max(b.x, c.x)) <= _min.x) continue;
                if (Math.Min(a.z, Math.Min(b.z, c.z)) >= _max.z || Math.Max(a.z, Math.Max(b.z, c.z)) <= _min.z) continue;
                float top;
                if (!PhysicsShapes.HighestOverRect(a, b, c, _min, _max, out top) || top > _ceiling) continue;
                if (top > _top) _top = top;
                found = true;
            }
            return found;
        }

        internal override void ContactsWith(Vector3 _min, Vector3 _max, List<ContactPoint> _contacts)
        {
            if (!HasTriangles)
            {
                base.ContactsWith(_min, _max, _contacts);
                return;
            }
            Refresh();
            if (!PhysicsShapes.BoxesOverlap(box_min, box_max, _min, _max)) return;
            Vector3 center = (_min + _max) * 0.5f;
            Vector3 half = (_max - _min) * 0.5f;
            int added = 0;
            foreach (int i in TrianglesNear(_min, _max))
            {
                if (added >= MAX_CONTACTS) break;
                Vector3 a, b, c;
                Triangle(i, out a, out b, out c);
                if (TriangleOutside(a, b, c, _min, _max)) continue;
                if (!PhysicsShapes.BoxOverlapsTriangle(center, half, a, b, c)) continue;
                Vector3 point = PhysicsShapes.ClosestOnTriangle(center, a, b, c);
                Vector3 normal = Vector3.Cross(b - a, c - a).normalized;
                if (Vector3.Dot(normal, center - point) < 0f) normal = -normal;
                _contacts.Add(new ContactPoint(normal));
                added++;
            }
        }
    }
}
