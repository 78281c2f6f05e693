/*
 * Swaps the sprite on this object's Image between a gamepad sprite and a keyboard sprite as the
 * input type changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SUIChangeImageSpriteByInput : SUIModifiedByInput {

    #region ChangeBetweenInput

    Image image_change_sprite;
    [SerializeField]
    Sprite sprite_gamepad;
    [SerializeField]
    Sprite sprite_keyboard;

    public override void Start()
    {
        // Must come before base.Start, which applies the current input right away and needs the
        // Image.
        image_change_sprite = GetComponent<Image>();
        base.Start();

    }

    public override void SetAsGamepad()
    {
        if (image_change_sprite != null)
        {
            image_change_sprite.sprite = sprite_gamepad;
        }
        base.SetAsGamepad();
    }
    public override void SetAsKeyboard()
    {
        if (image_change_sprite != null)
        {
            image_change_sprite.sprite = sprite_keyboard;
        }
        base.SetAsKeyboard();
    }
    #endregion
}
