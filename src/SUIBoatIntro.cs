using UnityEngine;

/// <summary>
/// 3D UI that appears when you enter in the hub the first time, showing the intro of the game.
/// </summary>
public class SUIBoatIntro : MonoBehaviour {

    Animator ui_animator; //animator component on the UI for handling its showing

    void Awake()
    {
        Singleton.Instance.UIBoatIntro = this; //save the reference in the ScriptManager
    }

    void Start()
    {
        ui_animator = GetComponentInChildren<Animator>();
    }

    //called when we finish the shake to start the animator of the 3D text
    public void StartTextAnimation()
    {
        ui_animator.enabled = true;
        // The UI is disabled sixteen seconds after the text animation starts, with no check that
        // the animation has ended.
        Invoke("DisableUi", 16); //disable all the UI after the text is shown
    }

    void DisableUi()
    {
        // Only the first child is disabled, so that child has to hold the whole intro UI.
        transform.GetChild(0).gameObject.SetActive(false); //disable the child of the current object -> the UI
    }
}
