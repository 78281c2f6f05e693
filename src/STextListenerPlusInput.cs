/*
 * Shows text that differs by input device and refreshes whenever the input manager reports a
 * change.
 */
using UnityEngine;

public class STextListenerPlusInput : STextListenerLocalizator 
{
    private void Start()
    {
        Singleton.Instance.InputManager.OnInputChange.AddListener(RefreshInput);
    }

    private void RefreshInput()
    {
        RefreshLanguage();
    }

    public override void RefreshLanguage()
    {
        if (my_text == null)
            InitializeText();

        // An empty key leaves the current text as it is.
        if (string.IsNullOrEmpty(Key))
            return;

        // The device suffix is appended to the key: key "jump" reads "jump_gamepad" with a gamepad
        // and "jump_keyboard" otherwise.
        if (Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.GAMEPAD)
            my_text.text = Singleton.Instance.TextManager.GetText(type, key + "_gamepad");
        else
            my_text.text = Singleton.Instance.TextManager.GetText(type, key + "_keyboard");
    }
}
