/*
 * Shows the transition screen in stages: the screen fades in, then the loading icon fades in.
 * Hiding runs in reverse: the icon fades out, then the screen, and then the canvas is deactivated.
 * Each stage starts from the previous tween's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// UI to appear when we change from one archipelago to another.
/// </summary>
public class SUIBetweenArchipelagos : SUIBaseScreen
{
    [SerializeField]
    AlphaTweens icon_loading;

    void Awake()
    {
        Singleton.Instance.UIBetweenArchipelagos = this;
        Initialize();
    }

    void Start()
    {
        ActivateAndDeactivateCanvas();
        // The icon starts invisible, so it only appears after the screen fade-in completes.
        icon_loading.GetComponent<CanvasGroup>().alpha = 0;
    }


    void Update()
    {

    }
    public override void Show()
    {
        canvas_go.gameObject.SetActive(true);
        ShowFading(ShowLoadingIcon);
    }

    void ShowLoadingIcon()
    {
        icon_loading.FromAlphatoTarget(0, 1, 1, 0);
    }

    public override void Hide()
    {
        HideLoadingIcon();
    }

    void HideLoadingIcon()
    {
        icon_loading.FromAlphatoTarget(1, 0, 1, 0, HideAfterIcon);
    }

    void HideAfterIcon()
    {
        HideFading(DeactivateCanvas);
    }

    void DeactivateCanvas()
    {
        canvas_go.SetActive(false);
    }
}
