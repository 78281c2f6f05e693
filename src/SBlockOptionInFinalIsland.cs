/*
 * Runs every time the object is enabled: while Singleton reports the final island, the attached
 * menu item is marked inactive and its child Button made non-interactable; otherwise both are
 * re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SBlockOptionInFinalIsland : MonoBehaviour {

    void OnEnable()
    {
        bool show;
        if (Singleton.Instance.IsInFinalIsland)
        {
            show = false;
        }
        else
        {
            show = true;
        }



        SBaseMenuItem option_item = GetComponent<SBaseMenuItem>();

        if (option_item != null)
        {
            option_item.is_active = show;
        }

        Button button_linked = GetComponentInChildren<Button>();

        if (button_linked != null)
        {
            button_linked.interactable = show;
        }
    }
}
