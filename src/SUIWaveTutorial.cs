/*
 * On Awake, finds a child CanvasGroup and registers itself in Singleton as UIWaveTutorial. It
 * forwards show and delayed-hide requests to the SUITutorial found under that CanvasGroup.
 */
using UnityEngine;
using System.Collections;

public class SUIWaveTutorial : MonoBehaviour {
    private CanvasGroup wave_ui;
    private IEnumerator current_routine;

    // Use this for initialization
    void Awake () {
        wave_ui = transform.GetComponentInChildren<CanvasGroup>();
        Singleton.Instance.UIWaveTutorial = this;
    }

    public void DisableUI() {
        wave_ui.GetComponentInChildren<SUITutorial>().HideTutorialDelayed();
    }

    public void ShowTutorial() {
        wave_ui.GetComponentInChildren<SUITutorial>().ShowTutorial();
    }

}
