// The game scene's sound parts beside GameScene's SAudioManager: the island music layers
// (SIslandMusicLayers), which post the music events on the audio manager's object as islands rise.
// The player's footstep sensors are on the body (PlayerPrefab.Sound).
using UnityEngine;

namespace Start
{
    public static partial class GameScene
    {
        static partial void SoundParts()
        {
            Kit.Add<SIslandMusicLayers>(Kit.Go("IslandMusicLayers"));
        }
    }
}
