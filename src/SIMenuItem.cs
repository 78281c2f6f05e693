using UnityEngine.UI;

/// <summary>
/// An item of an options or pause menu screen.
/// </summary>
public interface SIMenuItem
{
    void Over();

    void OverOff();

    void Click();

    void Cancel();

    void MoveInput(DIRECTIONS _direction);

    void ReceiveHorizontalLeft(float _value_axis);

    void ReceiveVerticalLeft(float _value_axis);

    void SetColors(ColorBlock _colorblock);
}
