/*
 * Publishes this object's transform as the main menu camera during Awake.
 */
using UnityEngine;

public class SMainMenuCamera : MonoBehaviour
{
    void Awake()
    {
        SMainMenuSingleton.Instance.MainMenuCameraTransform = this.transform;
    }
}
