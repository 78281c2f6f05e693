/// <summary>
/// Emoji kind of an SEmojiID. Emojis are looked up by ID_NAME, so no kind is named in code.
/// </summary>
public enum TYPE_EMOJI
{
}
