/// <summary>
/// Input configurations known to InputManager, one SInputBaseConfiguration each.
/// </summary>
public enum TYPE_INPUT
{
    PC_360,
    PC_ONE,
    PC_PS4,
    MAC_360,
    MAC_ONE,
    CUSTOM,
    PC_MOUSE
}
