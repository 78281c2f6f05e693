using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One face of a SMagnetPoleCube: its pole, its vertices in the mesh's local space and its computed
/// center.
/// </summary>
public class SFacePoleCube {
    public SMagnetPoleCube own_cube;
    public Vector3 pos_center_face;
    public MAGNETIC_POLE face_pole;//con el que hablará hacia el exterior.
    public List<Vector3> list_vertex_face = new List<Vector3>();

    /// <summary>
    /// Constructor de la cara
    /// </summary>
    /// <param name="_mag_pole">Polo de la cara.</param>
    public SFacePoleCube(MAGNETIC_POLE _mag_pole, SMagnetPoleCube _magnet_cube) {
        face_pole = _mag_pole;        
        own_cube = _magnet_cube;
    }

    #region TOOLS
    /// <summary>
    /// Construimos la cara
    /// </summary>
    public void BuildFace () {
        float x = 0;
        float y = 0;
        float z = 0;

        // Sums every vertex, but the divide below is fixed at four, so the center is only the true
        // average for exactly four vertices.
        for (int i = 0; i < list_vertex_face.Count; i++) {
            x += list_vertex_face[i].x;
            y += list_vertex_face[i].y;
            z += list_vertex_face[i].z;
        }

        // Example: corners (0,0,0), (1,0,0), (0,1,0), (1,1,0) sum to (2,2,0), giving the center
        // (0.5,0.5,0). An empty face gives the zero vector.
        x /= 4; y /= 4; z /= 4;
        pos_center_face = new Vector3(x, y, z);
    }

    /// <summary>
    /// Devuelve el centro de la cara en coordenadas globales.
    /// </summary>
    public Vector3 GetPosFaceInWorld() {
        // Needs BuildFace to have run and the linked box to have a MeshCubeLogic; the center is
        // local to that mesh's transform.
        return own_cube.magnetic_box_linked.MeshCubeLogic.transform.TransformPoint(pos_center_face);
    }

    /// <summary>
    /// Transforma la direccion local de la cara a la global.
    /// </summary>
    public Vector3 GetDirectionFaceInWorld() {
        // Treats the local center as a direction, so scale and position of the transform do not
        // affect the result, only rotation.
        return own_cube.magnetic_box_linked.MeshCubeLogic.transform.TransformDirection(pos_center_face);
    }

    #endregion
}
