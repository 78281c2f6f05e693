// Stand-in for UnityEngine.Light: a light component; the game only switches its object on and off.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
    }
}
