// Stand-in for Pathfinding.OnPathDelegate: the callback that receives a finished path.
namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);
}
