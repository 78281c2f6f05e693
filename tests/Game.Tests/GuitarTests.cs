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
        // With the guitar in the inventory, 2 takes it out (GUITAR state); the right mouse button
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

        // On the pad the left stick picks the chord (SGuitarChordSelector: four sectors round
        // the stick): down, left, down, left is the rain song. Inside the dead zone (both axes under
        // 0.4) no chord is picked, and a second later playing stops though the trigger is held.
        [Fact]
        public void ThePadsStickPicksChordsAndItsDeadZoneStopsPlaying()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                inventory.AddObjectToInventory(((ObjectAsset)Start.Kit.GetField(inventory, "guitar_asset")).obj);
                List<string> played = new List<string>();
                Singleton.Instance.SongsManager.OnSongPlayed.AddListener(s => played.Add(s.name_song));
                // The pad's A switches to it; down on the d-pad takes the guitar out; the right trigger held.
                // The stick as the game reads it: HorizontalLeft on axis 1, VerticalLeft on axis 2 inverted.
                run.Type("pad Controller (Xbox 360 For Windows)", "tap Joystick1Button0", "wait 1",
                    "axis Axis7InvertTrue 1", "wait 0.1", "axis Axis7InvertTrue 0", "wait 0.5", "axis Axis10InvertFalse 1", "wait 0.3");
                for (int i = 0; i < 2; i++)
                    run.Type("axis Axis1InvertFalse 0", "axis Axis2InvertTrue -1", "wait 2", "axis Axis2InvertTrue 0", "axis Axis1InvertFalse -1", "wait 2");
                Assert.Equal(new[] { "RainSong" }, played);
                Assert.True(Singleton.Instance.GuitarManager.is_playing);

                run.Type("axis Axis1InvertFalse 0.3", "axis Axis2InvertTrue 0.3", "wait 1.2");
                Assert.False(Singleton.Instance.GuitarManager.is_playing);
                Assert.Empty(Host.Exceptions);
            }
        }

        // What songs change: the chord panel's row shows an arrow a chord played, turned to
        // it (Left unturned, Up -90, Right -180); a stone on the island whose song event waits for
        // the sun song flashes red when it is played and fades back to white.
        [Fact]
        public void TheRowShowsTheChordsPlayedAndTheSunSongFlashesItsStone()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                inventory.AddObjectToInventory(((ObjectAsset)Start.Kit.GetField(inventory, "guitar_asset")).obj);
                MeshRenderer stone = null;
                Host.Build(() =>
                {
                    GameObject go = Start.Kit.Go("stone", Singleton.Instance.CharacterManager.CurrentIsland);
                    stone = go.AddComponent<MeshRenderer>();
                    stone.sharedMaterial = new Material((Shader)null);
                    Start.Kit.Add<SGuitarSongPlayedEvent>(go, "song_to_play", Resources.Load<SSong>("Songs/SunSong"));
                    Start.Kit.Add<SChangeColorByGuitarSong>(go, "speed_change", 2f);
                });
                run.Type("tap Alpha2", "wait 0.5", "press Mouse1", "wait 0.3", "axis KeyboardVerticalMove 1", "wait 0.5",
                    "axis KeyboardVerticalMove 0", "axis KeyboardHorizontalMove 1", "wait 2",
                    "axis KeyboardHorizontalMove 0", "axis KeyboardVerticalMove 1", "wait 2",
                    "axis KeyboardVerticalMove 0", "axis KeyboardHorizontalMove 1", "wait 1.5");
                Assert.Equal(Color.red, stone.material.color);
                RectTransform[] arrows = GameObject.Find("ChordsPlayed").GetComponentsInChildren<RectTransform>().Skip(1).ToArray();
                Assert.Equal(4, arrows.Length);
                float[] z = { -90f, -180f, -90f, -180f };
                for (int i = 0; i < 4; i++)
                    Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 0f, z[i]), arrows[i].localRotation) < 0.1f, "arrow " + i + " at " + arrows[i].localEulerAngles.z);
                run.Type("axis KeyboardHorizontalMove 0", "release Mouse1", "wait 4");
                Assert.Equal(Color.white, stone.material.color);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
