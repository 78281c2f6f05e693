/// <summary>
/// Kind of interaction prompt. UIManager keeps one SoloFilledButton per kind, keyed by the
/// SInteractButton that carries it.
/// </summary>
public enum TYPE_UI_INTERACT
{
    NONE,
    NORMAL,
    PICK,
    CANT_PICK,
    MECHANISM,
    DOCK_BOAT,
    QUESTIONS,
    TALK,
    PET,
    FEED,
    GEM,
    ENTER_PLACE,
    RESET_ISLAND
}
