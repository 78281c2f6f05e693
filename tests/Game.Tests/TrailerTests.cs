using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TrailerTests
    {
        // J41 (in part): a numbered trailer sequence, as a level holds one (its camera, a boat route
        // and a timed trailer event), starts on its number key: the boat is set on the route and
        // sails it to the end, the timer counts, and the event fires after its delay. The event is
        // wired, as a level's inspector would wire it, to STakeScreenshot.TakeScreenshot, which
        // captures "Screenshot.png".
        [Fact]
        public void TheNumberKeyPlaysASequenceAlongItsBoatRouteAndItsEvents()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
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
                Assert.Equal(STrailerBoatState.TRAILERBOATSTATE.DOCKED, Singleton.Instance.BoatManager.Trailer_Boat_State.current_trailer_boat_state);
                Assert.True(Vector3.Distance(boat.position, new Vector3(20f, boat.position.y, 120f)) < 6f, boat.position.ToString());
                Text seconds = GameObject.Find("UITrailer").GetComponentInChildren<Text>(true);
                Assert.True(float.Parse(seconds.text) > 3f, seconds.text);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
