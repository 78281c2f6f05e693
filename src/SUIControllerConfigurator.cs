/*
 * Runs the controller configuration screen. It registers itself on the singleton, shows or hides
 * its child canvas, and steps an overlay image through a list of sprites, tinting the current one
 * green through ShowAsValid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Shows the UI of the controller at startup
/// </summary>
public class SUIControllerConfigurator : MonoBehaviour {

    Canvas canvas;
    [SerializeField]
    Text text_input_to_configure;
    [SerializeField]
    Image image_overlay_actual;
    [SerializeField]
    List<Sprite> list_sprites_overlay= new List<Sprite>();
    int index_actual_overlay = 0;

    IEnumerator anim_valid_rutine;

    void Awake()
    {
        Singleton.Instance.UIControllerConfigurator = this;
        // Passing true also finds a Canvas on an inactive child, so the canvas can start hidden.
        canvas = GetComponentInChildren<Canvas>(true);
    }

    public void Show()
    {
        if (canvas != null)
        {
            canvas.gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        if (canvas != null)
        {
            canvas.gameObject.SetActive(false);
        }
    }

    public void ResetOverlay()
    {
        index_actual_overlay = 0;
        ShowActualOverlay();
    }

    public void ShowActualOverlay()
    {
        image_overlay_actual.color = Color.white;
        // Needs a non-empty sprite list; ResetOverlay relies on this to show index 0.
        image_overlay_actual.sprite = list_sprites_overlay[index_actual_overlay];
    }

    public void SetTextInput(string _text)
    {
        if (text_input_to_configure != null)
        {
            text_input_to_configure.text = _text;
        }
    }

    public void ShowNextOverlay()
    {
        // Stops at the last sprite instead of wrapping: with three sprites, calls made after index
        // 2 change nothing, and any green tint from ShowAsValid stays.
        if(index_actual_overlay+1 < list_sprites_overlay.Count)
        {
            index_actual_overlay++;
            image_overlay_actual.color = Color.white;
            image_overlay_actual.sprite = list_sprites_overlay[index_actual_overlay];
        }
    }

    public void ShowAsValid()
    {
        image_overlay_actual.color = Color.green;
    }

    IEnumerator DoAnimValidOnCurrent()
    {
        yield return null;
    }
}
