/*
 * Tile classes whose MyType getter returns a constant whatever is stored: IslandTileTree gives
 * TREE and its subclass IslandTileTreeGrass gives TILE, and both setters forward to the base
 * property. SoloEnum has no members.
 */
using UnityEngine;

[System.Serializable]
public class IslandTileTree : IslandTile
{

    public IslandTileTree()
    {

    }

    public override ISLAND_TILE_TYPE MyType
    {
        get
        {
            return ISLAND_TILE_TYPE.TREE;
        }

        set
        {
            base.MyType = value;
        }
    }

}
public class IslandTileTreeGrass : IslandTileTree
{
    public IslandTileTreeGrass()
    {

    }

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

}
public class SoloEnum
{

}
