/*
 * Back button overlay that fades in and out. When pressed, it sends a cancel to whichever module
 * the new-game flow currently shows.
 */
using UnityEngine;
using UnityEngine.Events;

public class SUIMainMenuBackButton : MonoBehaviour
{

    private Canvas canvas_back_button;

    [SerializeField]
    private GameObject panel_group;
    private AlphaTweens alpha_panel;


    public Canvas CanvasLinked => canvas_back_button;


    #region Unity Methods

    void Awake()
    {
        if (panel_group != null)
        {
            alpha_panel = panel_group.GetComponent<AlphaTweens>();
        }

        canvas_back_button = GetComponentInChildren<Canvas>(true);
        canvas_back_button.gameObject.SetActive(false);
    }

    #endregion

    #region Show and Hide UI Methods

    public void ShowUI(UnityEngine.Events.UnityAction _callback = null)
    {
        canvas_back_button.gameObject.SetActive(true);
        alpha_panel.FromAlphatoTarget(0f, 1f, 1f, 0f, _callback);
    }

    /// <summary>
    /// Always fades from 1 and leaves the canvas active, so CanvasLinked.isActiveAndEnabled stays
    /// true after hiding.
    /// </summary>
    public void HideUI(UnityEngine.Events.UnityAction _callback = null)
    {
        alpha_panel.FromAlphatoTarget(1f, 0f, 1f, 0f, _callback);
    }

    /// <summary>
    /// Routes to OnInputCancelDown, the same path as the cancel key.
    /// </summary>
    public void GoBack()
    {
        SMainMenuSingleton.Instance.MainMenuNewGameLogic.GetCurrentModule().OnInputCancelDown();
    }
    #endregion

}
