/*
 * In Awake it registers itself on the singleton, initializes, and leaves its canvas inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class SUIAFKScreen : SUIBaseScreen
{

    void Awake()
    {
        Singleton.Instance.UI_AFKScreen = this;
        Initialize();
        ActivateAndDeactivateCanvas();
    }

}
