/// <summary>
/// Button that completes a SoloFilledButton; each maps to one InputManager button event.
/// </summary>
public enum BUTTONS
{
    BUTTON_A,
    BUTTON_B,
    BUTTON_X,
    BUTTON_Y,
    BUTTON_SELECT,
    BUTTON_CLICK,
    BUTTON_NUM_1,
    BUTTON_NUM_2,
    BUTTON_NUM_3,
    BUTTON_TWEET
}
