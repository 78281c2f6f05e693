// Stand-in for UnityEngine.Camera: keeps its settings and does the real perspective projection between
// world, viewport and screen (the screen is Screen.width x Screen.height, or the target texture's size;
// near and far planes at Unity's defaults). Camera.main is the first enabled camera tagged "MainCamera".
// Nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        internal float nearClipPlane { get; set; } = 0.3f;

        internal float farClipPlane { get; set; } = 1000f;

        internal int cullingMask { get; set; } = -1;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public RenderTexture targetTexture { get; set; }

        public DepthTextureMode depthTextureMode { get; set; }

        public float[] layerCullDistances
        {
            get { return (float[])cull_distances.Clone(); }
            set { if (value != null && value.Length == 32) cull_distances = (float[])value.Clone(); }
        }

        float[] cull_distances = new float[32];

        public static Camera main
        {
            get { return Host.Components<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        public static Camera[] allCameras
        {
            get { return Host.Components<Camera>().Where(c => c.enabled).ToArray(); }
        }

        internal int pixelWidth { get { return (object)targetTexture != null ? targetTexture.width : Screen.width; } }

        internal int pixelHeight { get { return (object)targetTexture != null ? targetTexture.height : Screen.height; } }

        internal float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

        // Takes the other camera's settings, its place and its layer, as Unity does.
        public void CopyFrom(Camera _other)
        {
            fieldOfView = _other.fieldOfView;
            nearClipPlane = _other.nearClipPlane;
            farClipPlane = _other.farClipPlane;
            cullingMask = _other.cullingMask;
            clearFlags = _other.clearFlags;
            targetTexture = _other.targetTexture;
            depthTextureMode = _other.depthTextureMode;
            cull_distances = (float[])_other.cull_distances.Clone();
            transform.position = _other.transform.position;
            transform.rotation = _other.transform.rotation;
            gameObject.layer = _other.gameObject.layer;
        }

        // Nothing is drawn, so a render with a replacement shader has no effect.
        public void RenderWithShader(Shader _shader, string _replacementTag) { }

        public void ResetReplacementShader() { }

        // ---- projection ----

        // A world point in the camera's own frame: x right, y up, z along the view.
        Vector3 ToCamera(Vector3 _world)
        {
            return Quaternion.Inverse(transform.rotation) * (_world - transform.position);
        }

        public Vector3 WorldToViewportPoint(Vector3 _position)
        {
            Vector3 p = ToCamera(_position);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(p.x / (p.z * t * aspect) * 0.5f + 0.5f, p.y / (p.z * t) * 0.5f + 0.5f, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 _position)
        {
            Vector3 v = WorldToViewportPoint(_position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Ray ScreenPointToRay(Vector3 _position)
        {
            float vx = pixelWidth == 0 ? 0f : _position.x / pixelWidth * 2f - 1f;
            float vy = pixelHeight == 0 ? 0f : _position.y / pixelHeight * 2f - 1f;
            Quaternion r = transform.rotation;
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = new Vector3(vx * t * aspect, vy * t, 1f);
            return new Ray(transform.position + r * (dir * nearClipPlane), r * dir.normalized);
        }
    }
}
