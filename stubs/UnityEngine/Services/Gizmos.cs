// Stand-in for UnityEngine.Gizmos: keeps the colour; draws nothing.
namespace UnityEngine
{
    public static class Gizmos
    {
        private static Color current = new Color(1f, 1f, 1f, 1f);

        public static Color color
        {
            get { return current; }
            set { current = value; }
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawIcon(Vector3 center, string name)
        {
        }
    }
}
