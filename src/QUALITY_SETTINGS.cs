/// <summary>
/// Graphics quality tier: the scrollbar step index and the Unity quality level.
/// </summary>
public enum QUALITY_SETTINGS
{
    LOW,
    MEDIUM,
    ULTRA
}
