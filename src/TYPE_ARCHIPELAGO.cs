/// <summary>
/// Archipelagos in playing order: (int) + 1 is the archipelago number, and the names build the
/// Wwise event, bank and save file names.
/// </summary>
public enum TYPE_ARCHIPELAGO
{
    CLASSIC,
    WIND,
    BRIDGE,
    STICKY,
    INQUISITION,
    SOLO_ISLAND
}
