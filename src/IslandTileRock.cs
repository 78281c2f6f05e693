using UnityEngine;

/// <summary>
/// Rock is drawn and treated as a plain solid TILE. Setting the type has no effect on what MyType
/// returns.
/// </summary>
[System.Serializable]
public class IslandTileRock : IslandTile
{

	// Use this for initialization
	public IslandTileRock ()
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
    public override IslandChunkMeshData GeneratePlane(int _x, int _y, int _z, int size, IslandChunkMeshData _meshdata, IslandChunk _plane_chunk)
    {
        return base.GeneratePlane(_x, _y, _z, size, _meshdata, _plane_chunk);
    }
}
