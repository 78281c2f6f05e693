// Stand-in for UnityEngine.MeshFilter: holds the mesh its MeshRenderer draws. `mesh` first gives the
// filter its own copy of a shared mesh ("<name> Instance"), or a new empty mesh when it has none; a
// mesh assigned through `mesh` counts as the filter's own.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get
            {
                Mesh current = sharedMesh;
                bool has = (object)current != null && current;
                if (has && ReferenceEquals(current.instance_owner, this)) return current;
                Mesh copy = has ? current.Copy() : new Mesh();
                if (has) copy.name = current.name + " Instance";
                copy.instance_owner = this;
                sharedMesh = copy;
                return copy;
            }
            set
            {
                sharedMesh = value;
                if ((object)value != null) value.instance_owner = this;
            }
        }
    }
}
