// The camera. Its culling distances follow the graphics option; the right stick orbits it around
// the player; it follows the player's states: aiming while the staff pulls, the boat's camera on board,
// blocked for the frame in which a dock's move places it behind.
// Terrain between the player and the camera pulls the camera in front of it. A boat's orbit camera
// looking slightly up still pitches with the stick.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CameraTests
    {
        /// <summary>Keeps the camera's state as each frame ends, once per stay.</summary>
        class CameraStates : MonoBehaviour
        {
            public readonly List<CAMERA_STATE> Seen = new List<CAMERA_STATE>();

            void LateUpdate()
            {
                CAMERA_STATE state = Singleton.Instance.CameraController.ActualState.MyState;
                if (Seen.Count == 0 || Seen[Seen.Count - 1] != state) Seen.Add(state);
            }
        }

        static float Heading(Vector3 _from, Vector3 _to)
        {
            return Mathf.Atan2(_to.x - _from.x, _to.z - _from.z) * Mathf.Rad2Deg;
        }

        /// <summary>How far a heading turned, in -180..180.</summary>
        static float Turn(float _from, float _to)
        {
            return ((_to - _from) % 360f + 540f) % 360f - 180f;
        }

        [Fact]
        public void TheCameraCullsAsTheGraphicsOptionSaysOrbitsWithTheRightStickAndFollowsThePlayersStates()
        {
            using (GameRun menu = new GameRun())
            {
                // In the main menu's graphics options the pad lowers the quality from Medium to Low;
                // Apply saves it. At the next start, in the game, the camera culls at the low tier's
                // distances (half the asset's defaults).
                menu.Type("wait 3", "tap Return", "wait 2", "click Options", "wait 1", "click Graphics", "wait 0.5",
                    "pad Controller (Xbox 360 For Windows)", "wait 0.1", "tap Joystick1Button0", "wait 0.5",
                    "axis Axis1InvertTrue 1", "axis Axis1InvertTrue 0");
                Assert.Contains("text Label: quality\n  text Value: Low", menu.Screen().Replace("\r", ""));
                menu.Type("click Apply", "wait 0.5");

                using (GameRun run = PlayerTests.EnterGame(new GameRun(true, menu.DataPath)))
                {
                    SCameraController camera = Singleton.Instance.CameraController;
                    float[] culling = camera.GetComponent<Camera>().layerCullDistances;
                    Assert.Equal(300f, culling[LayerMask.NameToLayer("IslandTerrain")]);
                    Assert.Equal(37.5f, culling[LayerMask.NameToLayer("IslandObjectSmall")]);

                    // The right stick held for a second turns the camera's offset around the player by the
                    // orbit speed (set from the camera sensitivity option); the camera swings round after
                    // it (easing to its place over the script's 5 s), still looking at the player.
                    Transform player = Singleton.Instance.CharacterController.transform;
                    float offset_before = Heading(Vector3.zero, camera.ActualTarget.CamOffset);
                    float heading_before = Heading(player.position, camera.transform.position);
                    run.Type("axis KeyboardHorizontalRotate 1", "wait 1", "axis KeyboardHorizontalRotate 0", "wait 2");
                    float speed = camera.ActualTarget.OrbitSpeed;
                    Assert.InRange(Turn(offset_before, Heading(Vector3.zero, camera.ActualTarget.CamOffset)), speed * 0.95f, speed * 1.1f);
                    Assert.InRange(Turn(heading_before, Heading(player.position, camera.transform.position)), 15f, speed);
                    Assert.True(Vector3.Dot(camera.transform.forward, (player.position - camera.transform.position).normalized) > 0.95f);

                    // With the staff, the right mouse button aims: the camera aims until it is released.
                    Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                    inventory.AddObjectToInventory(((ObjectAsset)Start.Kit.GetField(inventory, "stick_object_asset")).obj);
                    run.Type("press Mouse1", "wait 0.5");
                    Assert.Equal(CAMERA_STATE.AIM, camera.ActualState.MyState);
                    run.Type("release Mouse1", "wait 0.5");
                    Assert.Equal(CAMERA_STATE.NORMAL, camera.ActualState.MyState);

                    // A dock where the player stands: taking the boat there (what its prompt runs), the
                    // camera is blocked while the move places it behind the boat, then follows the boat;
                    // docking back, it is blocked again and follows the player.
                    IODockObject dock = null;
                    CameraStates states = null;
                    Host.Build(() =>
                    {
                        GameObject go = Start.Kit.Go("Dock");
                        go.transform.position = player.position;
                        go.AddComponent<BoxCollider>().isTrigger = true;
                        GameObject place = Start.Kit.Go("DockPlace", go.transform);
                        place.transform.position = new Vector3(0f, 0f, 8f);
                        dock = Start.Kit.Add<IODockObject>(go, "sailor_interaction", true, "boat_interaction", true, "list_dock_places", new List<GameObject> { place });
                        states = Start.Kit.Go("CameraStates").AddComponent<CameraStates>();
                    });
                    run.Type("wait 0.1");
                    dock.InteractWithPlayer(Singleton.Instance.CharacterManager);
                    run.Type("wait 1");
                    Assert.Equal(new[] { CAMERA_STATE.NORMAL, CAMERA_STATE.BLOCKED, CAMERA_STATE.BOAT }, states.Seen);
                    Assert.Same(Singleton.Instance.BoatManager.GetComponent<SCameraTarget>(), camera.ActualTarget);

                    states.Seen.Clear();
                    dock.InteractWithBoat();
                    run.Type("wait 1");
                    Assert.Equal(new[] { CAMERA_STATE.BOAT, CAMERA_STATE.BLOCKED, CAMERA_STATE.NORMAL }, states.Seen);
                    Assert.Same(camera.CharacterTarget, camera.ActualTarget);
                    Assert.Empty(Host.Exceptions);
                }
            }
        }

        // A boat's orbit camera (SCameraBoat) set just under the point it looks at, so looking
        // slightly up, still pitches with the vertical right stick.
        [Fact]
        public void TheBoatsOrbitCameraLookingSlightlyUpPitchesWithTheStick()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                GameObject cam = null;
                Host.Build(() =>
                {
                    GameObject boat = Start.Kit.Go("OrbitBoat");
                    boat.transform.position = new Vector3(50f, 0f, 50f);
                    cam = Start.Kit.Go("OrbitCamera");
                    Start.Kit.Add<SCameraBoat>(cam, "player", boat, "offset_y", 0.9f, "offset_z", 6f);
                });
                run.Type("wait 0.2");
                float before = cam.transform.position.y;
                run.Type("axis KeyboardVerticalRotate 1", "wait 0.2", "axis KeyboardVerticalRotate 0", "wait 0.1");
                Assert.True(cam.transform.position.y > before + 0.01f, before + " to " + cam.transform.position.y);
                Assert.Empty(Host.Exceptions);
            }
        }

        // Terrain between the player and the camera pulls the camera in front of it (its
        // collision offset), and letting the terrain go hands the camera back.
        [Fact]
        public void TerrainBehindThePlayerPullsTheCameraInFrontOfIt()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                // The camera eases (over seconds) to where it rests behind the player.
                Transform cam = Singleton.Instance.CameraController.transform;
                Vector3 look = Singleton.Instance.CameraController.ActualTarget.GetTargetLookScreen();
                Vector3 before = Singleton.Instance.CameraController.FinalPosition;
                BoxCollider rock = null;
                Host.Build(() =>
                {
                    GameObject go = Start.Kit.Go("Rock");
                    go.layer = LayerMask.NameToLayer("IslandTerrain");
                    go.transform.position = before;
                    rock = go.AddComponent<BoxCollider>();
                    rock.size = Vector3.one * 8f;
                });
                run.Type("wait 16");
                Assert.False(rock.bounds.Contains(cam.position));
                Assert.True(Vector3.Distance(cam.position, look) < Vector3.Distance(before, look) - 3f);
                Object.Destroy(rock.gameObject);
                run.Type("wait 16");
                Assert.True(Vector3.Distance(cam.position, before) < 0.5f);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
