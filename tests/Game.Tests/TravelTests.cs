using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class TravelTests
    {
        // At the end-of-archipelago dock the question shows; held yes (1) takes the player on
        // board and the boat autosails; when the autosail ends the game autosaves, fades to the
        // screen between archipelagos, unloads the first archipelago and loads the next one by name,
        // where the boat is moored at its dock and the player stands at its start; then it fades in.
        [Fact]
        public void TheEndDockAutosailsToTheNextArchipelago()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 9");
                SBoatManager boat = Singleton.Instance.BoatManager;
                string saves = Singleton.Instance.SaveManager.SavedataPath;

                // The player walks forward to the island's north ledge, then right onto the end dock.
                run.Type("axis KeyboardVerticalMove 1", "wait 3", "axis KeyboardVerticalMove 0", "axis KeyboardHorizontalMove 1", "wait 0.6", "axis KeyboardHorizontalMove 0", "wait 1.5");
                Assert.Contains("text QuestionText: Sail on to the next archipelago?", run.Screen());

                string intro_save = Path.Combine(saves, "archipelago_intro.savegame");
                System.DateTime saved = File.GetLastWriteTimeUtc(intro_save);
                run.Type("press Alpha1", "wait 1.5", "release Alpha1", "wait 1");
                Assert.Equal(SPlayerStateMachine.PLAYERSTATE.ONBOAT, Singleton.Instance.PlayerStateMachine.PlayerState);
                Assert.Equal(SBoatState.BOATSTATE.AUTOSAIL, boat.Boat_State);

                run.Type("wait 9");
                Assert.True(boat.transform.position.x > 60f, "boat at " + boat.transform.position);
                Assert.True(File.GetLastWriteTimeUtc(intro_save) > saved);
                Assert.Contains("[BetweenArchipelagosCanvas]", run.Screen());

                run.Type("wait 1.5");
                Assert.False(SceneManager.GetSceneByName("archipelago_intro").IsValid());
                Assert.True(SceneManager.GetSceneByName("archipelago_wind").isLoaded);
                Assert.Equal(TYPE_ARCHIPELAGO.WIND, Singleton.Instance.ActualArchipelago.TypeArchipelago);
                Assert.Equal(new Vector3(4f, 0f, -4f), boat.transform.position);
                Assert.Equal(SBoatState.BOATSTATE.DOCKED, boat.Boat_State);

                run.Type("wait 11");
                Assert.Equal(SPlayerStateMachine.PLAYERSTATE.NORMAL, Singleton.Instance.PlayerStateMachine.PlayerState);
                Assert.True(Vector3.Distance(new Vector3(0f, 1f, 0f), Singleton.Instance.CharacterController.transform.position) < 0.5f);
                Assert.DoesNotContain("[BetweenArchipelagosCanvas]", run.Screen());
                Assert.False(Singleton.Instance.PortalManager.IsLoadingArchipelago);
                Assert.True(File.Exists(Path.Combine(saves, "archipelago_wind.savegame")));
                Assert.Empty(Host.Exceptions);
            }
        }

        // The portal: from the landing dock the boat, boarded again, sails east (a boarding at a
        // plain dock is a first sail, whose state holds the right trigger) into the archipelago's
        // portal, which autosaves, unloads the first archipelago and loads the next one, where the
        // boat is moored at its dock and the player stands at its start.
        [Fact]
        public void TheBoatSailsIntoThePortalToTheNextArchipelago()
        {
            using (GameRun run = new GameRun())
            {
                // From New game (the menu's questions answered, the intro played).
                run.Type(SaveTests.NEW_GAME);
                run.Type("tap Return", "wait 8");
                SBoatManager boat = Singleton.Instance.BoatManager;
                // The first sail, from the island's dock to the landing dock.
                run.Type(BoatTests.WalkToDock);
                run.Type("pad Controller (Xbox 360 For Windows)", "wait 0.1", "tap Joystick1Button0", "wait 0.2", "tap Joystick1Button0", "wait 14");
                Assert.Equal(SBoatState.BOATSTATE.DOCKED, boat.Boat_State);

                // Aboard again at the landing dock, the boat sails east into the portal. (This boarding re-arms
                // SBoatManager's first-sail end check 4 units from the end point: on most frames the boat's
                // reach has found the landing dock again and it docks at once, so the wait lands the boarding
                // on the frame the old walk's timing did.)
                run.Type("wait 1.01", "tap Joystick1Button0", "wait 0.2", "tap Joystick1Button0", "wait 1.5");
                Assert.Equal(SPlayerStateMachine.PLAYERSTATE.ONBOAT, Singleton.Instance.PlayerStateMachine.PlayerState);
                string intro_save = Path.Combine(Singleton.Instance.SaveManager.SavedataPath, "archipelago_intro.savegame");
                System.DateTime saved = File.GetLastWriteTimeUtc(intro_save);
                run.Type("wait 8");
                Assert.True(File.GetLastWriteTimeUtc(intro_save) > saved);
                Assert.True(SceneManager.GetSceneByName("archipelago_wind").isLoaded);
                Assert.False(SceneManager.GetSceneByName("archipelago_intro").IsValid());
                Assert.Equal(new Vector3(4f, 0f, -4f), boat.transform.position);
                Assert.True(Vector3.Distance(new Vector3(0f, 1f, 0f), Singleton.Instance.CharacterController.transform.position) < 0.5f);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The last archipelago's lighthouse totem (SIOPortalLastArchipelago), once its puzzle has
        // unblocked it: held E gives it the player's energy and starts its cinematic, which opens its
        // door, blocks the player and takes them into the totem inside a bubble; then the screen fades,
        // the archipelago is unloaded and the next one loaded, where the player stands at its start.
        [Fact]
        public void TheLastLighthouseTotemTakesThePlayerToTheNextArchipelago()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                SIOPortalLastArchipelago totem = null;
                Animator door = null;
                Transform inside = null;
                Host.Build(() =>
                {
                    GameObject go = Start.Kit.Go("LastLighthouseTotem", GameObject.Find("archipelago_intro").transform);
                    go.transform.position = player.position - player.right * 1.3f;
                    go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    GameObject glass = Start.Kit.Go("powerglass", go.transform);
                    glass.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                    door = Start.Kit.Go("door", go.transform).AddComponent<Animator>();
                    inside = Start.Kit.Go("inside", go.transform).transform;
                    inside.position = go.transform.position + Vector3.up;
                    totem = Start.Kit.Add<SIOPortalLastArchipelago>(go, "powerglass", glass, "animator_door", door, "inside_point", inside,
                        "archipelago_to_load", Start.GameScene.SceneField(Start.ArchipelagoWindScene.NAME),
                        "prefab_sphere", Host.Asset(() => { GameObject bubble = new GameObject("Bubble"); bubble.AddComponent<Animator>(); return bubble; }),
                        "curveX", new AnimationCurve { keys = new[] { new Keyframe { time = 0f, value = 0f, outTangent = 1f }, new Keyframe { time = 1f, value = 1f, inTangent = 1f } } });
                });
                run.Type("wait 0.5");
                totem.UnblockActivator();
                // The player walks up to it (to the left).
                run.Type("axis KeyboardHorizontalMove -1", "wait 0.45", "axis KeyboardHorizontalMove 0", "wait 0.5");
                run.Type("press E", "wait 1.5", "release E", "wait 4");
                Assert.True(door.GetBool("OpenDoor"));
                run.Type("wait 7");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.True(Vector3.Distance(inside.position, player.position) < 0.01f, "player at " + player.position);
                Assert.NotNull(GameObject.Find("Bubble(Clone)"));

                run.Type("wait 14");
                Assert.False(SceneManager.GetSceneByName("archipelago_intro").IsValid());
                Assert.True(SceneManager.GetSceneByName("archipelago_wind").isLoaded);
                Assert.Equal(TYPE_ARCHIPELAGO.WIND, Singleton.Instance.ActualArchipelago.TypeArchipelago);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.True(Vector3.Distance(new Vector3(0f, 1f, 0f), player.position) < 0.5f, "player at " + player.position);
                Assert.False(Singleton.Instance.PortalManager.IsLoadingArchipelago);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
