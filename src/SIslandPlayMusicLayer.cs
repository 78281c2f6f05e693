/*
 * Forwards the island stage chosen in the inspector to the global music layer controller when
 * PlayIslandMusicLayer is called.
 */
using UnityEngine;

public class SIslandPlayMusicLayer : MonoBehaviour
{
    public SIslandMusicLayers.CURRENT_ISLAND island_music_layer;

    public void PlayIslandMusicLayer()
    {
        Singleton.Instance.IslandMusicLayers.AddLayer(island_music_layer);
    }
}
