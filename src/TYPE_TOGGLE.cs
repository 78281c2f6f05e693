/// <summary>
/// Option an SSimpleToggle sets.
/// </summary>
public enum TYPE_TOGGLE
{
    NONE,
    BLOOM,
    INVERT_AXIS_Y,
    VIGNETTING,
    MOTION_BLUR,
    MUTE,
    FULL_SCREEN,
    CAMERA_ASISTANCE,
    DEPTH_OF_FIELD
}
