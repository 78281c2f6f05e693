/*
 * Turns the inventory background on or off; the document and polaroid tabs hide it while they are
 * open.
 */
using UnityEngine;

public class SDisplayUI : MonoBehaviour {
    [SerializeField] private GameObject display_ui_bg;

    public void SetVisibleBG(bool _value)
    {
        display_ui_bg.SetActive(_value);
    }
}
