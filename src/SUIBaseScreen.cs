/*
 * Provides shared show and hide logic for screens whose canvas sits on a child object. Initialize
 * must run first: it caches the child Canvas, AlphaTweens and CanvasGroup, including inactive
 * ones, and every other member relies on those references. Show and Hide switch the screen
 * instantly through the group alpha, or through the Canvas enabled flag when there is no group.
 * ShowFading and HideFading go through the tween and pass along an optional callback.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base class to put on all Canvas requires to fade in and fade-out and can be disabled/enabled.
/// </summary>
public class SUIBaseScreen : MonoBehaviour
{
    protected Canvas canvas_script;
    protected GameObject canvas_go;
    protected AlphaTweens alpha_fade;
    protected CanvasGroup canvas_group;
    protected bool is_initialized;

    public bool IsFullyShown
    {
        get
        {
            // The alpha is compared exactly to 1, so a screen that is mid-fade is not fully shown.
            // IsFullyHidden likewise needs an alpha of exactly 0 or an inactive object.
            if (canvas_go.activeInHierarchy && canvas_group.alpha == 1)
            {
                return true;
            }
            return false;
        }
    }
    public bool IsFullyHidden
    {
        get
        {
            if (!canvas_go.activeInHierarchy || canvas_group.alpha == 0)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Activates the canvas object and immediately deactivates it, so its components get their
    /// first activation before the screen starts hidden.
    /// </summary>
    public void ActivateAndDeactivateCanvas()
    {
        if (canvas_go != null)
        {
            canvas_go.SetActive(true);
            canvas_go.SetActive(false);
        }
    }

    public virtual void Initialize()
    {
        canvas_script = GetComponentInChildren<Canvas>(true);
        if (canvas_script != null)
        {
            canvas_go = canvas_script.gameObject;
        }
        alpha_fade = GetComponentInChildren<AlphaTweens>(true);
        canvas_group = GetComponentInChildren<CanvasGroup>(true);
        is_initialized = true;
    }

    public virtual void Show()
    {
        canvas_go.SetActive(true);
        if (canvas_group != null)
        {
            canvas_group.alpha = 1;
        }
        else
        {
            canvas_script.enabled = true;
        }
    }

    public virtual void Hide()
    {
        if (canvas_group != null)
        {
            canvas_group.alpha = 0;
        }
        else
        {
            canvas_script.enabled = false;
        }
        canvas_go.SetActive(false);
    }

    public void ShowFading(UnityEngine.Events.UnityAction _callback_show = null)
    {
        canvas_go.SetActive(true);
        if (alpha_fade != null)
            alpha_fade.FromAlphatoTarget(0, 1, 1, 0, _callback_show);
    }

    public void HideFading(UnityEngine.Events.UnityAction _callback_hide = null)
    {
        // This leaves canvas_go active. Callers deactivate it in the callback, as
        // SUIBetweenArchipelagos does.
        if (alpha_fade != null)
            alpha_fade.FromAlphatoTarget(1, 0, 1, 0, _callback_hide);
    }

}
