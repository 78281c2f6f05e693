/// <summary>
/// What an SOptionsSelector sets; its item index is cast to SCharacterSelection.GENDER.
/// </summary>
public enum TYPE_SELECTOR
{
    NONE,
    GENDER,
    GENDER_APPEARANCE,
    LOVE_APPEARANCE
}
