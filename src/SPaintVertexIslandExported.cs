/*
 * Writes per-vertex mask colors into the island mesh once at start: vertices facing mostly up at
 * or above half of height_initial_ground become green, and all others red.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adding as component mask colors to the island (exported version)
/// </summary>
public class SPaintVertexIslandExported : MonoBehaviour
{
    [SerializeField] private MeshFilter mesh_filter_island;
    [SerializeField] private float height_initial_ground;

    private void Start()
    {
        PaintVertex();
    }

    private void Update()
    {
        
    }

    public void PaintVertex()
    {
        Mesh mesh = mesh_filter_island.sharedMesh;
        // Normals are recalculated on the shared mesh, so the dot test uses current normals and
        // every filter sharing this mesh gets the colors.
        mesh.RecalculateNormals();
        List<Color> colors = new List<Color>();
        for (int i = 0; i < mesh.vertexCount; i++)
        {
            // A dot above 0.75 means the normal is within about 41 degrees of up; e.g. with
            // height_initial_ground 10, an upward vertex at local y 4 is red and one at y 5 is
            // green.
            if (Vector3.Dot(mesh.normals[i], Vector3.up) > 0.75f)
            {
                // Vertical
                if (mesh.vertices[i].y >= height_initial_ground * 0.5f)
                {
                    colors.Add(Color.green);
                }
                else
                {
                    colors.Add(Color.red);
                }
            }
            else
            {
                // Under
                colors.Add(Color.red);
            }
        }

        mesh.SetColors(colors);
    }
}
