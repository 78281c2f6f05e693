/*
 * Registers itself as the global music layer controller and maps each island stage to a sound
 * engine event, which is posted on the audio manager's object.
 */
using UnityEngine;

public class SIslandMusicLayers : MonoBehaviour
{
    public enum CURRENT_ISLAND
    {
        FIRST,
        STICK_TUTORIAL,
        BRIDGE,
        FINAL
    };

    private void Awake()
    {
        Singleton.Instance.IslandMusicLayers = this;
    }

    /// <summary>
    /// A value outside the four cases posts no event.
    /// </summary>
    public void AddLayer(CURRENT_ISLAND _current_island)
    {
        switch(_current_island)
        {
            case CURRENT_ISLAND.FIRST:
                AkSoundEngine.PostEvent("EMusicBase", Singleton.Instance.AudioManager.gameObject);
                break;
            case CURRENT_ISLAND.STICK_TUTORIAL:
                AkSoundEngine.PostEvent("ELayer1", Singleton.Instance.AudioManager.gameObject);
                break;
            case CURRENT_ISLAND.BRIDGE:
                AkSoundEngine.PostEvent("ELayer2", Singleton.Instance.AudioManager.gameObject);
                break;
            case CURRENT_ISLAND.FINAL:
                AkSoundEngine.PostEvent("ELayer3", Singleton.Instance.AudioManager.gameObject);
                break;
        }
    }
}
