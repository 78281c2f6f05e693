/// <summary>
/// Pad and menu directions. NONE is the zero value, so an unset direction means no direction.
/// </summary>
public enum DIRECTIONS
{
    NONE,
    UP,
    DOWN,
    LEFT,
    RIGHT
}
