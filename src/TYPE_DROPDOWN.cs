/// <summary>
/// Option an SSimpleDropDown sets.
/// </summary>
public enum TYPE_DROPDOWN
{
    NONE
}
