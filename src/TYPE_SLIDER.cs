/// <summary>
/// Option an SSimpleSlider sets.
/// </summary>
public enum TYPE_SLIDER
{
    NONE,
    BRIGHTNESS,
    SOUND_VOLUME,
    MUSIC_VOLUME,
    MASTER_VOLUME,
    MOUSE_SENSITIVITY,
    AIM_SENSITIVITY,
    POLAROID_SENSITIVITY
}
