/*
 * Fades the screen to black, then unloads the scene that holds the current archipelago at high
 * priority, and once that unload completes asks the portal manager to load scene_to_load. Each
 * step starts the next through a callback, so the order is fade, unload, load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Threading;

public class SArchipelagoSwitcher : MonoBehaviour
{
    [SerializeField] SSceneField scene_wind, scene_bridge, scene_magnet, scene_inquisition;
    private SSceneField scene_to_load;

    public void Update()
    {
    }

    private void LoadArchipelago()
    {
        Singleton.Instance.UIFadeManager.FadeOut(0f, 1f, LoadAfterFade, BASIC_COLORS.BLACK);
    }

    private void LoadAfterFade()
    {
        // If no current archipelago is set, nothing is unloaded or loaded.
        if (Singleton.Instance.ActualArchipelago != null)
        {
            Singleton.Instance.SceneLoader.UnloadScene(Singleton.Instance.ActualArchipelago.gameObject.scene.name, LogicAfterUnload, UnityEngine.ThreadPriority.High);
        }
    }

    private void LogicAfterUnload()
    {
        Singleton.Instance.PortalManager.LoadArchipelago(scene_to_load);
    }
}
