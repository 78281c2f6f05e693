// Stand-in for UnityEngine.Cloth: keeps its settings; no cloth is simulated, so ClearTransformMotion
// has nothing to clear.
namespace UnityEngine
{
    public sealed class Cloth : Component
    {
        public bool enabled { get; set; } = true;

        public Vector3 externalAcceleration { get; set; }

        public float useContinuousCollision { get; set; }

        public void ClearTransformMotion() { }
    }
}
