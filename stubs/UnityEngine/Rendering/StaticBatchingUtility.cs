// Stand-in for UnityEngine.StaticBatchingUtility: static batching only changes how meshes are drawn, and
// nothing is drawn here, so Combine leaves the objects as they are.
namespace UnityEngine
{
    public sealed class StaticBatchingUtility
    {
        public static void Combine(GameObject[] _gos, GameObject _staticBatchRoot) { }
    }
}
