/*
 * Autosave indicator screen built on SUIBaseScreen. It registers itself in Singleton, sets up its
 * canvas at Start, and restarts that canvas whenever an autosave is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class SUISave : SUIBaseScreen {

    private Image image_hull;

    [SerializeField]
    private float time_rotating = 2f;

    void Awake() {
        Singleton.Instance.UISave = this;
    }

    void Start() {
        Initialize();
        ActivateAndDeactivateCanvas();
        image_hull = GetComponentInChildren<Image>(true);
    }

    public void ShowAutosaveUI() {
        // Switching the canvas off and back on makes its children's OnEnable handlers run again,
        // even if the canvas was already showing.
        canvas_go.SetActive(false);
        canvas_go.SetActive(true);
    }



}
