/// <summary>
/// Character a statue shows: the player (its chosen appearance) or the lover.
/// </summary>
public enum CHARACTER_ROLE
{
    PLAYER,
    LOVER
}
