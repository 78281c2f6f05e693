using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TrailerTests
    {
        // A numbered trailer sequence, as a level holds one (its camera, a boat route and its
        // timed trailer events), starts on its number key (STrailerManager is always listening: the
        // code never sets its trailer-mode flag): the boat is set on the route and sails it to the
        // end, the timer counts, the emerge event raises its islet, and a trailer event wired (as a
        // level's inspector would) to the lighthouse scene walks the player and turns the camera to
        // its LH_SCENE state. No reachable key captures (god mode's Space would, but the code never
        // turns god mode on): STakeScreenshot.TakeScreenshot is reached only from such a wired
        // event, which captures "Screenshot.png".
        [Fact]
        public void TheNumberKeyPlaysASequenceAlongItsBoatRouteAndItsEvents()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                GameObject islet = null;
                Transform target = null;
                Host.Build(() =>
                {
                    GameObject seq = new GameObject("BoatRoute");
                    GameObject cam = Start.Kit.Go("TrailerCam", seq.transform);
                    cam.AddComponent<Animator>();
                    Start.Kit.Add<StrailerSequence>(seq, "num_sequence", 1, "go_camera", cam);
                    GameObject route = Start.Kit.Go("Route", seq.transform);
                    route.AddComponent<SBoatTrailerWaypointGroup>();
                    for (int i = 0; i < 2; i++)
                    {
                        GameObject wp = Start.Kit.Go("Waypoint" + i, route.transform);
                        wp.transform.position = new Vector3(20f, 0f, 60f * (i + 1));
                        Start.Kit.Add<SBoatTrailWaypoint>(wp, "travel_time", 2f);
                    }
                    islet = Start.Kit.Go("islet");
                    islet.transform.position = new Vector3(-10f, -5f, 10f);
                    SPuzzleEmerge emerge = Start.Kit.Add<SPuzzleEmerge>(Start.Kit.Go("EmergePuzzle"), "object_affected", islet, "pos_to_move", Vector3.zero);
                    Start.Kit.Add<STrailerEventEmerge>(Start.Kit.Go("Emerge", seq.transform), "puzzle_emerge", emerge, "seconds_delay", 0.5f);
                    target = Start.Kit.Go("LighthouseTarget").transform;
                    target.position = Singleton.Instance.CharacterController.transform.position + new Vector3(2f, 0f, 0f);
                    STrailerLightHouseScene lighthouse = Start.Kit.Add<STrailerLightHouseScene>(Start.Kit.Go("LighthouseScene", seq.transform), "target_pos", target);
                    STrailerEvent scene = Start.Kit.Add<STrailerEvent>(Start.Kit.Go("LighthouseEvent", seq.transform), "seconds_delay", 0.5f);
                    scene.event_on_start = new UnityEngine.Events.UnityEvent();
                    scene.event_on_start.AddListener(lighthouse.StartSequence);
                    STakeScreenshot capture = Start.Kit.Add<STakeScreenshot>(Start.Kit.Go("Capture", seq.transform));
                    STrailerEvent ev = Start.Kit.Add<STrailerEvent>(Start.Kit.Go("Event", seq.transform), "seconds_delay", 1f);
                    ev.event_on_start = new UnityEngine.Events.UnityEvent();
                    ev.event_on_start.AddListener(capture.TakeScreenshot);
                });
                Transform boat = Singleton.Instance.BoatManager.transform;

                run.Type("tap Alpha1", "wait 0.5");
                Assert.Equal(STrailerBoatState.TRAILERBOATSTATE.SAILING, Singleton.Instance.BoatManager.Trailer_Boat_State.current_trailer_boat_state);
                Assert.Empty(Application.CapturedScreenshots);

                run.Type("wait 3");
                Assert.Equal(new[] { "Screenshot.png" }, Application.CapturedScreenshots);
                Assert.Equal(new Vector3(-10f, 0f, 10f), islet.transform.position);
                Assert.Equal(CAMERA_STATE.LH_SCENE, Singleton.Instance.CameraController.ActualState.MyState);
                Transform player = Singleton.Instance.CharacterController.transform;
                Assert.True(Vector3.Distance(new Vector3(target.position.x, player.position.y, target.position.z), player.position) < 0.5f, "player at " + player.position);
                Assert.Equal(STrailerBoatState.TRAILERBOATSTATE.DOCKED, Singleton.Instance.BoatManager.Trailer_Boat_State.current_trailer_boat_state);
                Assert.True(Vector3.Distance(boat.position, new Vector3(20f, boat.position.y, 120f)) < 6f, boat.position.ToString());
                Text seconds = GameObject.Find("UITrailer").GetComponentInChildren<Text>(true);
                Assert.True(float.Parse(seconds.text) > 3f, seconds.text);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
