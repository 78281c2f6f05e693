using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Esta clase tendra en cuenta el polo magnetico de cada cara.
/// Solamente tendremos en cuenta 6 caras que definiran la Orientacion del polo magnetico.
/// Y despues tendremos otra clase para las caras que fijarán que Polo se tendrá en cuenta.
/// </summary>
public class SMagnetPoleCube {

    /// <summary>
    /// Holds exactly six faces once Initialize has run; index order matches the face indices used
    /// by AddPointToface.
    /// </summary>
    public List<SFacePoleCube> list_face_cube;//patron MVC para los datos y la logica

    // Utility vars:
    public SMagneticBox magnetic_box_linked;

    public SMagnetPoleCube() {

    }

    #region INITIALIZERS
    /// <summary>
    /// Inicializando este objeto.
    /// </summary>
    /// <param name="_magnetic_box_linked">Caja magnetica cuyo polo se le asignará a cada cara.</param>
    public void Initialize(SMagneticBox _magnetic_box_linked, bool _is_iron = false) {
        magnetic_box_linked = _magnetic_box_linked;

        list_face_cube = new List<SFacePoleCube>();

        // Every face starts with the linked box's pole, or IRON for all six when _is_iron is set;
        // per-face poles are not varied here.
        for (int i = 0; i < 6;i++ ) {
            if (!_is_iron) {
                list_face_cube.Add(new SFacePoleCube(_magnetic_box_linked.MyMagneticPole, this));
            } else {
                list_face_cube.Add(new SFacePoleCube(MAGNETIC_POLE.IRON, this));
            }
        }
    }
    #endregion

    #region TOOLS
    /// <summary>
    /// The index must be 0 to 5; the list throws on anything else. Add four vertices per face
    /// before BuildFaces.
    /// </summary>
    public void AddPointToface(Vector3 _pos_vertex, int _index_face) {
        list_face_cube[_index_face].list_vertex_face.Add(_pos_vertex);
    }

    /// <summary>
    /// Construimos todas las caras de este cubo.
    /// </summary>
    public void BuildFaces () {
        // Call after all vertices are added, since each face averages what it holds at that
        // moment.
        for (int i = 0; i < list_face_cube.Count;i++ ) {
            list_face_cube[i].BuildFace();
        }
    }
    #endregion
}
