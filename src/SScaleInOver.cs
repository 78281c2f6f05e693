/*
 * Enlarges a UI element while the mouse is over it and restores its scale afterwards; hover events
 * from other input types are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Scala un UI para simular un over cuando en el apuntado del raton
/// </summary>
public class SScaleInOver : EventTrigger {
    [SerializeField]
    float scale_on_over = 1.2f;
    float default_scale;
    RectTransform rect_transform;
    
    void Awake()
    {
        rect_transform = GetComponent<RectTransform>();
        // Only the x component is stored, and the exit path restores it on all three axes, so the
        // element is assumed to start uniformly scaled.
        default_scale = rect_transform.localScale.x;
    }

    public override void OnPointerEnter(PointerEventData data)
    {
        if (Singleton.Instance.InputManager!= null && Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.MOUSE)
        {
            OnOver(true);
        }
    }

    public override void OnPointerExit(PointerEventData data)
    {
        if (Singleton.Instance.InputManager != null && Singleton.Instance.InputManager.GetActualType() == InputManager.INPUT_TYPE.MOUSE)
        {
            OnOver(false);
        }
    }

    private void OnOver(bool _value)
    {
        if (rect_transform != null)
        {
            if (_value)
            {
                // The hover scale is a fixed 1.25 on every axis.
                rect_transform.localScale = Vector3.one * 1.25f;
            }
            else
            {
                rect_transform.localScale = Vector3.one * default_scale;
            }
        }
    }
}
