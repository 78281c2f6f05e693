/*
 * Fades a disclaimer canvas in and out through the panel's AlphaTweens. The canvas starts
 * deactivated and is activated on show.
 */
using UnityEngine;
using UnityEngine.Events;

public class SUIDisclaimerController : MonoBehaviour {

    private Canvas canvas_disclaimer;

    [SerializeField]
    private GameObject panel_group;
    private AlphaTweens alpha_panel;
    private float current_alpha;

    public Canvas CanvasLinked => canvas_disclaimer;

    #region Unity Methods

    void Awake()
    {
        if(panel_group != null)
        {
            alpha_panel = panel_group.GetComponent<AlphaTweens>();
        }

        // The lookup includes inactive children, so the canvas is found even if it is already
        // disabled, then hidden here.
        canvas_disclaimer = GetComponentInChildren<Canvas>(true);
        canvas_disclaimer.gameObject.SetActive(false);
    }

    #endregion

    #region Show and Hide UI Methods

    public void ShowUI(UnityEngine.Events.UnityAction _callback = null)
    {
        canvas_disclaimer.gameObject.SetActive(true);
        alpha_panel.FromAlphatoTarget(0f, 1f, 1f, 0f, _callback);
    }

    /// <summary>
    /// Starts from the panel's current CanvasGroup alpha, so a hide during the fade-in continues
    /// from there instead of jumping to 1.
    /// </summary>
    public void HideUI(UnityEngine.Events.UnityAction _callback = null)
    {
        current_alpha = panel_group.GetComponent<CanvasGroup>().alpha;
        alpha_panel.FromAlphatoTarget(current_alpha, 0f, 1f, 0f, _callback);
    }

    #endregion
}
