/// <summary>
/// Pole of a magnetic box face. Like poles repel and unlike poles attract; IRON is attracted by
/// either pole.
/// </summary>
public enum MAGNETIC_POLE
{
    NORTH,
    SOUTH,
    IRON
}
