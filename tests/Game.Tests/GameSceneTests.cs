/*
 * Each test builds a fresh GameRun, leaves the main menu and loads scene 1, then moves time
 * forward with typed "wait" commands. It reads back what the game holds through
 * Singleton.Instance, the screen dump and the captured log. Three tests first register a builder
 * for scene 2 under Start.ArchipelagoScene.NAME, so the islands found afterwards are the ones that
 * builder made. Every test ends on Host.Exceptions being empty, so an exception the game logged
 * fails it even when the other checks pass.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The tests share the game's static state through Singleton.Instance, which is why the
    /// assembly turns off parallel runs; each GameRun restores that state when it is built.
    /// </summary>
    public class GameSceneTests
    {
        // The game scene loads the first archipelago, its island is built from its data, the
        // loading screen waits for a button, the intro runs and hands control back, and the stick
        // walks the player.
        [Fact]
        public void NewGameLoadsTheIslandsThenTheIntroHandsControlToThePlayer()
        {
            // The using block makes Dispose run even when an assert throws, so Console output is
            // restored, Host reset and the temporary save folder deleted.
            using (GameRun run = new GameRun())
            {
                // As the end of New game does (SMainMenuManager.LoadScene): out of the menu, then scene 1.
                Singleton.Instance.IsInMainMenu = false;
                // The load does not finish here: the waits that follow advance the frames, and
                // half a second in, the loading screen is still up.
                SceneManager.LoadScene(1);
                run.Type("wait 0.5");
                Assert.Contains("text TextLoading: Loading...", run.Screen());

                // Three seconds in total are enough for the archipelago scene and its island; the
                // state stays LOADING because the loading screen waits for a key.
                run.Type("wait 2.5");
                Assert.True(SceneManager.GetSceneByName("archipelago_intro").isLoaded);
                Assert.True(Singleton.Instance.IslandsManager.AllIslandsAreLoaded);
                // Single() also fails the test if more or fewer than one island was created.
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                Assert.Equal("island_intro_01", island.name);
                // At least one chunk collider must hold a mesh with vertices, so the island's
                // terrain was really generated from its data.
                Assert.Contains(island.parent_chunks.GetComponentsInChildren<MeshCollider>(), c => c.sharedMesh != null && c.sharedMesh.vertices.Length > 0);
                Assert.Equal(GAME_STATE.LOADING, Singleton.Instance.StateMachine.actual_state);
                Assert.Contains("text TextPressButton: Press any button", run.Screen());

                // Return dismisses the loading screen; 2.5 s later the intro runs and the loading
                // canvas is gone from the screen dump.
                run.Type("tap Return", "wait 2.5");
                Assert.Equal(GAME_STATE.INTRO, Singleton.Instance.StateMachine.actual_state);
                string intro = run.Screen();
                Assert.DoesNotContain("[LoadingCanvas]", intro);
                Assert.Contains("text Sentence: The islands rise from the sea.", intro);

                // Waiting the intro's own length lets it finish, so the state returns to NORMAL
                // and intro_done is saved.
                run.Type("wait " + Start.GameAssets.INTRO_LENGTH);
                Assert.Equal(GAME_STATE.NORMAL, Singleton.Instance.StateMachine.actual_state);
                Assert.True(Singleton.Instance.SaveManager.GeneralSaveData.intro_done);
                Assert.Equal(island.transform, Singleton.Instance.CharacterManager.CurrentIsland);

                Transform player = Singleton.Instance.CharacterController.transform;
                // The start position is taken before any input, so the distance below measures
                // only the walk.
                Vector3 from = player.position;
                // One second of full forward axis, then release and half a second to settle; more
                // than 2 m must be covered.
                run.Type("axis KeyboardVerticalMove 1", "wait 1", "axis KeyboardVerticalMove 0", "wait 0.5");
                Assert.True(Vector3.Distance(from, player.position) > 2f, "walked from " + from + " to " + player.position);
                // The height must match to one decimal place, so the player walked and did not
                // fall or climb.
                Assert.Equal(from.y, player.position.y, 1);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A fixed island (SIslandFixed) of an archipelago that names its complete palette: once
        // the islands are loaded, the island blends to that palette (read from the palettes'
        // manager) and is handed to the completed islands' optimisation.
        [Fact]
        public void AFixedIslandTakesTheArchipelagosPaletteAndCountsAsCompleted()
        {
            using (GameRun run = new GameRun())
            {
                // This builder keeps the standard intro archipelago but adds SIslandFixed to its
                // island and sets the archipelago's palette name to "Rose" through Start.Kit.Set.
                Host.RegisterScene(2, Start.ArchipelagoScene.NAME, () =>
                {
                    Start.ArchipelagoScene.Build();
                    GameObject.Find("island_intro_01").AddComponent<SIslandFixed>();
                    Start.Kit.Set(GameObject.Find(Start.ArchipelagoScene.NAME).GetComponent<SArchipelago>(), "name_palette_complete", "Rose");
                });
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                // One 4 s wait covers loading and the blend; no key is tapped, so the game stays
                // on the loading screen.
                run.Type("wait 4");
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                // The colour is read from the island's non-public island_color field via
                // Start.Kit.GetField and must equal the expected value.
                Assert.Equal(new Color(0.85f, 0.5f, 0.55f, 1f), ((ColorComplementary)Start.Kit.GetField(island, "island_color")).GetComplementary(0));
                // run.Log is the captured Console output, so this message has to be written to the
                // console.
                Assert.Contains("Island completed and ready to be added to optimize island_intro_01", run.Log);
                Assert.Empty(Host.Exceptions);
            }
        }

        // What the first archipelago's islands hold: a crate held still until every island is
        // built (SActivatePhysicsAfterLoad gives it gravity then); props shown only while the player
        // is on their island (SCullIfNotActualIsland: the intro island's shown once the player lands
        // there, an islet's hidden); the intro island's light ray (SIntroIslandRay), hidden until
        // the intro's camera starts, then shining.
        [Fact]
        public void TheArchipelagosIslandObjectsWakeWithItsIslandsAndTheIntro()
        {
            using (GameRun run = new GameRun())
            {
                // These are assigned inside the builder, which runs only when the scene loads, so
                // they stay null until the first wait.
                ParticleSystem ray = null;
                Rigidbody crate = null;
                Renderer prop = null, islet_prop = null;
                Host.RegisterScene(2, Start.ArchipelagoScene.NAME, () =>
                {
                    Start.ArchipelagoScene.Build();
                    Transform island = GameObject.Find("island_intro_01").transform;
                    GameObject go = Start.Kit.Go("intro_island_ray", island);
                    ray = go.AddComponent<ParticleSystem>();
                    go.AddComponent<SObjectParticleSingle>();
                    go.AddComponent<SIntroIslandRay>();
                    crate = Start.Kit.Go("crate", island).AddComponent<Rigidbody>();
                    // Gravity starts off; SActivatePhysicsAfterLoad has to switch it on once every
                    // island is built.
                    crate.useGravity = false;
                    crate.gameObject.AddComponent<SActivatePhysicsAfterLoad>();
                    prop = Start.Kit.Go("flowers", island).AddComponent<MeshRenderer>();
                    prop.gameObject.AddComponent<SCullIfNotActualIsland>();
                    GameObject islet = Start.Kit.Go("islet");
                    // The islet sits 200 m away with its own SIslandLogic, so it counts as a
                    // second island and its prop must stay hidden while the player is on the intro
                    // island.
                    islet.transform.position = new Vector3(200f, 0f, 200f);
                    islet.AddComponent<SIslandLogic>();
                    islet_prop = Start.Kit.Go("rocks", islet.transform).AddComponent<MeshRenderer>();
                    islet_prop.gameObject.AddComponent<SCullIfNotActualIsland>();
                });
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                // After 3 s the islands are loaded but the intro has not started, so the ray is
                // still inactive.
                run.Type("wait 3");
                Assert.True(crate.useGravity);
                Assert.False(ray.gameObject.activeSelf);
                // Return starts the intro; a second later the ray is active and playing.
                run.Type("tap Return", "wait 1");
                Assert.Equal(GAME_STATE.INTRO, Singleton.Instance.StateMachine.actual_state);
                Assert.True(ray.gameObject.activeSelf);
                Assert.True(ray.isPlaying);
                run.Type("wait " + Start.GameAssets.INTRO_LENGTH);
                Assert.Equal(GAME_STATE.NORMAL, Singleton.Instance.StateMachine.actual_state);
                Assert.Equal("island_intro_01", Singleton.Instance.CharacterManager.CurrentIsland.name);
                // The player is on the intro island, so only that island's prop is shown.
                Assert.True(prop.enabled);
                Assert.False(islet_prop.enabled);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The intro island (SIslandIntro): when the intro starts, the intro manager places the
        // player on that island, on its bench if it has one: seated there, where the intro ends.
        [Fact]
        public void TheIntroSeatsThePlayerOnTheIntroIslandsBench()
        {
            using (GameRun run = new GameRun())
            {
                // The seat is the bench's AnimInitTrans, where the player must end within 0.1 m.
                Transform seat = null;
                Host.RegisterScene(2, Start.ArchipelagoScene.NAME, () =>
                {
                    // This builder makes its own archipelago instead of calling Build, so the
                    // island carries SIslandIntro and a bench.
                    GameObject root = Start.Kit.Go(Start.ArchipelagoScene.NAME);
                    IslandGenerator island = Start.ArchipelagoScene.Island<SIslandIntro>("island_intro_01", root.transform);
                    GameObject bench = Start.Kit.Go("bench", island.parent_custom_objects.transform);
                    // The bench is at height 20 and the start point at 22, so the player must be
                    // moved from the start to the seat.
                    bench.transform.position = new Vector3(1f, 20f, 1f);
                    Start.Kit.Go("reset_bench_01", bench.transform).AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    seat = Start.Kit.Go("AnimInitTrans", bench.transform).transform;
                    seat.localPosition = new Vector3(0f, 0f, 0.5f);
                    Start.Kit.Go("PosGhost", bench.transform, "PosGhost");
                    bench.transform.Find("reset_bench_01").gameObject.AddComponent<SIOResetIslandBench>();
                    GameObject start = Start.Kit.Go("InitialPosArchipelago", root.transform);
                    start.transform.position = new Vector3(0f, 22f, 0f);
                    // Kit.Add takes field names and values in pairs.
                    Start.Kit.Add<SArchipelago>(root, "type_archipelago", TYPE_ARCHIPELAGO.CLASSIC,
                        "initial_pos_archipelago", start.transform, "initial_pos_archipelago_boat", start.transform,
                        "archipelago_data", new SArchipelagoData());
                });
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                // Loading, then Return, then one second into the intro.
                run.Type("wait 3", "tap Return", "wait 1");
                Assert.Equal(GAME_STATE.INTRO, Singleton.Instance.StateMachine.actual_state);
                Assert.True(Vector3.Distance(seat.position, Singleton.Instance.CharacterController.transform.position) < 0.1f);
                run.Type("wait " + Start.GameAssets.INTRO_LENGTH);
                Assert.Equal(GAME_STATE.NORMAL, Singleton.Instance.StateMachine.actual_state);
                // After the intro the player is still at the seat and BLOCKED: the intro ends
                // seated instead of giving control back as in the first test.
                Assert.True(Vector3.Distance(seat.position, Singleton.Instance.CharacterController.transform.position) < 0.1f);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
