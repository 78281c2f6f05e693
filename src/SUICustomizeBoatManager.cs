/*
 * Controls the boat customization screens. It shows and hides the custom sail panel and the boat
 * name panel, fading them with AlphaTweens, and records which customization is active in
 * actual_state. On Awake it registers itself in Singleton and starts with the sail panel hidden.
 * Every frame it hides the name input's placeholder while the field has focus and shows the
 * placeholder again when focus is lost.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SUICustomizeBoatManager : MonoBehaviour {
    private enum UI_CUSTOMIZE {
        NONE,
        NAME,
        SAIL
    }
    public SSailImgManager sail_img_manager;

    public GameObject ui_custom_sail;

    public GameObject ui_custom_boatname;

    public SSetBoatName set_boat_name;

    private UI_CUSTOMIZE actual_state = UI_CUSTOMIZE.NONE;
    // Use this for initialization
    void Awake () {
        Singleton.Instance.UICustomizeBoat = this;
        ui_custom_sail.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        // By default GetComponentInChildren finds only active children, so this block does nothing
        // while no InputField under this object is active.
        if (GetComponentInChildren<InputField>() != null) {
            if (GetComponentInChildren<InputField>().isFocused) {
                if (GetComponentInChildren<InputField>().placeholder.gameObject.activeInHierarchy) {
                    GetComponentInChildren<InputField>().placeholder.gameObject.SetActive(false);
                }
            } else if (!GetComponentInChildren<InputField>().isFocused) {
                if (!GetComponentInChildren<InputField>().placeholder.gameObject.activeInHierarchy) {
                    GetComponentInChildren<InputField>().placeholder.gameObject.SetActive(true);
                }
            }
        }
    }

    public void InitializeSails() {
    }

    public void ShowCustomSailUI() {
        ui_custom_sail.SetActive(true);
        ui_custom_sail.GetComponentInChildren<AlphaTweens>().FromAlphatoTarget(0f, 1f, 1f, 0f, null);
    }

    public void HideCustomSailUI() {
        ui_custom_sail.SetActive(false);
    }

    /// <summary>
    /// Fades the name panel in over one second, passes the optional callback to the fade, and
    /// focuses the input field so typing can start right away.
    /// </summary>
    public void ShowCustomBoatNameUI(UnityAction _callback = null) {
        
        actual_state = UI_CUSTOMIZE.NAME;
        ui_custom_boatname.SetActive(true);
        ui_custom_boatname.GetComponentInChildren<AlphaTweens>().FromAlphatoTarget(0f, 1f, 1f, 0f, _callback);
        GetComponentInChildren<InputField>().ActivateInputField();
    }

    /// <summary>
    /// Unlike HideCustomSailUI, this does not call SetActive(false). The panel stays active after
    /// the fade unless the callback deactivates it.
    /// </summary>
    public void HideCustomBoaNametUI(UnityAction _callback = null) {
        ui_custom_boatname.GetComponentInChildren<AlphaTweens>().FromAlphatoTarget(1f, 0f, 1f, 0f, _callback);
        actual_state = UI_CUSTOMIZE.NONE;
    }

    /// <summary>
    /// Hands input back through InputManager.DequeReceiver and marks no customization as active.
    /// </summary>
    public void SetSail() {
        Singleton.Instance.InputManager.DequeReceiver();
        actual_state = UI_CUSTOMIZE.NONE;
    }


}
