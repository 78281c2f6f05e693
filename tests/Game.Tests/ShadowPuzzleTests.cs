/*
 * Builds a shadow puzzle in the intro cave by hand, then drives the game through placing its box,
 * leaving the cave and coming back. PlacePuzzle puts all the puzzle's objects under the scene's
 * cave_intro object and returns the SPuzzleShadows component. The test calls it once after
 * entering the cave. It calls it again from a sceneLoaded handler, because re-entering loads the
 * cave level anew without the hand-built puzzle. The saved cave file links the two visits: the
 * second visit checks that the puzzle, its doors and the box's record come back from it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ShadowPuzzleTests
    {
        // In the cave a shadow puzzle stands around the player: a light slanting along the body
        // diagonal, the platform on the ShadowPuzzlePlatform layer, an unseen solution box and a box
        // to place. A box placed away from the solution counts for nothing; placed on the solution
        // (as a push sets it), its shadow is outlined with the merged polygons' lines, the puzzle is
        // completed, the doors of the next step open and the cave is saved. On the next visit the
        // cave loads the puzzle back completed: its doors open again, the box's record holds the
        // solution's place and the box can't be pulled.
        [Fact]
        public void ABoxPlacedOnTheSolutionsShadowCompletesThePuzzleAndSavesTheCave()
        {
            // EnterGame starts the run already in the game, so the walk to the cave begins from
            // the player's spawn.
            using (GameRun run = InteractionTests.EnterGame())
            {
                run.Type("wait 2");
                run.Type(CavesTests.WALK_TO_CAVE);
                // Holding E at the cave's entrance loads the cave level, so PlacePuzzle can find
                // cave_intro only after this step.
                run.Type("press E", "wait 1", "release E", "wait 2");
                Vector3 o = Start.CaveScene.ORIGIN;
                SPuzzleShadows puzzle = PlacePuzzle();
                GameObject box = GameObject.Find("ShadowBox");
                string save = Path.Combine(Singleton.Instance.SaveManager.SavedataPath, "cave_intro_CLASSIC.savegame");
                run.Type("wait 0.5");
                SBoxPuzzleShadows shadow = box.GetComponent<SBoxPuzzleShadows>();
                Assert.NotNull(shadow);
                // The box still stands at o+(-3,0,2), off the platform, so marking it placed must
                // leave the puzzle incomplete.
                shadow.IsPlaced = true;
                run.Type("wait 0.5");
                Assert.False(puzzle.IsCompleted);

                // The box's collider centre is lifted 0.5, so at o+(2,0,2) it matches o+(2,0.5,2),
                // where the solution box stands with is_pivot_center set.
                box.transform.position = o + new Vector3(2f, 0f, 2f);
                run.Type("wait 1");
                Assert.True(shadow.IsWellPlaced);
                Assert.True(puzzle.IsCompleted);
                // Six shadow_line renderers are the outline that the merged shadow polygons
                // produce for this light and box.
                Assert.Equal(6, puzzle.GetComponentsInChildren<LineRenderer>().Count(l => l.name.StartsWith("shadow_line")));
                Assert.Single(AkSoundEngine.PostedEvents, e => e.EventName == "EOpenDoors");
                Assert.True(File.Exists(save));
                Assert.False(box.GetComponent<SBaseBox>().CanBePulled);

                // Out of the cave and back in: the cave scene is built anew, with its puzzle.
                run.Type("axis KeyboardHorizontalMove -1", "wait 0.7", "axis KeyboardHorizontalMove 0", "wait 1", "press E", "wait 1", "release E", "wait 2");
                Assert.Equal("Game", SceneManager.GetActiveScene().name);
                // The reloaded cave lacks the hand-built puzzle, so this handler adds it as soon
                // as cave_intro loads, letting the load restore the saved completion.
                UnityEngine.Events.UnityAction<Scene, LoadSceneMode> level = (_scene, _mode) =>
                {
                    if (_scene.name == "cave_intro")
                    {
                        puzzle = PlacePuzzle();
                    }
                };
                SceneManager.sceneLoaded += level;
                run.Type("axis KeyboardHorizontalMove -1", "wait 0.3", "axis KeyboardHorizontalMove 0", "wait 1", "press E", "wait 1", "release E", "wait 2");
                // Unsubscribing keeps any later scene load from adding a second puzzle.
                SceneManager.sceneLoaded -= level;
                // The old box was destroyed with the old cave, so the new one must be looked up
                // again.
                box = GameObject.Find("ShadowBox");
                Assert.True(puzzle.IsCompleted);
                // The second EOpenDoors comes from the cave reopening the doors of a puzzle that
                // loaded as completed.
                Assert.Equal(2, AkSoundEngine.PostedEvents.Count(e => e.EventName == "EOpenDoors"));
                // box_data is private, so it is read through Kit.GetField.
                SBaseBoxData record = (SBaseBoxData)Start.Kit.GetField(box.GetComponent<SBaseBox>(), "box_data");
                Assert.Equal(o + new Vector3(2f, 0f, 2f), (Vector3)record.transform_data.pos_element);
                Assert.False(box.GetComponent<SBaseBox>().CanBePulled);
                Assert.Empty(Host.Exceptions);
            }
        }

        /// <summary>The shadow puzzle in the cave, as the cave's level holds it.</summary>
        static SPuzzleShadows PlacePuzzle()
        {
            Transform cave = GameObject.Find("cave_intro").transform;
            Vector3 o = Start.CaveScene.ORIGIN;
            SPuzzleShadows puzzle = null;
            Host.Build(() =>
            {
                // The particle and the line template carry pooling components because the puzzle
                // takes them as prefabs.
                GameObject particle = Host.Asset(() => new GameObject("particle_correct"));
                particle.AddComponent<SSimplePooleableParticle>();
                GameObject line = Host.Asset(() => new GameObject("shadow_line"));
                line.AddComponent<LineRenderer>();
                line.AddComponent<BasicPooleableObject>();

                GameObject root = Start.Kit.Go("ShadowPuzzle", cave);
                root.transform.position = o;
                BoxCollider area = root.AddComponent<BoxCollider>();
                area.isTrigger = true;
                // The 20×4×20 trigger centred on o covers the platform and the box's start, so the
                // player stands inside the puzzle.
                area.size = new Vector3(20f, 4f, 20f);
                root.AddComponent<SBasicTrigger>();
                Start.Kit.Add<SGUID>(root, "UniqueId", "cave_intro_shadow_01");

                GameObject light = Start.Kit.Go("PuzzleLight", root.transform);
                // The light points along (1,-1,1), down and across, so the solution box casts a
                // slanting shadow onto the platform.
                light.transform.rotation = Quaternion.LookRotation(new Vector3(1f, -1f, 1f));
                GameObject platform = Start.Kit.Go("ShadowPlatform", root.transform);
                platform.layer = LayerMask.NameToLayer("ShadowPuzzlePlatform");
                // The platform, 0.1 high and centred 0.05 below o, has its top at o's height and
                // spans x and z from 0 to 6.
                platform.transform.position = o + new Vector3(3f, -0.05f, 3f);
                platform.AddComponent<BoxCollider>().size = new Vector3(6f, 0.1f, 6f);
                platform.AddComponent<MeshRenderer>();

                GameObject solutions = Start.Kit.Go("Solution", root.transform);
                GameObject solution = Start.Kit.Go("SolutionBox", solutions.transform);
                solution.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
                solution.transform.position = o + new Vector3(2f, 0.5f, 2f);
                solution.AddComponent<BoxCollider>();
                solution.AddComponent<MeshRenderer>();
                // The solution box is one unit tall and centred at y 0.5, so its base rests on the
                // platform's top.
                Start.Kit.Add<SBoxPuzzleShadows>(solution, "is_pivot_center", true);

                GameObject to_place = Start.Kit.Go("BoxesToPlace", root.transform);
                GameObject box = Start.Kit.Go("ShadowBox", to_place.transform);
                box.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
                // The start at x -3 lies outside the platform's 0 to 6 span.
                box.transform.position = o + new Vector3(-3f, 0f, 2f);
                box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                box.AddComponent<Rigidbody>().isKinematic = true;
                Start.Kit.Add<SBaseBox>(box, "root_transform", box.transform);
                Start.Kit.Add<SGUID>(box, "UniqueId", "cave_intro_shadow_box_01");

                GameObject doors = Start.Kit.Go("NextDoors", root.transform);
                doors.AddComponent<Animator>();
                SCavePuzzleAssest assets = Start.Kit.Add<SCavePuzzleAssest>(Start.Kit.Go("PuzzleAssets", root.transform), "door_transform", doors.transform);
                // GridStart at o is the puzzle's initial_pos_transform.
                GameObject start_cell = Start.Kit.Go("GridStart", root.transform);
                start_cell.transform.position = o;
                // The same particle object serves as both the correct-placement and the
                // correct-box prefab.
                puzzle = Start.Kit.Add<SPuzzleShadows>(root,
                    "light_puzzle", light.transform,
                    "parent_boxes_to_place", to_place.transform,
                    "parent_boxes_solution", solutions.transform,
                    "initial_pos_transform", start_cell.transform,
                    "platform", platform.transform,
                    "particle_correct_prefab", particle,
                    "particle_correct_box_prefab", particle,
                    "prefab_line_renderer", line.GetComponent<LineRenderer>(),
                    "cave_assets_own", assets);
            });
            return puzzle;
        }
    }
}
