using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests
    {
        // in part: an object with a first-time-use banner, used for the first time, shows its
        // caption from the "tutorials" section; the caption waits for the player's press, then fades
        // and the banner is spent, so using the object again shows nothing.
        [Fact]
        public void AFirstTimeBannerShowsOnceAndEndsOnThePlayersPress()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                IOBasicObject bench = null;
                Host.Build(() =>
                {
                    GameObject go = new GameObject("Bench");
                    go.transform.position = player.position + player.right * 0.5f;
                    BoxCollider box = go.AddComponent<BoxCollider>();
                    box.size = new Vector3(0.3f, 0.3f, 0.3f);
                    bench = go.AddComponent<IOBasicObject>();
                    SFirstTimeUseTutorial banner = Start.Kit.Add<SFirstTimeUseTutorial>(go, "subkey", "first_use_bench");
                    banner.type_list.Add(SUITutorialText.BUTTONTYPE.PRESS);
                    banner.input_name_list.Add("OnInputUseDown");
                });
                GameObject canvas = GameObject.Find("UITutorialText").transform.Find("TutorialTextCanvas").gameObject;
                Text text = canvas.transform.Find("TutorialPanel/TutorialText").GetComponent<Text>();
                Assert.False(canvas.activeSelf);

                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 0.5");
                Assert.True(canvas.activeSelf);
                Assert.Equal("Sit on a bench to rest and think.", text.text);
                Assert.Null(bench.GetComponent<SFirstTimeUseTutorial>());

                run.Type("tap E", "wait 1");
                Assert.False(canvas.activeSelf);
                Assert.False(Singleton.Instance.UITutorialText.ShowingTutorial);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The module tutorials as a level holds them: a zone whose trigger starts the tutorial.
        // The guitar's: on the keyboard its captions come from "tutorials_keyboard"; while a caption
        // plays the tutorial holds the input (2 does nothing), then it waits for the player: 2 takes
        // the guitar out (next module), the right button plays (last module), and it ends. The
        // polaroid's: the camera taken out (1), the light changed (the move keys), the photo taken
        // (click); its captions always come from "tutorials". The parachute's, on the pad, from
        // "tutorials" too: X opens the parachute.
        [Fact]
        public void TheModuleTutorialsShowTheirCaptionsAndAdvanceOnThePlayersActions()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                inventory.AddObjectToInventory(((ObjectAsset)Start.Kit.GetField(inventory, "guitar_asset")).obj);
                inventory.AddObjectToInventory(Singleton.Instance.UIPolaroidManager.CameraAsset.obj);
                inventory.AddObjectToInventory(Start.GameScene.Parachute().obj);
                Zone<SGuitarTutorial>("guitar");
                Text text = Caption();

                run.Type("wait 0.5");
                Assert.Equal("Your guitar plays the songs you gather.", text.text);
                run.Type("tap Alpha2", "wait 0.5");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, State);
                run.Type("wait 3.5");
                Assert.Equal("Press 2 to take it out.", text.text);

                run.Type("tap Alpha2", "wait 1");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.GUITAR, State);
                Assert.Equal("Hold the right mouse button and press a direction to play a chord.", text.text);
                run.Type("press Mouse1", "wait 1.5");
                Assert.False(Singleton.Instance.UITutorialText.ShowingTutorial);
                Assert.Contains("Tutorial Finished!", run.Log);
                run.Type("release Mouse1", "wait 0.5", "tap Alpha2", "wait 0.5");

                Zone<SPolaroidTutorial>("polaroid");

                run.Type("wait 0.5");
                Assert.Equal("Take out the camera.", text.text);
                run.Type("tap Alpha1", "wait 1.5");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.POLAROID, State);
                Assert.Equal("Change the light or the focus.", text.text);
                Assert.Contains("text PanelFocusText: Focus the camera", run.Screen());
                run.Type("axis KeyboardVerticalMove 1", "wait 0.3", "axis KeyboardVerticalMove 0", "wait 1.5");
                Assert.Equal("Take the photo.", text.text);
                run.Type("tap Mouse0", "wait 1.5");
                Assert.False(Singleton.Instance.UITutorialText.ShowingTutorial);
                Assert.Equal(2, Finished(run));

                run.Type("tap Alpha1", "wait 0.5", "pad Controller (Xbox 360 For Windows)", "wait 0.1", "tap Joystick1Button0", "wait 0.5");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, State);
                Zone<SParachuteTutorial>("parachute");
                run.Type("wait 0.5");
                Assert.Equal("Press X to open the parachute.", text.text);
                run.Type("tap Joystick1Button2", "wait 1.5");
                Assert.False(Singleton.Instance.UITutorialText.ShowingTutorial);
                Assert.Equal(3, Finished(run));
                Assert.Empty(Host.Exceptions);
            }
        }

        // The energy stick tutorial on its starfall island, as the level holds it (its two box
        // helpers, the island's boxes, a zone that starts it): the stars fall, its captions play
        // with the input masked (the staff can't be raised), then it waits for the aim and the pull
        // of its box (the island's other boxes stay locked), shows the marked place and ends when
        // the box is set down there: the island's boxes unlocked, the helper gone.
        [Fact]
        public void TheEnergyStickTutorialTeachesAimingPullingAndPlacingTheBox()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                inventory.AddObjectToInventory(((ObjectAsset)Start.Kit.GetField(inventory, "stick_object_asset")).obj);
                GameObject box = PullTests.Box(island, new Vector3(0f, 10f, 2f), "box_a");
                GameObject other = PullTests.Box(island, new Vector3(-2.5f, 10f, 3f), "box_b");
                Vector3 mark = other.transform.position + Vector3.right * 1.01f;
                GameObject helper = null;
                Host.Build(() =>
                {
                    Start.Kit.Add<SStarfallIslandBehaviour>(island.gameObject, "boxes_on_island", new[] { box.GetComponent<SBaseBox>(), other.GetComponent<SBaseBox>() });
                    GameObject go = Start.Kit.Go("EnergyStickTutorial", island.transform);
                    go.transform.position = Singleton.Instance.CharacterController.transform.position;
                    BoxCollider area = go.AddComponent<BoxCollider>();
                    area.isTrigger = true;
                    area.size = new Vector3(3f, 3f, 3f);
                    SBasicTrigger zone = go.AddComponent<SBasicTrigger>();
                    helper = Helper("FirstHelper", mark);
                    SEnergyStickTutorial tutorial = Start.Kit.Add<SEnergyStickTutorial>(go, "subkey", "energy_stick",
                        "first_helper", helper, "second_helper", Helper("SecondHelper", mark + Vector3.forward * 3f),
                        "default_box", box, "wind_box", other);
                    // The level's zone starts it once: its enter event also switches its collider off.
                    zone.OnTriggerEnterEvent.AddListener(tutorial.PreStartTutorialLogic);
                    zone.OnTriggerEnterEvent.AddListener(() => area.enabled = false);
                });
                Text text = Caption();

                run.Type("wait 2.5");
                Assert.Equal("The staff moves the island's boxes.", text.text);
                Assert.Contains(Host.LiveObjects(), g => g.name == "falling_star_system(Clone)");
                run.Type("press Mouse1", "wait 0.3", "release Mouse1");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, State);
                Assert.False(other.GetComponent<SBaseBox>().CanBePulled);
                run.Type("wait 3.5");
                Assert.Equal("Hold the right mouse button, aim at the box and let go to pull it.", text.text);

                run.Type("press Mouse1", "wait 0.5");
                PullTests.AimAt(run, box.transform.position + Vector3.up * 0.5f);
                run.Type("release Mouse1", "wait 1.5");
                Assert.Equal("Hold the right mouse button again, aim at the marked place and let go to set the box down.", text.text);
                Assert.True(helper.activeSelf);

                run.Type("press Mouse1", "wait 0.5");
                PullTests.AimAt(run, mark + new Vector3(0.3f, 0f, 0.4f));
                run.Type("release Mouse1", "wait 1.5");
                Assert.True(Vector3.Distance(mark, box.transform.position) < 0.01f, "placed at " + box.transform.position);
                Assert.Equal("Well done. Every box on this island is yours to move.", text.text);
                Assert.True(other.GetComponent<SBaseBox>().CanBePulled);
                Assert.Contains("Tutorial Finished!", run.Log);
                run.Type("wait 5");
                Assert.False(Singleton.Instance.UITutorialText.ShowingTutorial);
                Assert.True(helper == null);
                Assert.Empty(Host.Exceptions);
            }
        }

        /// <summary>A tutorial's box helper: a trigger the size of a box over the marked place, its mark's renderer and animator.</summary>
        static GameObject Helper(string _name, Vector3 _at)
        {
            GameObject go = Start.Kit.Go(_name);
            go.layer = LayerMask.NameToLayer("Ignore Raycast");
            go.transform.position = _at;
            BoxCollider area = go.AddComponent<BoxCollider>();
            area.isTrigger = true;
            area.center = new Vector3(0f, 0.5f, 0f);
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            go.AddComponent<Animator>();
            go.AddComponent<STutorialBoxHelper>();
            return go;
        }

        // The swim hint shows where the game starts it, on falling into the sea, and ends on the
        // player's first swim boost; it never shows again.
        [Fact]
        public void TheSwimTutorialShowsInTheSeaAndEndsOnTheFirstBoost()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                CanvasGroup swim = GameObject.Find("SwimTutorial").GetComponent<CanvasGroup>();
                Assert.Equal(0f, swim.alpha);
                // Off the island's front, over the sea: the player drops in and swims.
                Singleton.Instance.CharacterController.transform.position = new Vector3(0f, 1f, 36f);
                run.Type("wait 2");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.SWIM, State);
                Assert.Equal(1f, swim.alpha);

                run.Type("axis KeyboardVerticalMove 1", "wait 0.5", "tap Space", "wait 0.5");
                Assert.Equal(0f, swim.alpha);
                Assert.True(Singleton.Instance.SwimTutorial.once_tutorial);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The hints that the game's code shows and hides: the wave's, shown by a mirror's zone as a
        // level wires it (SUIShowWaveUI) and hidden by the wave key (F); the swing's, shown when the
        // player sits on a swing and hidden a little after the first push of the stick, once for all.
        [Fact]
        public void TheWaveAndSwingHintsShowAndHideOnThePlayersActions()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                Host.Build(() =>
                {
                    GameObject mirror = new GameObject("MirrorZone");
                    mirror.transform.position = player.position;
                    BoxCollider area = mirror.AddComponent<BoxCollider>();
                    area.isTrigger = true;
                    area.size = new Vector3(3f, 3f, 3f);
                    SUIShowWaveUI wave = mirror.AddComponent<SUIShowWaveUI>();
                    mirror.AddComponent<SBasicTriggerMirror>().OnTriggerEnterEvent.AddListener(wave.ShowSimpleUI);
                });
                run.Type("wait 1");
                Assert.Contains("text WaveTutorialText: Wave", run.Screen());
                run.Type("tap F", "wait 0.5");
                Assert.DoesNotContain("WaveTutorialText", run.Screen());

                Swing(player);
                run.Type("wait 0.5", "press E", "wait 0.3", "release E", "wait 2");
                Assert.Contains("text SwingTutorialText: Push the stick to swing", run.Screen());
                run.Type("axis KeyboardVerticalMove 1", "wait 1");
                Assert.True(Singleton.Instance.SwingTutorial.once_tutorial);
                Assert.Contains("SwingTutorialText", run.Screen());
                run.Type("wait 4");
                Assert.DoesNotContain("SwingTutorialText", run.Screen());

                Assert.Empty(Host.Exceptions);
            }
        }

        /// <summary>A level's swing at the player's right hand: its spot, where the player sits (where the
        /// player stands) and the chair, whose animator starts in its controller's default state, SwingIdle.</summary>
        internal static void Swing(Transform _player)
        {
            Host.Build(() =>
            {
                GameObject root = new GameObject("Swing");
                root.transform.position = _player.position + _player.right * 0.5f;
                GameObject spot = Start.Kit.Go("SwingSpot", root.transform);
                spot.transform.position = root.transform.position;
                spot.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                spot.AddComponent<SSwingInteraction>();
                Start.Kit.Go("AnimInitTrans", root.transform).transform.position = _player.position;
                Start.Kit.Go("GhostTrans", root.transform);
                GameObject chair = Start.Kit.Go("spot_swing_chair_01", root.transform);
                chair.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                chair.AddComponent<Animator>().runtimeAnimatorController = RuntimeAnimatorController.Create("swing_chair", null, null, null, "SwingIdle");
                chair.AddComponent<SSwingController>();
            });
        }

        static Text Caption() { return GameObject.Find("UITutorialText").transform.Find("TutorialTextCanvas/TutorialPanel/TutorialText").GetComponent<Text>(); }

        /// <summary>How many tutorials have ended (STutorialBase logs each end).</summary>
        static int Finished(GameRun _run) { return _run.Log.Split("Tutorial Finished!").Length - 1; }

        static SCharacterBaseState.CHARACTER_STATE State { get { return Singleton.Instance.CharacterManager.ActualState.MyState; } }

        /// <summary>
        /// A level's tutorial zone where the player stands: a trigger whose enter event the level
        /// wires to the tutorial on the same object (STutorialBase.StartTutorial).
        /// </summary>
        static T Zone<T>(string _subkey) where T : STutorialBase
        {
            T tutorial = null;
            Host.Build(() =>
            {
                GameObject go = new GameObject("TutorialZone");
                go.transform.position = Singleton.Instance.CharacterController.transform.position;
                BoxCollider area = go.AddComponent<BoxCollider>();
                area.isTrigger = true;
                area.size = new Vector3(3f, 3f, 3f);
                tutorial = Start.Kit.Add<T>(go, "subkey", _subkey);
                go.AddComponent<SBasicTrigger>().OnTriggerEnterEvent.AddListener(tutorial.StartTutorial);
            });
            return tutorial;
        }
    }
}
