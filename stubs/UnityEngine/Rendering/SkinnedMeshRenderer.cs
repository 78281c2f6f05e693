// Stand-in for UnityEngine.SkinnedMeshRenderer: keeps its mesh; its bounds are the mesh's bounds in
// world space (no bones or skinning).
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        internal override Bounds? LocalBounds()
        {
            if ((object)sharedMesh == null || !sharedMesh) return null;
            return sharedMesh.bounds;
        }
    }
}
