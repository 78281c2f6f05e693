/*
 * Activates or deactivates this object by input type, using value_gamepad or value_keyboard. The
 * change listener stays registered while the object is inactive, so a later input change can
 * reactivate it.
 */
using UnityEngine;

public class SUISetActiveByInput : SUIModifiedByInput
{
    #region ChangeBetweenInput
    [SerializeField]
    bool value_keyboard;
    [SerializeField]
    bool value_gamepad;


    public override void SetAsGamepad()
    {
        gameObject.SetActive(value_gamepad);
        base.SetAsGamepad();
    }
    public override void SetAsKeyboard()
    {
        gameObject.SetActive(value_keyboard);
        base.SetAsKeyboard();
    }
    #endregion
}
