using UnityEngine;

/// <summary>
/// Keeps the pathfinding graph where it is needed: its bounds follow the island the player is on,
/// or the player or the boat, and regions are rebuilt after boxes or placed objects change the
/// ground. Registers itself as Singleton.Instance.AstarPathManager; with no AstarPath in the scene
/// the rebuilds do nothing.
/// </summary>
public class SAstarpathManager : MonoBehaviour
{
    /// <summary>
    /// Size of the graph when it is moved to the player or the boat, until an island's bounds set
    /// another size.
    /// </summary>
    [SerializeField]
    private Vector3 graph_size = new Vector3(64.0f, 32.0f, 64.0f);

    /// <summary>
    /// Region rebuilt around the player after an object is placed.
    /// </summary>
    [SerializeField]
    private Vector3 player_update_size = new Vector3(3.0f, 3.0f, 3.0f);

    /// <summary>
    /// The region the graph covers.
    /// </summary>
    private Bounds graph_bounds;

    void Awake()
    {
        Singleton.Instance.AstarPathManager = this;
        graph_bounds = new Bounds(transform.position, graph_size);
    }

    /// <summary>
    /// Rebuilds the graph in the box of this centre and size.
    /// </summary>
    public void UpdateGraph(Vector3 _center, Vector3 _size)
    {
        if (AstarPath.active == null)
        {
            return;
        }

        AstarPath.active.UpdateGraphs(new Bounds(_center, _size));
    }

    public void UpdateGraphAtPlayerPos()
    {
        UpdateGraph(Singleton.Instance.CharacterController.transform.position, player_update_size);
    }

    /// <summary>
    /// Rebuilds the graph over all its bounds, as needed after they moved.
    /// </summary>
    public void UpdateGraphWholeBounds()
    {
        if (AstarPath.active == null)
        {
            return;
        }

        AstarPath.active.UpdateGraphs(graph_bounds);
    }

    /// <summary>
    /// The graph takes these bounds (an island's, in world space); it is rebuilt by
    /// UpdateGraphWholeBounds.
    /// </summary>
    public void MoveGraphBounds(Bounds _bounds)
    {
        graph_bounds = _bounds;
    }

    public void MoveGraphBoundsToPlayer()
    {
        graph_bounds = new Bounds(Singleton.Instance.CharacterController.transform.position, graph_size);
    }

    public void MoveGraphBoundsToBoat()
    {
        graph_bounds = new Bounds(Singleton.Instance.BoatManager.transform.position, graph_size);
    }
}
