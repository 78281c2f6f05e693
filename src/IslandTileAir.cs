using UnityEngine;

/// <summary>
/// Always reports AIR, whatever was stored. The setter still writes the base field, but the getter
/// never reads it.
/// </summary>
[System.Serializable]
public class IslandTileAir : IslandTile
{

	// Use this for initialization
	public IslandTileAir ()
    {
         
	}



    /// <summary>
    /// Type checker, checl with the back if the tile if a solid or another type
    /// </summary>
    public override ISLAND_TILE_TYPE MyType
    {
        get
        {
            return ISLAND_TILE_TYPE.AIR;
        }
        set
        {
            base.MyType = value;
        }
    }

    /// <summary>
    /// Air adds no geometry.
    /// </summary>
    public override IslandChunkMeshData GeneratePlane(int _x, int _y, int _z, int size, IslandChunkMeshData _meshdata, IslandChunk _plane_chunk)
    {
        return _meshdata;
    }
}
