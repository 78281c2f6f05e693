// Stand-in for UnityEngine.Renderer: the base of the renderers. Keeps its materials as Unity does:
// `material(s)` first swaps each shared material for this renderer's own copy ("<name> (Instance)"),
// `sharedMaterial(s)` does not. bounds are the world box of what it draws; isVisible is true while it
// is enabled on an active object and its bounds lie in front of an enabled camera inside its view.
// Nothing is drawn.

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        MaterialPropertyBlock property_block;

        public bool enabled { get; set; } = true;

        public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode { get; set; } = UnityEngine.Rendering.ShadowCastingMode.On;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                if (shared.Length == 0) shared = new Material[1];
                shared[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material
        {
            get
            {
                if (shared.Length == 0) return null;
                shared[0] = Own(shared[0]);
                return shared[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++) shared[i] = Own(shared[i]);
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; }
        }

        // This renderer's own copy of a material, made once.
        Material Own(Material _m)
        {
            if ((object)_m == null || !_m) return _m;
            if (ReferenceEquals(_m.instance_owner, this)) return _m;
            Material copy = new Material(_m);
            copy.name = _m.name + " (Instance)";
            copy.instance_owner = this;
            return copy;
        }

        public void SetPropertyBlock(MaterialPropertyBlock _properties)
        {
            property_block = (object)_properties == null ? null : _properties.Copy();
        }

        // ---- bounds and visibility ----

        // The box of what this renderer draws in its own space; null when it draws nothing sized.
        internal virtual Bounds? LocalBounds() { return null; }

        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds()
        {
            Bounds? local = LocalBounds();
            if (!local.HasValue) return new Bounds(transform.position, Vector3.zero);
            Vector3 min = local.Value.min, max = local.Value.max;
            Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                world.Encapsulate(transform.TransformPoint(corner));
            }
            return world;
        }

        public bool isVisible
        {
            get
            {
                if (!enabled || (object)gameObject == null || !gameObject.activeInHierarchy) return false;
                Bounds b = bounds;
                foreach (Camera cam in Camera.allCameras)
                {
                    if ((cam.cullingMask & (1 << gameObject.layer)) == 0) continue;
                    for (int i = 0; i < 9; i++)
                    {
                        Vector3 p = i == 8 ? b.center : new Vector3((i & 1) != 0 ? b.max.x : b.min.x, (i & 2) != 0 ? b.max.y : b.min.y, (i & 4) != 0 ? b.max.z : b.min.z);
                        Vector3 v = cam.WorldToViewportPoint(p);
                        if (v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f) return true;
                    }
                }
                return false;
            }
        }
    }
}
