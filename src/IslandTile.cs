/*
 * Base class for island tiles. It holds a stored type that subclasses may override and a neighbour
 * mask built from the chunk around the tile. The base GeneratePlane adds nothing to the mesh.
 */
using UnityEngine;

[System.Serializable]
public class IslandTile 
{
    /// <summary>
    /// Not serialized, because UpdateNeighbours recomputes it from the chunk.
    /// </summary>
    [System.NonSerialized]
    protected int case_neighbours;
    [System.NonSerialized]
    protected int case_neighbours_up;
    [SerializeField]
    private ISLAND_TILE_TYPE my_type = ISLAND_TILE_TYPE.TILE;

    // Use this for initialization
    public IslandTile()
    {
        
    }

    /// <summary>
    /// Type checker, checl with the back if the tile if a solid or another type
    /// </summary>
    public virtual ISLAND_TILE_TYPE MyType
    {
        get
        {
            return my_type;
        }
        set
        {
            my_type = value;
        }
    }

    /// <summary>
    /// Interface to compat the old "CaseNeighbours"
    /// </summary>
    /// <returns></returns>
    public int CaseNeighbours
    {
        get
        {
            return case_neighbours;
        }
    }

    /// <summary>
    /// The base version returns the mesh data unchanged, so a tile type that does not override it
    /// contributes no geometry.
    /// </summary>
    public virtual IslandChunkMeshData GeneratePlane(int _x, int _y, int _z, int size, IslandChunkMeshData _meshdata, IslandChunk _plane_chunk)
    {
        return _meshdata;
    }

    /// <summary>
    /// Builds a 4-bit mask of the horizontal neighbours that are not AIR: x-1 adds 1, z+1 adds 2,
    /// x+1 adds 4 and z-1 adds 8. The result is in the range 0 to 15. For example, solid tiles at
    /// x-1 and x+1 only give 1 + 4 = 5. The y axis is not checked.
    /// </summary>
    public int UpdateNeighbours(int _x, int _y, int _z, IslandChunk _plane_chunk)
    {
        case_neighbours = 0;
        if (_plane_chunk.GetTile(_x - 1, _y, _z).MyType != ISLAND_TILE_TYPE.AIR)
        {
            case_neighbours += 1;
        }
        if (_plane_chunk.GetTile(_x, _y, _z + 1).MyType != ISLAND_TILE_TYPE.AIR)
        {
            case_neighbours += 2;
        }
        if (_plane_chunk.GetTile(_x + 1, _y, _z).MyType != ISLAND_TILE_TYPE.AIR)
        {
            case_neighbours += 4;
        }
        if (_plane_chunk.GetTile(_x, _y, _z - 1).MyType != ISLAND_TILE_TYPE.AIR)
        {
            case_neighbours += 8;
        }
        return case_neighbours;
    }

    /// <summary>
    /// Tests flags with a bitwise AND against the stored my_type field, not the overridable MyType.
    /// A subclass whose getter returns a fixed type is therefore tested against the stored value,
    /// which is TILE by default.
    /// </summary>
    public bool IsType(ISLAND_TILE_TYPE _other)
    {
        if ((my_type & _other) != ISLAND_TILE_TYPE.AIR)
        {
            return true;
        }
        return false;
    }
}
