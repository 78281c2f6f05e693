using UnityEngine;

/// <summary>
/// Reports GRASS no matter what was stored through the setter.
/// </summary>
[System.Serializable]
public class IslandTileGrass : IslandTile
{
    // Use this for initialization
    public IslandTileGrass()
	{

	}

    /// <summary>
    /// Type checker, checl with the back if the tile if a solid or another type
    /// </summary>
    public override ISLAND_TILE_TYPE MyType
    {
        get
        {
            return ISLAND_TILE_TYPE.GRASS;
        }
        set
        {
            base.MyType = value;
        }
    }
}
