using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ShadowPuzzleTests
    {
        // J23: in the cave a shadow puzzle stands around the player: a light slanting along the body
        // diagonal, the platform on the ShadowPuzzlePlatform layer, an unseen solution box and a box
        // to place. A box placed away from the solution counts for nothing; placed on the solution
        // (as a push sets it), its shadow is outlined with the merged polygons' lines, the puzzle is
        // completed, the doors of the next step open and the cave is saved.
        [Fact]
        public void ABoxPlacedOnTheSolutionsShadowCompletesThePuzzleAndSavesTheCave()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                run.Type("wait 2");
                run.Type(CavesTests.WALK_TO_CAVE);
                run.Type("press E", "wait 1", "release E", "wait 2");
                Transform cave = GameObject.Find("cave_intro").transform;
                Vector3 o = Start.CaveScene.ORIGIN;
                GameObject box = null;
                Animator door = null;
                SPuzzleShadows puzzle = null;
                Host.Build(() =>
                {
                    GameObject particle = Host.Asset(() => new GameObject("particle_correct"));
                    particle.AddComponent<SSimplePooleableParticle>();
                    GameObject line = Host.Asset(() => new GameObject("shadow_line"));
                    line.AddComponent<LineRenderer>();
                    line.AddComponent<BasicPooleableObject>();

                    GameObject root = Start.Kit.Go("ShadowPuzzle", cave);
                    root.transform.position = o;
                    BoxCollider area = root.AddComponent<BoxCollider>();
                    area.isTrigger = true;
                    area.size = new Vector3(20f, 4f, 20f);
                    root.AddComponent<SBasicTrigger>();
                    Start.Kit.Add<SGUID>(root, "UniqueId", "cave_intro_shadow_01");

                    GameObject light = Start.Kit.Go("PuzzleLight", root.transform);
                    light.transform.rotation = Quaternion.LookRotation(new Vector3(1f, -1f, 1f));
                    GameObject platform = Start.Kit.Go("ShadowPlatform", root.transform);
                    platform.layer = LayerMask.NameToLayer("ShadowPuzzlePlatform");
                    platform.transform.position = o + new Vector3(3f, -0.05f, 3f);
                    platform.AddComponent<BoxCollider>().size = new Vector3(6f, 0.1f, 6f);
                    platform.AddComponent<MeshRenderer>();

                    GameObject solutions = Start.Kit.Go("Solution", root.transform);
                    GameObject solution = Start.Kit.Go("SolutionBox", solutions.transform);
                    solution.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
                    solution.transform.position = o + new Vector3(2f, 0.5f, 2f);
                    solution.AddComponent<BoxCollider>();
                    solution.AddComponent<MeshRenderer>();
                    Start.Kit.Add<SBoxPuzzleShadows>(solution, "is_pivot_center", true);

                    GameObject to_place = Start.Kit.Go("BoxesToPlace", root.transform);
                    box = Start.Kit.Go("ShadowBox", to_place.transform);
                    box.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
                    box.transform.position = o + new Vector3(-3f, 0f, 2f);
                    box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                    box.AddComponent<Rigidbody>().isKinematic = true;
                    Start.Kit.Add<SBaseBox>(box, "root_transform", box.transform);

                    GameObject doors = Start.Kit.Go("NextDoors", root.transform);
                    door = doors.AddComponent<Animator>();
                    SCavePuzzleAssest assets = Start.Kit.Add<SCavePuzzleAssest>(Start.Kit.Go("PuzzleAssets", root.transform), "door_transform", doors.transform);
                    GameObject start_cell = Start.Kit.Go("GridStart", root.transform);
                    start_cell.transform.position = o;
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
                string save = Path.Combine(Singleton.Instance.SaveManager.SavedataPath, "cave_intro_CLASSIC.savegame");
                SBoxPuzzleShadows shadow = box.GetComponent<SBoxPuzzleShadows>();
                run.Type("wait 0.5");
                Assert.NotNull(shadow = box.GetComponent<SBoxPuzzleShadows>());
                shadow.IsPlaced = true;
                run.Type("wait 0.5");
                Assert.False(puzzle.IsCompleted);

                box.transform.position = o + new Vector3(2f, 0f, 2f);
                run.Type("wait 1");
                Assert.True(shadow.IsWellPlaced);
                Assert.True(puzzle.IsCompleted);
                Assert.Equal(6, puzzle.GetComponentsInChildren<LineRenderer>().Count(l => l.name.StartsWith("shadow_line")));
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EOpenDoors");
                Assert.True(File.Exists(save));
                Assert.False(box.GetComponent<SBaseBox>().CanBePulled);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
