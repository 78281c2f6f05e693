/// <summary>
/// Tile kind flags. BaseTerrain stores them as ints: the low six bits pick the tile class in
/// IslandChunk (0 air, 1 surface, 2 tile, 4 dock), and the decoration flags sit above them so that
/// they can be OR-ed in without changing the class. AIR and NONE are both zero, which IsType and
/// the face checks of IslandTileSurface rely on.
/// </summary>
[System.Flags]
public enum ISLAND_TILE_TYPE
{
    AIR = 0,
    NONE = AIR,
    SURFACE = 1 << 0,
    TILE = 1 << 1,
    DOCK = 1 << 2,
    GRASS = 1 << 6,
    TREE = 1 << 7,
    ROCK = 1 << 8
}
