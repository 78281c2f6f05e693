// Stand-in for UnityEngine.PhysicMaterial: an asset that colliders keep; there is no friction or bounce
// to use it for.
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
    }
}
