/*
 * Animation event target that starts the intro sentences when the camera animation ends.
 */
using UnityEngine;

public class SMainMenuCameraAnimatorManager : MonoBehaviour
{
    [SerializeField]
    private SMainMenuIntroManager main_menu_intro_manager;

    public void CameraAnimationFinishEvent()
    {
        main_menu_intro_manager.StartIntroSentences();
    }
}
