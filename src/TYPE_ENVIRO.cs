/// <summary>
/// Environment set by SEnviromentChanges. SURFACE_SEA is the zero value, the open sea and its
/// islands where the game starts; ISLANDS (asked for when leaving a cave), ISLAND, ARCHIPELAGO and
/// NORMAL are other names callers use for that same surface environment.
/// </summary>
public enum TYPE_ENVIRO
{
    SURFACE_SEA = 0,
    CAVES = 1,
    LIGHTHOUSE = 2,
    ISLANDS = SURFACE_SEA,
    ISLAND = SURFACE_SEA,
    ARCHIPELAGO = SURFACE_SEA,
    NORMAL = SURFACE_SEA
}
