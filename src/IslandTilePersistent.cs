using UnityEngine;

/// <summary>
/// A tile that knows its own island coordinates so it can be found and saved apart from the terrain
/// array.
/// </summary>
interface IPersistent
{
    int X
    {
        get;
        set;
    }

    int Y
    {
        get;
        set;
    }

    int Z
    {
        get;
        set;
    }
    void SetPos(int _x, int _y, int _z);

    bool IsSameCoords(int _x, int _y, int _z);
}

/// <summary>
/// These tiles hold their own position so they can be saved in list_persistent_tiles and matched
/// back to a cell.
/// </summary>
[System.Serializable]
public class IslandTilePersistent : IslandTile, IPersistent
{
    /// <summary>
    /// The coordinates are private fields with no SerializeField, so Unity's serializer does not
    /// store them.
    /// </summary>
    private int island_x;
    private int island_y;
    private int island_z;
    public int test_counter = 100;

    // Use this for initialization
    public IslandTilePersistent()
	{

	}

    /// <summary>
    /// Type checker, checl with the back if the tile if a solid or another type
    /// </summary>
    public override ISLAND_TILE_TYPE MyType
    {
        get
        {
            return ISLAND_TILE_TYPE.TILE;
        }
        set
        {
            base.MyType = value;
        }
    }

    /// <summary>
    /// Posición en x de la isla del tile.
    /// </summary>
    public int X
    {
        get
        {
            return island_x;
        }
        set
        {
            island_x = value;
        }
    }

    /// <summary>
    /// Posición en y de la isla del tile.
    /// </summary>
    public int Y
    {
        get
        {
            return island_y;
        }
        set
        {
            island_y = value;
        }
    }

    /// <summary>
    /// Posición en z de la isla del tile.
    /// </summary>
    public int Z
    {
        get
        {
            return island_z;
        }
        set
        {
            island_z = value;
        }
    }
    public void SetPos(int _x, int _y, int _z)
    {
        island_x = _x;
        island_y = _y;
        island_z = _z;
    }

    /// <summary>
    /// Exact match on all three axes, used to find the saved tile for a cell.
    /// </summary>
    public bool IsSameCoords(int _x, int _y, int _z)
    {
        if (_x == this.X && _y == this.Y && _z == this.Z)
            return true;
        return false;
    }

    public override IslandChunkMeshData GeneratePlane(int _x, int _y, int _z, int size, IslandChunkMeshData _meshdata, IslandChunk _plane_chunk)
    {
        return base.GeneratePlane(_x, _y, _z, size, _meshdata, _plane_chunk);
    }
}
