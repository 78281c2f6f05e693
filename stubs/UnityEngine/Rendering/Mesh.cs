// Stand-in for UnityEngine.Mesh: keeps its vertices, normals, colours, uvs and triangles per submesh,
// checked as Unity checks them (a per-vertex array of the wrong length, or a triangle index past the
// vertices, is refused with an error). bounds are recomputed from the vertices when triangles are set
// and by RecalculateBounds; RecalculateNormals averages the face normals around each vertex;
// CombineMeshes joins meshes through their matrices. Nothing is uploaded or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// This stub keeps only vertices, normals, colours, the first uv set and submesh triangles;
    /// unlike Unity's mesh, it has no tangents, no further uv sets and no bone weights.
    /// </summary>
    public sealed class Mesh : Object
    {
        Vector3[] mesh_vertices = new Vector3[0];
        Vector3[] mesh_normals = new Vector3[0];
        Color[] mesh_colors = new Color[0];
        Vector2[] mesh_uv = new Vector2[0];
        List<int[]> submeshes = new List<int[]> { new int[0] };
        Bounds mesh_bounds;
        internal MeshFilter instance_owner;

        public Mesh() { }

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.mesh_vertices = (Vector3[])mesh_vertices.Clone();
            m.mesh_normals = (Vector3[])mesh_normals.Clone();
            m.mesh_colors = (Color[])mesh_colors.Clone();
            m.mesh_uv = (Vector2[])mesh_uv.Clone();
            m.submeshes = new List<int[]>();
            foreach (int[] s in submeshes) m.submeshes.Add((int[])s.Clone());
            m.mesh_bounds = mesh_bounds;
            return m;
        }

        public int vertexCount { get { return mesh_vertices.Length; } }

        public Vector3[] vertices
        {
            get { return (Vector3[])mesh_vertices.Clone(); }
            // A smaller vertex array is taken here even when the triangles still index past it;
            // Unity refuses it with a "Mesh.vertices is too small" error.
            set
            {
                mesh_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                if (mesh_normals.Length != 0 && mesh_normals.Length != mesh_vertices.Length) Array.Resize(ref mesh_normals, mesh_vertices.Length);
                if (mesh_colors.Length != 0 && mesh_colors.Length != mesh_vertices.Length) Array.Resize(ref mesh_colors, mesh_vertices.Length);
                if (mesh_uv.Length != 0 && mesh_uv.Length != mesh_vertices.Length) Array.Resize(ref mesh_uv, mesh_vertices.Length);
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])mesh_normals.Clone(); }
            set { if (PerVertex(value, "normals")) mesh_normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])mesh_colors.Clone(); }
            set { if (PerVertex(value, "colors")) mesh_colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])mesh_uv.Clone(); }
            set { if (PerVertex(value, "uv")) mesh_uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public void SetColors(List<Color> _colors) { colors = _colors == null ? null : _colors.ToArray(); }

        bool PerVertex(Array _values, string _channel)
        {
            if (_values == null || _values.Length == 0 || _values.Length == mesh_vertices.Length) return true;
            Debug.LogError("Mesh." + _channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }

        public int subMeshCount
        {
            get { return submeshes.Count; }
            set
            {
                if (value < 0) return;
                while (submeshes.Count < value) submeshes.Add(new int[0]);
                if (submeshes.Count > value) submeshes.RemoveRange(value, submeshes.Count - value);
            }
        }

        // All submeshes' triangles in order; setting them makes a single submesh.
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] s in submeshes) all.AddRange(s);
                return all.ToArray();
            }
            set
            {
                int[] t = value ?? new int[0];
                if (!CheckTriangles(t)) return;
                submeshes = new List<int[]> { (int[])t.Clone() };
                RecalculateBounds();
            }
        }

        bool CheckTriangles(int[] _t)
        {
            if (_t.Length % 3 != 0)
            {
                Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                return false;
            }
            foreach (int i in _t)
            {
                if (i < 0 || i >= mesh_vertices.Length)
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + _t.Length + ", VertexCount: " + mesh_vertices.Length);
                    return false;
                }
            }
            return true;
        }

        public Bounds bounds { get { return mesh_bounds; } }

        public void Clear()
        {
            mesh_vertices = new Vector3[0];
            mesh_normals = new Vector3[0];
            mesh_colors = new Color[0];
            mesh_uv = new Vector2[0];
            submeshes = new List<int[]> { new int[0] };
            mesh_bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        public void RecalculateBounds()
        {
            if (mesh_vertices.Length == 0)
            {
                mesh_bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Bounds b = new Bounds(mesh_vertices[0], Vector3.zero);
            for (int i = 1; i < mesh_vertices.Length; i++) b.Encapsulate(mesh_vertices[i]);
            mesh_bounds = b;
        }

        // Each vertex gets the normalized sum of the (area-weighted) normals of the triangles that use it.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[mesh_vertices.Length];
            foreach (int[] s in submeshes)
            {
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    Vector3 a = mesh_vertices[s[i]], b = mesh_vertices[s[i + 1]], c = mesh_vertices[s[i + 2]];
                    Vector3 face = Vector3.Cross(b - a, c - a);
                    n[s[i]] += face;
                    n[s[i + 1]] += face;
                    n[s[i + 2]] += face;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            mesh_normals = n;
        }

        public void CombineMeshes(CombineInstance[] _combine, bool _mergeSubMeshes, bool _useMatrices)
        {
            List<Vector3> v = new List<Vector3>();
            List<Vector3> nrm = new List<Vector3>();
            List<Color> col = new List<Color>();
            List<Vector2> uvs = new List<Vector2>();
            List<int[]> subs = new List<int[]>();
            List<int> merged = new List<int>();
            bool any_normals = false, any_colors = false, any_uv = false;
            foreach (CombineInstance ci in _combine)
            {
                Mesh m = ci.mesh;
                if ((object)m == null || !m) continue;
                any_normals |= m.mesh_normals.Length > 0;
                any_colors |= m.mesh_colors.Length > 0;
                any_uv |= m.mesh_uv.Length > 0;
            }
            foreach (CombineInstance ci in _combine)
            {
                Mesh m = ci.mesh;
                if ((object)m == null || !m) continue;
                int start = v.Count;
                for (int i = 0; i < m.mesh_vertices.Length; i++)
                {
                    v.Add(_useMatrices ? ci.transform.MultiplyPoint3x4(m.mesh_vertices[i]) : m.mesh_vertices[i]);
                    if (any_normals)
                    {
                        Vector3 nv = i < m.mesh_normals.Length ? m.mesh_normals[i] : Vector3.zero;
                        nrm.Add(_useMatrices ? ci.transform.MultiplyVector(nv).normalized : nv);
                    }
                    if (any_colors) col.Add(i < m.mesh_colors.Length ? m.mesh_colors[i] : new Color(1f, 1f, 1f, 1f));
                    if (any_uv) uvs.Add(i < m.mesh_uv.Length ? m.mesh_uv[i] : Vector2.zero);
                }
                int[] src = ci.subMeshIndex >= 0 && ci.subMeshIndex < m.submeshes.Count ? m.submeshes[ci.subMeshIndex] : new int[0];
                int[] tri = new int[src.Length];
                for (int i = 0; i < src.Length; i++) tri[i] = src[i] + start;
                if (_mergeSubMeshes) merged.AddRange(tri);
                else subs.Add(tri);
            }
            mesh_vertices = v.ToArray();
            mesh_normals = nrm.ToArray();
            mesh_colors = col.ToArray();
            mesh_uv = uvs.ToArray();
            submeshes = _mergeSubMeshes ? new List<int[]> { merged.ToArray() } : subs;
            if (submeshes.Count == 0) submeshes.Add(new int[0]);
            RecalculateBounds();
        }
    }
}
