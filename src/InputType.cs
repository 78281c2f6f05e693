/// <summary>
/// Kind of input added to the custom configuration by InputManager.AddInput.
/// </summary>
public enum InputType
{
    Button,
    JoystickAxis
}
