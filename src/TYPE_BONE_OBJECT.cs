/// <summary>
/// Bone an equipped object is attached to; SCRIPT objects place themselves.
/// </summary>
public enum TYPE_BONE_OBJECT
{
    RIGHT_HAND,
    LEFT_HAND,
    HEAVY_FRONT_BOTH,
    HEAVY_BACK_BOTH,
    SCRIPT
}
