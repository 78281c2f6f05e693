// Achievements and stats in the game scene, through the start's scene 1 and typed commands: a
// song letter taken in a camp counts a song; partner events count up to their cap and unlock
// TIRELESS_SEEKING on the Steamworks stand-in, whose callback the manager logs; the counters and
// flags are saved in SteamStatsData.savegame and read back by Continue in a new run.
using System.IO;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AchievementTests
    {
        [Fact]
        public void EventsCountAndUnlockThroughSteamAndTheSaveKeepsThem()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                // Eleven partner events: the count stops at its cap of 10, which unlocks the achievement.
                for (int i = 0; i < 11; i++) SAchievementsManager.Instance.InteractWithGhost();
                run.Type("wait 0.1");
                Assert.Equal(10, SAchievementsManager.GhostPartnersInteracted);
                bool achieved;
                SteamUserStats.GetAchievement("TIRELESS_SEEKING_1_18", out achieved);
                Assert.True(achieved);
                Assert.Contains("Achievement 'TIRELESS_SEEKING_1_18' unlocked!", run.Log);

                // A letter with a song, taken in a camp (A, then B): a song is gathered and the game autosaves.
                run.Type("pad Controller (Xbox 360 For Windows)", "wait 0.1", "tap Joystick1Button0", "wait 0.2");
                ObjectAsset letter = Resources.Load<ObjectAsset>("ObjectAssets/SL01");
                letter.obj.tab_linked = Resources.Load<SSong>("Songs/RainSong");
                Transform player = Singleton.Instance.CharacterController.transform;
                Host.Build(() =>
                {
                    GameObject go = new GameObject("SL01");
                    go.transform.position = player.position + player.right * 0.5f;
                    go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.1f, 0.3f);
                    go.AddComponent<SIOCampObject>().document_object = letter;
                });
                run.Type("wait 0.5", "tap Joystick1Button0", "wait 0.5", "tap Joystick1Button1", "wait 1");
                Assert.Equal(1, SAchievementsManager.SongsPlayed);
                string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "SaveData", "SteamStatsData.savegame"));
                Assert.Contains("\"ghost_partners_interacted\":10,\"tireless_seeking_achieved\":true", saved);
                Assert.Contains("\"songs_gathered\":1", saved);
                Assert.Empty(Host.Exceptions);

                // A new process: Continue loads the save and the counters and flags come back.
                using (GameRun next = new GameRun(_dataPath: run.DataPath))
                {
                    Assert.Equal(0, SAchievementsManager.GhostPartnersInteracted);
                    next.Type("wait 3.2", "tap Return", "wait 2", "click Continue", "wait 5");
                    Assert.True(SAchievementsManager.TirelessSeekingAchieved);
                    Assert.Equal(10, SAchievementsManager.GhostPartnersInteracted);
                    Assert.Equal(1, SAchievementsManager.SongsPlayed);
                    Assert.Empty(Host.Exceptions);
                }
            }
        }
    }
}
