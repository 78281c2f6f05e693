// The player on foot, on the intro island with the level objects a level would hold set on top of
// it: a high ledge behind the player, a low ledge before the island's edge, and out in the sea a dock
// with a water ladder.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class PlayerTests
    {
        /// <summary>Into the game as New game's end does, through the loading and the intro: the player
        /// stands on island_intro_01 at about (0, 10, 0) facing +z, the camera behind it.</summary>
        public static GameRun EnterGame(GameRun _run)
        {
            Singleton.Instance.IsInMainMenu = false;
            SceneManager.LoadScene(1);
            _run.Type("wait 3", "tap Return", "wait 7");
            return _run;
        }

        /// <summary>A block of island terrain between two corners.</summary>
        static GameObject Block(string _name, Vector3 _min, Vector3 _max)
        {
            GameObject go = Start.Kit.Go(_name);
            go.layer = LayerMask.NameToLayer("IslandTerrain");
            go.transform.position = (_min + _max) / 2f;
            go.AddComponent<BoxCollider>().size = _max - _min;
            return go;
        }

        static SCharacterBaseState.CHARACTER_STATE State
        {
            get { return Singleton.Instance.CharacterManager.ActualState.MyState; }
        }

        /// <summary>Runs a typed command (if any), then frames for the given time or until the given state;
        /// returns the player's states in order.</summary>
        static List<SCharacterBaseState.CHARACTER_STATE> Watch(GameRun _run, string _command, float _seconds, SCharacterBaseState.CHARACTER_STATE? _until = null)
        {
            List<SCharacterBaseState.CHARACTER_STATE> seen = new List<SCharacterBaseState.CHARACTER_STATE> { State };
            if (_command != null) _run.Type(_command);
            for (float t = 0f; t < _seconds && State != _until; t += 0.05f)
            {
                if (State != seen.Last()) seen.Add(State);
                _run.Type("wait 0.05");
            }
            if (State != seen.Last()) seen.Add(State);
            return seen;
        }

        /// <summary>The states in order, each once per stay: "NORMAL > CLIMB > NORMAL".</summary>
        static string Path(IEnumerable<SCharacterBaseState.CHARACTER_STATE> _states)
        {
            List<string> path = new List<string>();
            foreach (SCharacterBaseState.CHARACTER_STATE s in _states)
                if (path.Count == 0 || path.Last() != s.ToString()) path.Add(s.ToString());
            return string.Join(" > ", path);
        }

        [Fact]
        public void ThePlayerWalksClimbsFallsGlidesSwimsAndClimbsALadder()
        {
            using (GameRun run = EnterGame(new GameRun()))
            {
                Host.Build(() =>
                {
                    Block("HighLedge", new Vector3(-2f, 10f, -4f), new Vector3(2f, 11f, -2.5f));
                    Block("LowLedge", new Vector3(-2f, 10f, 1.5f), new Vector3(2f, 10.5f, 13.5f));
                    Block("Dock", new Vector3(-2f, -2f, 27f), new Vector3(2f, 0.35f, 29f));
                    // The ladder's top at the dock's edge: its up axis out to the sea, its forward up.
                    GameObject ladder = Start.Kit.Go("WaterLadder");
                    ladder.layer = LayerMask.NameToLayer("TriggerCollider");
                    ladder.transform.position = new Vector3(0f, 0.35f, 27f);
                    ladder.transform.rotation = Quaternion.LookRotation(Vector3.up, Vector3.back);
                    BoxCollider reach = ladder.AddComponent<BoxCollider>();
                    reach.isTrigger = true;
                    reach.size = new Vector3(2f, 2f, 2f);
                    ladder.AddComponent<IOWaterLadder>();
                });
                Singleton.Instance.InventoryManager.AddObjectToInventory(Start.GameScene.Parachute().obj);
                Transform player = Singleton.Instance.CharacterController.transform;
                Transform cam = Singleton.Instance.CameraController.transform;

                // The stick held down walks the player toward the camera, into the high ledge, which it climbs.
                Vector3 toward_camera = new Vector3(cam.position.x - player.position.x, 0f, cam.position.z - player.position.z).normalized;
                Vector3 from = player.position;
                List<SCharacterBaseState.CHARACTER_STATE> states = Watch(run, "axis KeyboardVerticalMove -1", 0.4f);
                Assert.True(Vector3.Dot((player.position - from).normalized, toward_camera) > 0.95f, "walked from " + from + " to " + player.position);
                states.AddRange(Watch(run, null, 1.5f));
                states.AddRange(Watch(run, "axis KeyboardVerticalMove 0", 0.5f));
                Assert.Equal("NORMAL > CLIMB > NORMAL", Path(states));
                Assert.Equal(11f, player.position.y, 1);

                // Forward: off the ledge's front the player falls back to the island, walks on and
                // fast-climbs the low ledge (which runs on to the island's edge, at z 13.5).
                states = Watch(run, "axis KeyboardVerticalMove 1", 2f);
                Assert.Equal("NORMAL > FALL > NORMAL > FASTCLIMB > NORMAL", Path(states));
                Assert.Equal(10.5f, player.position.y, 1);
                run.Type("axis KeyboardVerticalMove 0", "wait 0.3");

                // Space opens the parachute; its shadow lies on the ledge. Along the ledge and off the
                // island's edge the player glides: in 1.5 s a few metres down and on, not the free fall's 11.
                run.Type("tap Space");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.PARACHUTE, State);
                GameObject shadow = player.root.Find("ParachuteShadow").gameObject;
                run.Type("wait 0.1");
                Assert.True(shadow.activeSelf);
                Assert.Equal(10.55f, shadow.transform.position.y, 2);
                run.Type("axis KeyboardVerticalMove 1", "wait 3");
                from = player.position;
                run.Type("wait 1.5");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.PARACHUTE, State);
                Assert.InRange(from.y - player.position.y, 2f, 4f);
                Assert.InRange(player.position.z - from.z, 2f, 4f);
                // The open parachute (SParachuteBehaviour) tilts on from its opening 10 degrees as
                // the glide's speed asks (90 at 7 m/s).
                Assert.InRange(player.GetComponent<SCharacterController>().parachute.transform.localEulerAngles.z, 20f, 45f);

                // Space again closes it: the player falls into the sea and swims.
                states = Watch(run, "tap Space", 2.5f);
                Assert.Equal("PARACHUTE > FALL > SWIM", Path(states));
                Assert.InRange(player.position.y, -1.5f, 0f);

                // Space while swimming boosts: faster than the swim speed for a moment.
                float swim = Singleton.Instance.SwimBoost.SwimSpeed;
                run.Type("tap Space", "wait 0.5");
                Assert.True(Singleton.Instance.CharacterController.MyRigibody.velocity.z > 2f * swim, "velocity " + Singleton.Instance.CharacterController.MyRigibody.velocity + " " + State);

                // Swimming on to the dock, the player climbs its ladder and stands on the dock.
                states = Watch(run, null, 6f, SCharacterBaseState.CHARACTER_STATE.CLIMB_LADDER);
                states.AddRange(Watch(run, "axis KeyboardVerticalMove 0", 2f));
                Assert.Equal("SWIM > CLIMB_LADDER > NORMAL", Path(states));
                Assert.Equal(0.35f, player.position.y, 1);
                Assert.InRange(player.position.z, 27f, 29f);

                // On the dock, off any island, looking for the island underfoot (god mode's island
                // reset does) finds none.
                Singleton.Instance.CharacterManager.LookForCurrentIsland();
                Assert.Null(Singleton.Instance.CharacterManager.CurrentIsland);
                Assert.Empty(Host.Exceptions);
            }
        }

        // Walked off the island's west edge, the player falls into the sea beside its wall and
        // swims there; the swim's wider wall capsule, reaching into the wall, pushes the player off it
        // (not up it, cell by cell, onto the ledge above).
        [Fact]
        public void OffTheIslandsEdgeThePlayerSwimsBesideItsWall()
        {
            using (GameRun run = new GameRun().Type(SaveTests.NEW_GAME).Type("tap Return", "wait 8"))
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                run.Type("axis KeyboardHorizontalMove -1", "wait 4", "axis KeyboardHorizontalMove 0", "wait 9");
                Assert.Contains("EWaterSplash", run.Log);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.SWIM, State);
                Assert.InRange(player.position.y, -1f, 0f);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The feet caught on a cell's corner under the west edge (the ray under them misses, the
        // landing is the vertical speed's), walking on off it is a fall again, into the sea.
        [Fact]
        public void AFallAfterALandingOnACornerIsAFallAgain()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Singleton.Instance.CharacterController.SetPosition(new Vector3(-8f, 10.5f, -5.2f));
                run.Type("wait 1", "axis KeyboardHorizontalMove -1", "wait 2.5", "axis KeyboardHorizontalMove 0", "wait 3");
                Assert.Contains("EWaterSplash", run.Log);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.SWIM, State);
                Assert.Empty(Host.Exceptions);
            }
        }

        // Seated on a swing, E (use) or Q (cancel) lets the player off once the chair is in
        // SwingIdle (its animator's default state), back on foot.
        [Fact]
        public void EOrQLetsThePlayerOffTheSwing()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                TutorialTests.Swing(Singleton.Instance.CharacterController.transform);
                foreach (string key in new[] { "E", "Q" })
                {
                    run.Type("wait 0.5", "press E", "wait 0.3", "release E", "wait 2");
                    Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, State);
                    run.Type("tap " + key, "wait 2");
                    Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, State);
                }
                Assert.Empty(Host.Exceptions);
            }
        }

        // Swimming, the player is shown the way to the nearest ladder: its marker while the
        // ladder is on screen, else (behind the camera) the arrow round the player.
        [Fact]
        public void SwimmingTheNearestLadderIsMarkedOrPointedTo()
        {
            using (GameRun run = EnterGame(new GameRun()))
            {
                GameObject ladder = null;
                Host.Build(() =>
                {
                    ladder = Start.Kit.Go("WaterLadder");
                    ladder.transform.position = new Vector3(0f, 0.35f, 30f);
                    ladder.AddComponent<IOWaterLadder>();
                });
                Transform player = Singleton.Instance.CharacterController.transform;
                CanvasGroup marker = GameObject.Find("LadderMarker").GetComponent<CanvasGroup>();
                CanvasGroup arrow = GameObject.Find("LadderArrow").GetComponent<CanvasGroup>();
                // Dropped into the sea, short of the ladder, the player swims.
                player.position = new Vector3(0f, 1f, 25f);
                run.Type("wait 2");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.SWIM, State);
                Assert.Equal(1f, marker.alpha);
                Assert.Equal(0f, arrow.alpha);
                // Behind the camera: the arrow instead.
                ladder.transform.position = new Vector3(0f, 0.35f, -40f);
                run.Type("wait 1");
                Assert.Equal(0f, marker.alpha);
                Assert.Equal(1f, arrow.alpha);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
