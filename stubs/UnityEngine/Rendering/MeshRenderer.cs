// Stand-in for UnityEngine.MeshRenderer: draws (nothing of) the mesh of the MeshFilter beside it; its
// bounds are that mesh's bounds in world space.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        internal override Bounds? LocalBounds()
        {
            MeshFilter filter = (object)gameObject == null ? null : gameObject.GetComponent<MeshFilter>();
            if ((object)filter == null || !filter || (object)filter.sharedMesh == null || !filter.sharedMesh) return null;
            return filter.sharedMesh.bounds;
        }
    }
}
