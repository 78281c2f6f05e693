/// <summary>
/// One physical input (a key or an axis) bound to a command of an input configuration.
/// </summary>
public interface IInput
{
    string Command { get; set; }

    void UpdateInput();

    float GetValue();

    float GetValueRaw();

    void SetInputManager(InputManager _input);
}
