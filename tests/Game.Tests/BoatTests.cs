using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class BoatTests
    {
        // From the start, back then right along the island's top onto its dock (east edge, z -6).
        internal static readonly string[] WalkToDock = {
            "axis KeyboardVerticalMove -1", "wait 1.2", "axis KeyboardVerticalMove 0", "axis KeyboardHorizontalMove 1",
            "wait 2.2", "axis KeyboardHorizontalMove 0", "wait 0.5" };

        // At the island's dock the pad's A boards the boat (the player's body gives way to the
        // rider, the camera follows the boat); the first sail holds the right trigger, so the sail
        // swings and the boat sails on its own, the stick turns it, a thought shows over the boat
        // once it has sailed a little, and at the sail's end point the boat docks and puts the player
        // ashore on the landing dock. The moored boat is held by its idle clip (kinematic, its floating
        // off) until the first sail gives it back to physics. A box that falls into the sea as the
        // player boards is put back on the ground.
        [Fact]
        public void TheBoatIsBoardedSailsToItsEndPointWithAThoughtAndDocksThePlayerAshore()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 9");
                SBoatManager boat = Singleton.Instance.BoatManager;
                Assert.Equal(new Vector3(18f, 0f, 2f), boat.transform.position);
                Assert.True(boat.GetComponent<Rigidbody>().isKinematic);
                Assert.False(boat.GetComponent<SFloatingObject>().enabled);

                // The player walks onto the island's dock (back, then to the right of the camera).
                run.Type(WalkToDock);
                // A box pushed off the island's edge as the player boards falls into the sea.
                GameObject box = PullTests.Box(Singleton.Instance.IslandsManager.IslandsCreated.Single(), new Vector3(0f, 10f, 24f), "box_off_edge");
                run.Type("pad Controller (Xbox 360 For Windows)", "wait 0.1", "tap Joystick1Button0", "wait 0.2", "tap Joystick1Button0", "wait 1.5");
                Assert.Equal(SPlayerStateMachine.PLAYERSTATE.ONBOAT, Singleton.Instance.PlayerStateMachine.PlayerState);
                Assert.Equal(CAMERA_STATE.BOAT, Singleton.Instance.CameraController.ActualState.MyState);
                Assert.Same(Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.BOAT_CAM), Singleton.Instance.CameraManager.GetCurrentCamera());
                Assert.Same(boat.GetComponent<SCameraTarget>(), Singleton.Instance.CameraController.ActualTarget);
                Assert.True(boat.PlayerAtBoat.activeSelf);
                Assert.False(Singleton.Instance.CharacterController.gameObject.activeSelf);
                Assert.Equal(SBoatState.BOATSTATE.FIRSTSAIL, boat.Boat_State);
                Assert.False(boat.GetComponent<Rigidbody>().isKinematic);
                Assert.True(boat.GetComponent<SFloatingObject>().enabled);

                run.Type("wait 2");
                Assert.True(boat.GetBoatNavigation().GetSail.transform.localEulerAngles.y < 110f, "sail at " + boat.GetBoatNavigation().GetSail.transform.localEulerAngles);
                Assert.True(boat.transform.position.x > 35f, "boat at " + boat.transform.position);
                run.Type("axis Axis1InvertFalse 1", "wait 0.3");
                Assert.True(boat.transform.eulerAngles.y > 92f, "heading " + boat.transform.eulerAngles);
                run.Type("axis Axis1InvertFalse -1", "wait 0.3", "axis Axis1InvertFalse 0");
                Assert.Contains("text ThoughtText: The sea is wide, and I am small.", run.Screen());

                run.Type("wait 10.5");
                Assert.Equal(SPlayerStateMachine.PLAYERSTATE.NORMAL, Singleton.Instance.PlayerStateMachine.PlayerState);
                Assert.Equal(SBoatState.BOATSTATE.DOCKED, boat.Boat_State);
                Assert.Equal(GameObject.Find("LandingDock").GetComponent<IODockObject>().list_dock_places[0].transform.position, boat.transform.position);
                Assert.True(Vector3.Distance(new Vector3(140f, 1f, 5f), Singleton.Instance.CharacterController.transform.position) < 0.5f);
                Assert.False(boat.PlayerAtBoat.activeSelf);
                // The box the sea took during the sail is back on the ground.
                Assert.Contains("box_off_edgeout of queue.", run.Log);
                Assert.False(box.GetComponent<SBaseBox>().UnderWater);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The sea's surface effect (SWaterFollowBehaviour) stays under the player on foot, at its own
        // height, and under the boat once the player boards it.
        [Fact]
        public void TheSeasSurfaceFollowsThePlayerThenTheBoatTheyBoard()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 9");
                Transform surface = null;
                Host.Build(() => surface = Kit.Go("water_surface").AddComponent<SWaterFollowBehaviour>().transform);
                run.Type("wait 0.1");
                Transform player = Singleton.Instance.CharacterController.transform;
                Assert.Equal(new Vector3(player.position.x, 0f, player.position.z), surface.position);

                run.Type(WalkToDock);
                run.Type("pad Controller (Xbox 360 For Windows)", "wait 0.1", "tap Joystick1Button0", "wait 0.2", "tap Joystick1Button0", "wait 1.5");
                Transform boat = Singleton.Instance.BoatManager.transform;
                Assert.Equal(SPlayerStateMachine.PLAYERSTATE.ONBOAT, Singleton.Instance.PlayerStateMachine.PlayerState);
                Assert.Equal(boat.position.x, surface.position.x, 3);
                Assert.Equal(boat.position.z, surface.position.z, 3);
                Assert.Equal(0f, surface.position.y);
                Assert.Empty(Host.Exceptions);
            }
        }

        // Free sailing: the game enters SAILING only where an autosail ends (SAutoSail), every
        // autosail starts at an end-of-archipelago dock, and that trip moors the boat on arrival except
        // in an archipelago of type SOLO_ISLAND or INQUISITION (SPortalManager). So here the end dock
        // leads to a solo island's archipelago, where the boat arrives at sea under the pad: the
        // triggers swing the sail and drive it, the stick turns it, and sailing into the dock puts the
        // player ashore.
        [Fact]
        public void AfterTheAutosailThePadSailsTheBoatFreelyAndDocksIt()
        {
            using (GameRun run = new GameRun())
            {
                Host.RegisterScene(99, SOLO, SoloArchipelago);
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 9");
                Start.Kit.Set(GameObject.Find("EndDock").GetComponent<IODockEndOfArchipelago>(), "scene_next_archipelago", Start.GameScene.SceneField(SOLO));
                SBoatManager boat = Singleton.Instance.BoatManager;
                SBoatNavigation navigation = boat.GetBoatNavigation();

                run.Type("axis KeyboardVerticalMove 1", "wait 3", "axis KeyboardVerticalMove 0", "axis KeyboardHorizontalMove 1", "wait 0.6", "axis KeyboardHorizontalMove 0", "wait 1.5", "press Alpha1", "wait 1.5", "release Alpha1", "wait 1");
                Assert.Equal(SBoatState.BOATSTATE.AUTOSAIL, boat.Boat_State);
                run.Type("wait 22");
                Assert.True(SceneManager.GetSceneByName(SOLO).isLoaded);
                Assert.Equal(SBoatState.BOATSTATE.SAILING, boat.Boat_State);
                Assert.Equal(SPlayerStateMachine.PLAYERSTATE.ONBOAT, Singleton.Instance.PlayerStateMachine.PlayerState);
                Vector3 at_sea = boat.transform.position;

                // The right trigger swings the sail out toward 100 degrees and drives the boat on.
                run.Type("pad Controller (Xbox 360 For Windows)", "tap Joystick1Button0", "axis Axis10InvertFalse 1", "wait 1.5");
                Assert.True(navigation.GetSail.transform.localEulerAngles.y < 150f, "sail at " + navigation.GetSail.transform.localEulerAngles);
                Assert.True(boat.transform.position.x > at_sea.x + 5f, "boat at " + boat.transform.position);
                // The stick turns it to starboard and back.
                run.Type("axis Axis1InvertFalse 1", "wait 1");
                Assert.True(boat.transform.eulerAngles.y > 95f, "heading " + boat.transform.eulerAngles);
                run.Type("axis Axis1InvertFalse -1", "wait 1", "axis Axis1InvertFalse 0");
                Assert.True(boat.transform.eulerAngles.y < 92f, "heading " + boat.transform.eulerAngles);
                // The left trigger alone swings the sail the other way (toward 260) and sails on.
                float x = boat.transform.position.x;
                run.Type("axis Axis10InvertFalse 0", "axis Axis9InvertFalse 1", "wait 1");
                Assert.True(navigation.GetSail.transform.localEulerAngles.y > 180f, "sail at " + navigation.GetSail.transform.localEulerAngles);
                Assert.True(boat.transform.position.x > x + 2f, "boat at " + boat.transform.position);
                Assert.Equal(SBoatState.BOATSTATE.SAILING, boat.Boat_State);
                // B folds the sail and shows the boat tutorial's first hint; B again raises the sail.
                run.Type("tap Joystick1Button1", "wait 0.1");
                Assert.Equal("sail_down", AkSoundEngine.Switches[("SSail", navigation.gameObject)]);
                Assert.True(GameObject.Find("BoatHintsCanvas") != null);
                run.Type("tap Joystick1Button1", "wait 0.1");
                Assert.Equal("sail_up", AkSoundEngine.Switches[("SSail", navigation.gameObject)]);

                // Sailing into the dock's trigger docks the boat and puts the player ashore on the pier.
                run.Type("wait 2", "axis Axis9InvertFalse 0", "wait 1.5");
                Assert.Equal(SBoatState.BOATSTATE.DOCKED, boat.Boat_State);
                Assert.Equal(SPlayerStateMachine.PLAYERSTATE.NORMAL, Singleton.Instance.PlayerStateMachine.PlayerState);
                Assert.Equal(new Vector3(175f, 0f, -6f), boat.transform.position);
                Assert.True(Vector3.Distance(new Vector3(175f, 1f, -2f), Singleton.Instance.CharacterController.transform.position) < 0.5f, "player at " + Singleton.Instance.CharacterController.transform.position);
                Assert.False(boat.PlayerAtBoat.activeSelf);
                Assert.Empty(Host.Exceptions);
            }
        }

        // An island's zone of influence (SBoatIslandInfluence): sailing into it caps the boat's
        // speed and turn and raises its friction; sailing out gives back the values it had.
        [Fact]
        public void AnIslandsZoneSlowsTheBoatWhileItSailsThrough()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                SBoatNavigation navigation = Singleton.Instance.BoatManager.GetBoatNavigation();
                Host.Build(() =>
                {
                    GameObject zone = Start.Kit.Go("IslandInfluence");
                    // Across the boat's way east of its mooring (18, 0, 2), before the first sail slows.
                    zone.transform.position = new Vector3(30f, 0f, -2f);
                    BoxCollider box = zone.AddComponent<BoxCollider>();
                    box.isTrigger = true;
                    box.size = new Vector3(6f, 10f, 10f);
                    zone.AddComponent<SBoatIslandInfluence>();
                });
                run.Type(WalkToDock);
                run.Type("pad Controller (Xbox 360 For Windows)", "wait 0.1", "tap Joystick1Button0", "wait 0.2", "tap Joystick1Button0");
                // Each wait is bounded (at most 20 s of sailing), so a boat that never gets there fails instead of hanging.
                for (int i = 0; i < 200 && navigation.transform.position.x < 28f; i++) run.Type("wait 0.1");
                Assert.True(navigation.transform.position.x >= 28f, "boat at " + navigation.transform.position);
                Assert.Equal((3f, 20f, 0.1f), (navigation.ForwardMaxSpeed, navigation.TurnSpeed, navigation.SlowDownFriction));
                for (int i = 0; i < 200 && navigation.transform.position.x < 35f; i++) run.Type("wait 0.1");
                Assert.True(navigation.transform.position.x >= 35f, "boat at " + navigation.transform.position);
                Assert.Equal((20f, 10f, 0.05f), (navigation.ForwardMaxSpeed, navigation.TurnSpeed, navigation.SlowDownFriction));
                Assert.Empty(Host.Exceptions);
            }
        }

        const string SOLO = "archipelago_solo";

        /// <summary>
        /// The solo island's archipelago as a level would hold it: its start point and a dock ahead of
        /// where the boat arrives. On board no input calls the world interaction, so the dock's boat
        /// trigger (SBasicTriggerBoat, its event wired to the dock's InteractWithBoat as a scene wires
        /// it) is what docks the boat.
        /// </summary>
        static void SoloArchipelago()
        {
            GameObject root = Start.Kit.Go(SOLO);
            IODockObject dock = Start.ArchipelagoScene.Dock<IODockObject>("Dock", root.transform, new Vector3(175f, 1f, -2f), new Vector3(175f, 0f, -6f), 10f);
            dock.gameObject.AddComponent<SBasicTriggerBoat>().OnTriggerEnterEvent.AddListener(dock.InteractWithBoat);
            GameObject start = Start.Kit.Go("InitialPosArchipelago", root.transform);
            start.transform.position = new Vector3(175f, 3f, -2f);
            Start.Kit.Add<SArchipelago>(root,
                "type_archipelago", TYPE_ARCHIPELAGO.SOLO_ISLAND,
                "initial_pos_archipelago", start.transform,
                "initial_pos_archipelago_boat", start.transform,
                "archipelago_data", new SArchipelagoData());
        }
    }
}
