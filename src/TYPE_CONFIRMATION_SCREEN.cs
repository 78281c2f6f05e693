/// <summary>
/// Question shown by SUIConfirmationScreen.
/// </summary>
public enum TYPE_CONFIRMATION_SCREEN
{
    LOAD,
    EXIT_GAME,
    NEW_GAME,
    EXIT_TO_MENU
}
