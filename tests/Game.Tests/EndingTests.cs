using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class EndingTests
    {
        /// <summary>
        /// The mirror stage on the first island, as the last archipelago's level holds it, around
        /// the player (P, facing F, right R): the start trigger about the player; the player's start
        /// point at P and the twin's at P + 3R, mirrored across the axis at P + 1.5R that runs along
        /// F; the end trigger across the axis 5 m ahead; the barrier on the axis; the dock with the
        /// final decision 4 m behind, its boat place heading out to sea, and the dock's camera rail;
        /// the lover's boat (off until the stage starts); the final island scene to load at the end.
        /// </summary>
        static SMirrorPuzzle MirrorStage()
        {
            IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.First();
            Transform player = Singleton.Instance.CharacterController.transform;
            Vector3 p = player.position;
            Quaternion facing = Quaternion.LookRotation(player.forward);
            SMirrorPuzzle stage = null;
            Host.Build(() =>
            {
                GameObject root = Kit.Go("MirrorPuzzle", island.parent_custom_objects.transform);
                root.transform.position = p;
                GameObject start = Kit.Go("StartTrigger", root.transform);
                BoxCollider area = start.AddComponent<BoxCollider>();
                area.isTrigger = true;
                area.size = new Vector3(2f, 3f, 2f);
                start.AddComponent<SBasicTrigger>();
                start.AddComponent<SMirrorStartTrigger>();
                Transform pos_start = Kit.Go("PosCharacterStart", root.transform).transform;
                pos_start.SetPositionAndRotation(p, facing);
                Transform pos_mirror = Kit.Go("PosCharacterMirrorStart", root.transform).transform;
                pos_mirror.SetPositionAndRotation(p + player.right * 3f, facing);
                Transform axis = Kit.Go("MirrorAxis", root.transform).transform;
                axis.SetPositionAndRotation(p + player.right * 1.5f, facing);
                GameObject end = Kit.Go("EndTrigger", root.transform);
                end.transform.SetPositionAndRotation(axis.position + player.forward * 5f, facing);
                BoxCollider end_area = end.AddComponent<BoxCollider>();
                end_area.isTrigger = true;
                end_area.size = new Vector3(5f, 3f, 2f);
                end.AddComponent<SBasicTriggerMirror>();
                end.AddComponent<SMirrorEndTrigger>();
                GameObject barrier = Kit.Go("Barrier", root.transform);
                barrier.transform.position = axis.position;
                barrier.AddComponent<Animator>();
                Vector3 dock = p - player.forward * 4f + Vector3.down;
                IODockObjectFinalDecision final_dock = ArchipelagoScene.Dock<IODockObjectFinalDecision>("FinalDock", root.transform, dock, new Vector3(dock.x, 0f, dock.z) - player.forward * 2f, 3f);
                final_dock.list_dock_places[0].transform.rotation = Quaternion.LookRotation(-player.forward);
                BoatPrefab.Lover(root.transform);
                // The dock's camera (saved off, on when the stage starts): its trigger on the way to
                // the dock, 1 to 3 m behind P, and its rail 3 m to the side and 2 up.
                GameObject dock_cam = Kit.Go("CameraFinalDock", root.transform, null, false);
                dock_cam.transform.SetPositionAndRotation(p - player.forward * 2f, facing);
                BoxCollider dock_area = dock_cam.AddComponent<BoxCollider>();
                dock_area.isTrigger = true;
                dock_area.size = new Vector3(4f, 3f, 2f);
                Transform rail = Kit.Go("Rail", dock_cam.transform).transform;
                rail.localPosition = new Vector3(3f, 2f, 0f);
                Kit.Add<SCameraFinalDockLogic>(dock_cam, "rail_transform", rail);
                SBasicObjectData data = new SBasicObjectData();
                data.is_blocked_data.is_blocked = true;
                stage = Kit.Add<SMirrorPuzzle>(root,
                    "pos_character_start", pos_start,
                    "pos_character_mirror_start", pos_mirror,
                    "mirror_cam_reference", axis,
                    "scene_field", GameScene.SceneField("island_final"),
                    "barrier_go", barrier,
                    "data_mirror", data);
            });
            return stage;
        }

        /// <summary>The final island's scene, as far as arriving needs: a lone island's archipelago
        /// whose island (SIslandFinal, off to the east) is built from the one saved island's data, with
        /// the place where the player arrives on its top.</summary>
        static void FinalIsland()
        {
            GameObject root = Kit.Go("island_final");
            IslandGenerator island = ArchipelagoScene.Island<SIslandFinal>("island_final_01", root.transform);
            island.transform.position = new Vector3(100f, 0f, 0f);
            Kit.Set(island, "data_asset", Resources.Load<TextAsset>("SavedIslands/island_intro_01"));
            Kit.Add<SCustomIslandPlacementPlayer>(Kit.Go("ArrivalPlace", island.parent_custom_objects.transform)).transform.position = new Vector3(100f, 11f, 0f);
            Transform start = Kit.Go("InitialPosArchipelago", root.transform).transform;
            Kit.Add<SArchipelago>(root,
                "type_archipelago", TYPE_ARCHIPELAGO.SOLO_ISLAND,
                "initial_state", SArchipelago.INITIAL_STATE_ARCHIPELAGO.NORMAL,
                "initial_pos_archipelago", start,
                "initial_pos_archipelago_boat", start,
                "archipelago_data", new SArchipelagoData());
        }

        /// <summary>The final bench at the player's right hand, in the stage: its seat, the sit point and the camera's shot.</summary>
        static SIOFinalBench FinalBench(SMirrorPuzzle _stage)
        {
            Transform player = Singleton.Instance.CharacterController.transform;
            SIOFinalBench bench = null;
            Host.Build(() =>
            {
                GameObject root = Kit.Go("FinalBench", _stage.transform);
                root.transform.SetPositionAndRotation(player.position + player.right * 0.5f, player.rotation);
                GameObject seat = Kit.Go("reset_bench_01", root.transform);
                seat.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                Kit.Go("AnimInitTrans", root.transform).transform.localPosition = new Vector3(0f, 0f, 0.5f);
                Transform shot = Kit.Go("CameraShot", root.transform).transform;
                shot.localPosition = new Vector3(0f, 2f, 5f);
                bench = Kit.Add<SIOFinalBench>(seat, "transform_pos_camera", shot);
            });
            return bench;
        }

        // the mirror stage and the final bench: stepping into the stage flashes white and
        // brings the lover's twin (female, as chosen) to its start point across the mirror's axis;
        // walking, the twin copies the player mirrored. At the final bench the player sits, the
        // twin sits on the mirrored seat, and the final question shows; yes (hold 1) fades the
        // barrier and the twin comes closer; at the end of the sequence the screen fades to black,
        // the twin is gone and the final island replaces the archipelago; the player arrives on it,
        // and the unloaded islands' listeners (their mole managers') are skipped, as Unity does.
        [Fact]
        public void TheFinalBenchsYesPlaysTheMirrorSequenceToTheFinalIsland()
        {
            Host.RegisterScene(90, "island_final", FinalIsland);
            using (GameRun run = InteractionTests.EnterGame())
            {
                Kit.SetField(Singleton.Instance.CharacterSelection, "loved_one_gender", SCharacterSelection.GENDER.FEMALE);
                SMirrorPuzzle stage = MirrorStage();
                run.Type("wait 1.5");
                SCharacterManager twin = Singleton.Instance.MirrorManager.MirrorCharacter;
                Assert.Equal(1f, GameObject.Find("FlashPanel").GetComponent<CanvasGroup>().alpha);
                Assert.True(twin.FemaleGO.activeSelf);
                run.Type("wait 4");
                Transform player = Singleton.Instance.CharacterController.transform;
                Assert.Equal(stage.PosCharacterMirrorStart.position, twin.CharacterController.transform.position);
                run.Type("axis KeyboardVerticalMove -1", "wait 0.5", "axis KeyboardVerticalMove 0", "wait 0.5");
                Assert.True(player.position.z < -1f);
                Assert.True(Vector3.Distance(Mirrored(player.position), twin.CharacterController.transform.position) < 0.01f);

                SIOFinalBench bench = FinalBench(stage);
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 5.5");
                Transform seat = bench.transform.parent.Find("AnimInitTrans");
                Assert.True(Vector3.Distance(seat.position, player.position) < 0.1f);
                Assert.True(Vector3.Distance(Mirrored(seat.position), twin.CharacterController.transform.position) < 0.1f);
                GameObject canvas = GameObject.Find("UIFinalDecisionBenchCanvas");
                Assert.Equal("Stay here, together?", canvas.GetComponentsInChildren<Text>().First(t => t.name == "QuestionText").text);

                run.Type("press Alpha1", "wait 1", "release Alpha1", "wait 4");
                Assert.False(canvas.activeInHierarchy);
                Assert.True(stage.transform.Find("Barrier").GetComponent<Animator>().GetBool("Fade"));
                Assert.True(twin.CharacterController.GetComponent<Animator>().GetBool("MirrorGettingCloser"));
                Assert.True(Singleton.Instance.PortalManager.IsLoadingLastIsland);
                run.Type("wait 15");
                Assert.True(twin == null);
                Assert.Equal(1f, GameObject.Find("FadeCanvas").GetComponent<CanvasGroup>().alpha);
                Assert.True(SceneManager.GetSceneByName("island_final").isLoaded);
                Assert.False(SceneManager.GetSceneByName("archipelago_intro").isLoaded);
                run.Type("wait 1");
                Assert.Equal("island_final_01", Singleton.Instance.CharacterManager.CurrentIsland.name);
                // On the final island the pause menu's Save is locked.
                run.Type("wait 3", "tap Escape", "wait 0.5");
                Assert.False(GameObject.Find("Save").GetComponent<Button>().interactable);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The final bench's no and the stage's end: the twin, sat on the mirrored seat (its own
        // sit flag set), stands up with the player and its own sit flag is cleared (SIOFinalBench
        // cleared the player's flag on the twin, leaving the twin seated); both walk on, the twin
        // copying again, and once both are in the end the stage completes: the final island loads.
        [Fact]
        public void TheFinalBenchsNoStandsTheTwinUpAndBothReachTheEnd()
        {
            Host.RegisterScene(90, "island_final", () => { });
            using (GameRun run = InteractionTests.EnterGame())
            {
                SMirrorPuzzle stage = MirrorStage();
                run.Type("wait 5.5");
                SCharacterManager twin = Singleton.Instance.MirrorManager.MirrorCharacter;
                Animator twin_animator = twin.CharacterController.GetComponent<Animator>();
                FinalBench(stage);
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 5.5");
                Assert.True(twin_animator.GetBool("SitDownMirrored"));
                run.Type("press Alpha2", "wait 1", "release Alpha2", "wait 4");
                Assert.False(twin_animator.GetBool("SitDownMirrored"));
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Transform player = Singleton.Instance.CharacterController.transform;
                run.Type("axis KeyboardVerticalMove 1", "wait 0.5");
                Assert.True(Vector3.Distance(Mirrored(player.position), twin.CharacterController.transform.position) < 0.01f);
                run.Type("wait 0.5", "axis KeyboardVerticalMove 0", "wait 6");
                Assert.True(twin == null);
                Assert.True(SceneManager.GetSceneByName("island_final").isLoaded);
                Assert.Empty(Host.Exceptions);
            }
        }

        /// <summary>Where the twin stands for a point: its mirror across the stage's axis, at the point's height.</summary>
        static Vector3 Mirrored(Vector3 _point)
        {
            Vector3 mirrored = Singleton.Instance.MirrorManager.TransformPointToMirroredPoint(_point);
            mirrored.y = _point.y;
            return mirrored;
        }

        // the final decision and the credits: in the stage, by the dock, the final question
        // shows; yes (hold 1) takes the player onto the boat, which sails away out to sea, and the
        // twin is hidden; then the credits start: each category of the "credits" texts fades in
        // with its names, one after the other; then the roll-up fades in, rises to its end and the
        // main menu loads. (The roll takes 250 s in the game; the test shortens it to 4 s.)
        [Fact]
        public void TheDocksDecisionSailsAwayIntoTheCreditsAndTheMainMenu()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Kit.SetField(Singleton.Instance.CreditsManager, "credits_time", 4f);
                MirrorStage();
                run.Type("wait 5.5", "axis KeyboardVerticalMove -1", "wait 1", "axis KeyboardVerticalMove 0", "wait 1.5");
                SCharacterManager twin = Singleton.Instance.MirrorManager.MirrorCharacter;
                GameObject canvas = GameObject.Find("UIFinalDecisionBoatCanvas");
                Assert.Equal("Sail away?", canvas.GetComponentsInChildren<Text>().First(t => t.name == "QuestionText").text);
                Vector3 dock = Singleton.Instance.BoatManager.transform.position;

                run.Type("press Alpha1", "wait 1", "release Alpha1", "wait 5.5");
                Assert.Equal(SPlayerStateMachine.PLAYERSTATE.ONBOAT, Singleton.Instance.PlayerStateMachine.PlayerState);
                Assert.Same(Singleton.Instance.BoatManager.AutoSailState, Singleton.Instance.BoatManager.GetBoatState());
                Assert.False(twin.gameObject.activeSelf);
                Transform panel = GameObject.Find("InGameCreditsPanel").transform;
                Assert.Equal(new[] { "A game by", "The studio" }, panel.GetComponentsInChildren<Text>().Select(t => t.text));
                Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha);
                run.Type("wait 8");
                Assert.Equal(new[] { "Thanks to", "Our families", "You, for playing" }, panel.GetComponentsInChildren<Text>().Select(t => t.text));
                Assert.True(Vector3.Distance(dock, Singleton.Instance.BoatManager.transform.position) > 50f);
                run.Type("wait 8");
                Assert.Equal(1f, GameObject.Find("RollUpCreditsBackground").GetComponent<CanvasGroup>().alpha);
                Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
                run.Type("wait 5");
                Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The dock's camera: once the stage has started, walking toward the dock takes the
        // camera (its controller blocked) onto the dock's rail, turned to look from the player to
        // the twin; walking on (forward is now the rail camera's) out of the trigger eases it back,
        // gives the camera back to its controller and turns the dock's camera off.
        [Fact]
        public void TheDocksCameraRidesItsRailWhileThePlayerWalksToTheDock()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                SMirrorPuzzle stage = MirrorStage();
                run.Type("wait 5.5", "axis KeyboardVerticalMove -1", "wait 0.6", "axis KeyboardVerticalMove 0", "wait 1.5");
                Transform player = Singleton.Instance.CharacterController.transform;
                Transform twin = Singleton.Instance.MirrorManager.MirrorCharacter.CharacterController.transform;
                Transform cam = Singleton.Instance.CameraManager.GetCurrentCamera().transform;
                Transform rail = stage.transform.Find("CameraFinalDock/Rail");
                Assert.IsType<SCameraStateBlocked>(Singleton.Instance.CameraController.ActualState);
                Vector3 on_rail = rail.InverseTransformPoint(cam.position);
                Assert.True(Mathf.Abs(on_rail.x) < 0.01f && Mathf.Abs(on_rail.y) < 0.01f, "camera at " + on_rail);
                Assert.True(Vector3.Angle(twin.position - player.position, cam.forward) < 1f, "camera faces " + cam.forward);

                run.Type("axis KeyboardVerticalMove 1", "wait 2", "axis KeyboardVerticalMove 0", "wait 1.5");
                Assert.IsType<SCameraStateNormal>(Singleton.Instance.CameraController.ActualState);
                Assert.False(rail.parent.gameObject.activeSelf);
                Assert.Empty(Host.Exceptions);
            }
        }
            // The mirror stage's touch (SIOMirrorInteractionAnimation): using it blocks the player
        // while both play the touch; at its end both are handed back and the twin mirrors again. A
        // scripted walk of the twin hands it back too.
        [Fact]
        public void TouchingThroughTheMirrorHandsBothBackAtTheClipsEnd()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                SMirrorPuzzle stage = MirrorStage();
                run.Type("wait 5.5");
                Transform player = Singleton.Instance.CharacterController.transform;
                Host.Build(() =>
                {
                    GameObject go = Kit.Go("MirrorTouch", stage.transform);
                    go.transform.position = player.position + player.right * 0.5f;
                    go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    go.AddComponent<SIOMirrorInteractionAnimation>();
                });
                SCharacterManager twin = Singleton.Instance.MirrorManager.MirrorCharacter;
                run.Type("wait 0.5", "press E", "wait 1", "release E");
                Assert.True(player.GetComponent<Animator>().GetBool("Touch"));
                Assert.True(twin.CharacterController.GetComponent<Animator>().GetBool("MirrorTouch"));
                Assert.NotEqual(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                run.Type("wait 2.5");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                Vector3 at = player.position;
                run.Type("axis KeyboardVerticalMove -1", "wait 0.5", "axis KeyboardVerticalMove 0", "wait 0.5");
                Assert.True(Vector3.Distance(at, player.position) > 0.3f);
                Assert.True(Vector3.Distance(Mirrored(player.position), twin.CharacterController.transform.position) < 0.01f);

                // A scripted walk of the twin (SMirrorInstructionSystemTest, through pos1 to pos3)
                // hands the twin back at its end.
                Transform twin_body = twin.CharacterController.transform;
                SMirrorInstructionSystemTest walk = null;
                Host.Build(() =>
                {
                    GameObject go = Kit.Go("MirrorWalk", stage.transform);
                    go.AddComponent<BoxCollider>();
                    for (int i = 1; i <= 3; i++)
                    {
                        Kit.Go("pos" + i, go.transform).transform.position = twin_body.position + twin_body.forward * i;
                    }
                    walk = go.AddComponent<SMirrorInstructionSystemTest>();
                });
                run.Type("wait 0.1");
                walk.StartInstructions();
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.SCRIPT, twin.ActualState.MyState);
                run.Type("wait 2");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, twin.ActualState.MyState);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
