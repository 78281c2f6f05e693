using UnityEngine;

/// <summary>
/// Has no setter override, so setting MyType writes the base field, but the getter still always
/// returns DOCK.
/// </summary>
public class IslandTileDock : IslandTile
{

	// Use this for initialization
	public IslandTileDock ()
    {
         
	}



    /// <summary>
    /// Type checker, checl with the back if the tile if a solid or another type
    /// </summary>
    public override ISLAND_TILE_TYPE MyType
    {
        get
        {
            return ISLAND_TILE_TYPE.DOCK;
        }
    }
}
