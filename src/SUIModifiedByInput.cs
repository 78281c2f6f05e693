/*
 * Base for UI that follows the current input type. Start subscribes to the input manager's change
 * event and applies the current type; OnEnable reapplies it on later enables. A gamepad maps to
 * SetAsGamepad and every other type maps to SetAsKeyboard.
 */
using UnityEngine;

public class SUIModifiedByInput : MonoBehaviour
{
    bool initialized = false;
    #region ChangeBetweenInput
    virtual public void Start()
    {
        Singleton.Instance.InputManager.OnInputChange.AddListener(InputHasChanged);
        SetAsActualInput();
        initialized = true;

    }
    public void InputHasChanged()
    {
        SetAsActualInput();
    }

    void OnEnable()
    {
        // On the first enable OnEnable runs before Start, so the first application is left to
        // Start.
        if (initialized)
        {
            SetAsActualInput();
        }
    }
    virtual public void SetAsActualInput()
    {
        if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.GAMEPAD)
        {
            SetAsGamepad();
        }
        else
        {
            SetAsKeyboard();
        }
    }
    virtual public void SetAsKeyboard()
    { 
    
    }
    virtual public void SetAsGamepad()
    {

    }
    #endregion
}
