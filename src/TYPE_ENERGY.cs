/// <summary>
/// Kind of energy an emitter sends; a receiver reacts only to its own kind.
/// </summary>
public enum TYPE_ENERGY
{
    RAY,
    LIGHTHOUSE_RAY
}
