using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The buffers a chunk fills while its tiles build their planes, later copied into the chunk's
/// Mesh and MeshCollider. Every vertex goes to both the render and the collider buffers, and the
/// triangle helpers index the vertices added last. UV is filled by the tiles themselves, one UV
/// per vertex.
/// </summary>
public class IslandChunkMeshData
{
    public List<Vector3> vertices = new List<Vector3>();
    public List<int> triangles = new List<int>();
    public List<Color> colors = new List<Color>();
    public List<Vector2> UV = new List<Vector2>();

    public List<Vector3> colVertices = new List<Vector3>();
    public List<int> colTriangles = new List<int>();

    public IslandChunkMeshData()
    {

    }

    public void AddVertex(Vector3 _vertex, Color _color)
    {
        vertices.Add(_vertex);
        colors.Add(_color);

        colVertices.Add(_vertex);
    }

    /// <summary>
    /// Two triangles over the last four vertices, taken in order (0, 1, 2) and (0, 2, 3).
    /// </summary>
    public void AddQuadTriangles()
    {
        AddTriangle(triangles, vertices.Count - 4, vertices.Count - 3, vertices.Count - 2);
        AddTriangle(triangles, vertices.Count - 4, vertices.Count - 2, vertices.Count - 1);

        AddTriangle(colTriangles, colVertices.Count - 4, colVertices.Count - 3, colVertices.Count - 2);
        AddTriangle(colTriangles, colVertices.Count - 4, colVertices.Count - 2, colVertices.Count - 1);
    }

    /// <summary>
    /// One triangle over the last three vertices, in the order they were added.
    /// </summary>
    public void AddTrinagleIndex()
    {
        AddTriangle(triangles, vertices.Count - 3, vertices.Count - 2, vertices.Count - 1);

        AddTriangle(colTriangles, colVertices.Count - 3, colVertices.Count - 2, colVertices.Count - 1);
    }

    private void AddTriangle(List<int> _list_triangles, int _a, int _b, int _c)
    {
        _list_triangles.Add(_a);
        _list_triangles.Add(_b);
        _list_triangles.Add(_c);
    }
}
