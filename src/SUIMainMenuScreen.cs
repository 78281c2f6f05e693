/*
 * Main menu canvas that registers itself in SMainMenuSingleton and fades a panel in or out over
 * half a second, running an optional callback when done.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SUIMainMenuScreen : MonoBehaviour {

    Canvas canvas;

    [SerializeField]
    GameObject panel_alpha;

    AlphaTweens alpha_logic;

    void Awake()
    {
        SMainMenuSingleton.Instance.UIMainMenuScreen = this;

        canvas = GetComponentInChildren<Canvas>(true);

        // The canvas is switched on and then straight off, so it starts hidden until ShowUI.
        canvas.gameObject.SetActive(true);
        canvas.gameObject.SetActive(false);

        if (panel_alpha != null)
        {
            alpha_logic = panel_alpha.GetComponent<AlphaTweens>();
        }

    }

    // Use this for initialization
    void Start () {
	
	}

    public void ShowUI(UnityAction _callback=null) {
        canvas.gameObject.SetActive(true);
        alpha_logic.AlphaToTarget(1, 0.5f, 0, _callback);

    }

    public void HideUI(UnityAction _callback = null) {
        // Only the alpha is faded; the canvas stays active after hiding.
        alpha_logic.AlphaToTarget(0, 0.5f, 0, _callback);
    }

}
