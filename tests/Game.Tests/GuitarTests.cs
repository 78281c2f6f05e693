using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class GuitarTests
    {
        // J31: with the guitar in the inventory, 2 takes it out (GUITAR state); the right mouse button
        // is the trigger, the movement keys pick a chord, one chord sounds per bar. Up, Right, Up, Right
        // ends the sun song: it is recognised (OnSongPlayed, analytics, the cameras blend to its colour
        // set); a wrong chord after it is missed. An animal on the island shows its emoji while the
        // guitar plays, and the island's guitar mission on the sun song completes.
        [Fact]
        public void ChordsOnTheBeatEndTheSunSongAndAWrongChordIsMissed()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 7");
                Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                inventory.AddObjectToInventory(((ObjectAsset)Start.Kit.GetField(inventory, "guitar_asset")).obj);
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                GameObject animal = null;
                SSideMissionGuitar mission = null;
                Host.Build(() =>
                {
                    mission = Start.Kit.Add<SSideMissionGuitar>(Start.Kit.Go("guitar_mission", island.transform),
                        "song_asset", Resources.Load<SSong>("Songs/SunSong"));
                    animal = new GameObject("animal");
                    animal.transform.SetParent(island.transform);
                    new GameObject("mesh").AddComponent<SkinnedMeshRenderer>().transform.SetParent(animal.transform);
                    animal.AddComponent<SAffectedGuitarShowEmoji>();
                });
                List<string> played = new List<string>();
                List<string> missed = new List<string>();
                Singleton.Instance.SongsManager.OnSongPlayed.AddListener(s => played.Add(s.name_song));
                Singleton.Instance.SongsManager.OnSongMissed.AddListener(s => missed.Add(s.name_song));

                run.Type("tap Alpha2", "wait 0.5");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.GUITAR, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.True(Singleton.Instance.CharacterController.guitar.activeSelf);

                run.Type("press Mouse1", "wait 0.3", "axis KeyboardVerticalMove 1", "wait 0.5");
                Assert.True(Singleton.Instance.GuitarManager.is_playing);
                Assert.Contains(Singleton.Instance.SpeechBubbleManager.GetComponentsInChildren<SSpeechBubble>(), b => b.gameObject.activeInHierarchy);
                run.Type("axis KeyboardVerticalMove 0", "axis KeyboardHorizontalMove 1", "wait 2",
                    "axis KeyboardHorizontalMove 0", "axis KeyboardVerticalMove 1", "wait 2",
                    "axis KeyboardVerticalMove 0", "axis KeyboardHorizontalMove 1", "wait 2");
                Assert.Equal(new[] { "SunSong" }, played);
                Assert.Equal(SSideMissionBase.MISSIONSTATE.COMPLETE, mission.CurrentMissionState);
                Assert.Contains(Analytics.SentEvents, e => e.Key == "SideMissionCompleted" && (string)e.Value["TypeMission"] == "Guitar");
                Assert.Contains(Analytics.SentEvents, e => e.Key == "SongPlayed" && (string)e.Value["SongName"] == "SunSong");
                Assert.Equal("preset_sun_song", GameObject.Find("CharacterCamera").GetComponent<AmplifyColorEffect>().LutBlendTexture.name);

                run.Type("axis KeyboardHorizontalMove 0", "axis KeyboardVerticalMove -1", "wait 2");
                Assert.Equal(new[] { "SunSong" }, missed);
                run.Type("axis KeyboardVerticalMove 0", "release Mouse1", "wait 0.5", "tap Alpha2", "wait 0.5");
                Assert.False(Singleton.Instance.GuitarManager.is_playing);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
