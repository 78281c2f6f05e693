using UnityEngine;

/// <summary>
/// A persistent solid tile whose opened state is saved with the island.
/// </summary>
[System.Serializable]
public class IslandTileChest : IslandTilePersistent
{
    [SerializeField]
    public bool is_opened = false;

    // Use this for initialization
    public IslandTileChest()
	{

	}



    /// <summary>
    /// Type checker, checl with the back if the tile if a solid or another type
    /// </summary>
    public override ISLAND_TILE_TYPE MyType
    {
        // Always reports TILE, whatever was stored through the setter.
        get
        {
            return ISLAND_TILE_TYPE.TILE;
        }
        set
        {
            base.MyType = value;
        }
    }

    public override IslandChunkMeshData GeneratePlane(int _x, int _y, int _z, int size, IslandChunkMeshData _meshdata, IslandChunk _plane_chunk)
    {
        return base.GeneratePlane(_x, _y, _z, size, _meshdata, _plane_chunk);
    }
}
