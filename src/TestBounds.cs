/*
 * Logs every frame the extents of the renderer's world-space bounds beside the shared mesh's local
 * bounds, for comparison.
 */
using UnityEngine;

public class TestBounds : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
        Debug.Log(" Render bounds " + GetComponent<Renderer>().bounds.extents);
        // Mesh extents are logged only when a MeshFilter or SkinnedMeshRenderer is present on the
        // object.
        if (GetComponent<MeshFilter>()) {
            Debug.Log(" Mesh Bounds " + GetComponent<MeshFilter>().sharedMesh.bounds.extents);
        }
        if (GetComponent<SkinnedMeshRenderer>()) {
            Debug.Log(" SkinnedMesh Bounds " + GetComponent<SkinnedMeshRenderer>().sharedMesh.bounds.extents);
        }
    }
}
