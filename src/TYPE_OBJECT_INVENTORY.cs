/// <summary>
/// Inventory category of an object; each category has its own grid and screen.
/// </summary>
public enum TYPE_OBJECT_INVENTORY
{
    TOOL,
    RESOURCE,
    PROCESSED,
    KEY_OBJECT,
    DOCUMENTS,
    POLAROID
}
