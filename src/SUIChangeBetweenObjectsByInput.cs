/*
 * Shows one of two objects according to the input type: the gamepad object when a gamepad is
 * active, otherwise the keyboard object. Either reference may be null. The base class decides
 * which method runs and when.
 */
using UnityEngine;

public class SUIChangeBetweenObjectsByInput : SUIModifiedByInput
{
    #region ChangeBetweenInput
    [SerializeField]
    GameObject go_gamepad;
    [SerializeField]
    GameObject go_keyboard;

    public override void Start()
    {
        base.Start();

    }

    public override void SetAsGamepad()
    {
        if(go_gamepad != null)
        {
            go_gamepad.gameObject.SetActive(true);
        }
        if (go_keyboard != null)
        {
            go_keyboard.gameObject.SetActive(false);
        }
        // The base versions are empty; they are called so the chain stays intact for any further
        // subclass.
        base.SetAsGamepad();
    }
    public override void SetAsKeyboard()
    {
        if (go_gamepad != null)
        {
            go_gamepad.gameObject.SetActive(false);
        }
        if (go_keyboard != null)
        {
            go_keyboard.gameObject.SetActive(true);
        }
        base.SetAsKeyboard();
    }
    #endregion
}
