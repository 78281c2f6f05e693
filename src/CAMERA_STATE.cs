/// <summary>
/// States of SCameraController, in the order it registers them; TEMPLE_PUZZLE has no state object
/// of its own.
/// </summary>
public enum CAMERA_STATE
{
    NORMAL,
    BLOCKED,
    SCRIPT,
    BOAT,
    ALIGN,
    AIM,
    INTRO,
    FINAL,
    POLAROID,
    LH_SCENE,
    TEMPLE_PUZZLE
}
