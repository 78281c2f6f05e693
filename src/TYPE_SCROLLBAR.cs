/// <summary>
/// Option an SSimpleScrollBar sets.
/// </summary>
public enum TYPE_SCROLLBAR
{
    NONE,
    GRAPHICS_QUALITY,
    CLOUDS_QUALITY,
    ANTIALIASING_QUALITY,
    TEXTURE_QUALITY,
    SHADOWS,
    RESOLUTION,
    LANGUAGE
}
