using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WildlifeTests
    {
        // On the first island, after the walk onto the dock (BoatTests.WalkToDock), the player boards
        // the boat with the pad's A; the boat's first sail then takes it east to the landing dock.
        static readonly string[] BOARD = { "pad Controller (Xbox 360 For Windows)", "wait 0.1", "tap Joystick1Button0", "wait 0.2", "tap Joystick1Button0" };

        // The first island holds two mole holes, one ahead of the player and one behind. The
        // mole shows in the first; when the player comes near, it digs to the other hole. With a box
        // on the first hole the mole has nowhere else to go, so it stays and, held, is petted.
        [Fact]
        public void TheMoleDigsAwayFromThePlayerAndIsPettedWhenItCannotFlee()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                SMoleHole[] holes = WildlifeLevel.PlaceMoleHoles(player.position + player.forward * 3f, player.position - player.forward * 4f);
                SMoleHole ahead = holes[0], behind = holes[1];
                run.Type("wait 1");
                WildlifeLevel.MolesSeePlayerArrive();
                run.Type("wait 0.5");
                Assert.True(ahead.MoleIsOut);
                Assert.False(behind.MoleIsOut);

                run.Type("axis KeyboardVerticalMove 1", "wait 0.5", "axis KeyboardVerticalMove 0", "wait 2");
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EMoleDigging");
                Assert.False(ahead.MoleIsOut);
                Assert.True(behind.MoleIsOut);
                Assert.Same(behind, behind.IslandMoleManagerLinked.ActualMoleHole);

                // A box on the hole ahead: the mole behind is now the only one and waits to be petted.
                PullTests.Box(Singleton.Instance.IslandsManager.IslandsCreated.First(), ahead.transform.position, "Box");
                run.Type("axis KeyboardVerticalMove -1", "wait 1.2", "axis KeyboardVerticalMove 0", "wait 1");
                Assert.True(behind.MoleIsOut);
                run.Type("press E", "wait 2", "release E", "wait 0.5");
                Assert.Equal(SMoleHole.MOLE_STATE.PET, behind.mole_state);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.PETANIMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                run.Type("wait 9");
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EShiterLove");
                Assert.Equal(SMoleHole.MOLE_STATE.NORMAL, behind.mole_state);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The mole song (Up, Up, Down, Down) calls the mole from a far hole to the one nearest the
        // player, where it dances; the song keeps it there beside the player after the guitar stops,
        // where without the song it would flee.
        [Fact]
        public void TheMoleSongCallsTheMoleToTheHoleNearestThePlayer()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                inventory.AddObjectToInventory(((ObjectAsset)Kit.GetField(inventory, "guitar_asset")).obj);
                SMoleHole[] holes = WildlifeLevel.PlaceMoleHoles(new Vector3(-2f, 10f, -3f), new Vector3(0f, 10f, 1.5f));
                SMoleHole far = holes[0], near = holes[1];
                run.Type("wait 1");
                WildlifeLevel.MolesSeePlayerArrive();
                run.Type("wait 0.5");
                Assert.True(far.MoleIsOut);

                run.Type("tap Alpha2", "wait 0.5", "press Mouse1", "wait 0.3", "axis KeyboardVerticalMove 1", "wait 2.5",
                    "axis KeyboardVerticalMove -1", "wait 4.7");
                Assert.False(far.MoleIsOut);
                Assert.True(near.MoleIsOut);
                Assert.True(near.GetComponent<Animator>().GetBool("SongPlaying"));
                run.Type("axis KeyboardVerticalMove 0", "release Mouse1", "wait 2");
                Assert.False(near.GetComponent<Animator>().GetBool("SongPlaying"));
                Assert.True(near.MoleIsOut);
                Assert.Same(near, near.IslandMoleManagerLinked.ActualMoleHole);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A box that the staff places on the mole's hole sends the mole digging to a free hole.
        [Fact]
        public void ABoxPlacedOnTheMolesHoleSendsItToAnother()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                inventory.AddObjectToInventory(((ObjectAsset)Kit.GetField(inventory, "stick_object_asset")).obj);
                SMoleHole[] holes = WildlifeLevel.PlaceMoleHoles(new Vector3(-1.5f, 10f, -3f), new Vector3(-1f, 10f, 3f));
                GameObject box = PullTests.Box(Singleton.Instance.IslandsManager.IslandsCreated.First(), new Vector3(0f, 10f, 2f), "Box");
                run.Type("wait 1");
                WildlifeLevel.MolesSeePlayerArrive();
                run.Type("wait 0.5", "press Mouse1", "wait 0.5");
                Assert.True(holes[0].MoleIsOut);
                PullTests.AimAt(run, box.transform.position + Vector3.up * 0.5f);
                run.Type("release Mouse1", "wait 1", "press Mouse1", "wait 0.5");
                PullTests.AimAt(run, holes[0].transform.position);
                run.Type("release Mouse1", "wait 2");
                Assert.True(holes[0].IsBlockedByBox);
                Assert.False(holes[0].MoleIsOut);
                Assert.True(holes[1].MoleIsOut);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A fish event by a dock on the sea. The player walks down the dock into its trigger:
        // the fish rises with a splash and looks at the player; once up, near the player, it can be
        // touched, and it dives with a splash and is gone, the player free again after the touch.
        [Fact]
        public void AFishRisesByTheDockIsTouchedAndDives()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                WildlifeLevel.PlaceGround(new Vector3(-2f, -2f, 14f), new Vector3(2f, 0.35f, 20f));
                Singleton.Instance.CharacterController.SetPosition(new Vector3(0f, 0.4f, 16f));
                SFishEvent fish = WildlifeLevel.PlaceFishEvent(new Vector3(0f, 0.35f, 20.5f), new Vector3(0f, -0.5f, 22f));
                run.Type("wait 0.5", "axis KeyboardVerticalMove 1", "wait 1", "axis KeyboardVerticalMove 0", "wait 0.2");
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EFishOut");
                Assert.True(fish.GetComponentInChildren<SkinnedMeshRenderer>().enabled);
                Assert.DoesNotContain(AkSoundEngine.PostedEvents, e => e.EventName == "EFishIn");

                run.Type("wait 1.5");
                Assert.Equal(0.8f, GameObject.Find("PromptPET").GetComponent<CanvasGroup>().alpha);
                run.Type("tap E", "wait 1");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EFishIn");
                run.Type("wait 3.6");
                Assert.True(fish == null);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A dolphin escort on the boat's first sail. The boat crosses the event's trigger on its
        // way; the dolphin waits by the landing dock, and once the boat stays within 30 of it for
        // 10 s, three more dolphins join and they swim off; 10 s later the event is over and gone.
        [Fact]
        public void DolphinsEscortTheBoatThatStaysNearThem()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                SSpecialEventDolphin escort = WildlifeLevel.PlaceDolphinEvent(new Vector3(60f, 0f, 0f), new Vector3(140f, 0f, 4f));
                SDolphinBehaviour dolphin = GameObject.Find("Dolphin").GetComponent<SDolphinBehaviour>();
                run.Type(BoatTests.WalkToDock);
                run.Type(BOARD).Type("wait 1.5");
                Assert.Equal(SPlayerStateMachine.PLAYERSTATE.ONBOAT, Singleton.Instance.PlayerStateMachine.PlayerState);
                run.Type("wait 5");
                Assert.Equal(SDolphinBehaviour.STATE.IDLE, dolphin.current_state);
                run.Type("wait 16");
                Assert.Equal(SDolphinBehaviour.STATE.FINISH, dolphin.current_state);
                Assert.Equal(4, Object.FindObjectsOfType<SDolphinBehaviour>().Length);
                run.Type("wait 11");
                Assert.True(escort == null && dolphin == null);
                Assert.Empty(Object.FindObjectsOfType<SDolphinBehaviour>());
                Assert.Empty(Host.Exceptions);
            }
        }

        // A boat that leaves the dolphin more than 150 behind fails the escort: it ends at once,
        // with no dolphins joining, and the event and its dolphin are gone.
        [Fact]
        public void ADolphinLeftFarBehindFailsTheEscort()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                SSpecialEventDolphin escort = WildlifeLevel.PlaceDolphinEvent(new Vector3(60f, 0f, 0f), new Vector3(-45f, 0f, -6f));
                SDolphinBehaviour dolphin = GameObject.Find("Dolphin").GetComponent<SDolphinBehaviour>();
                run.Type(BoatTests.WalkToDock);
                run.Type(BOARD).Type("wait 5.5");
                Assert.Equal(SDolphinBehaviour.STATE.IDLE, dolphin.current_state);
                run.Type("wait 5");
                Assert.True(escort == null && dolphin == null);
                Assert.Empty(Object.FindObjectsOfType<SDolphinBehaviour>());
                Assert.Empty(Host.Exceptions);
            }
        }

        // Butterflies by the path (SButterflyBehaviour): while the player stands in their
        // trigger their swarm grows, and once the player leaves it shrinks back.
        [Fact]
        public void ButterfliesSwarmWiderWhileThePlayerIsAmongThem()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform swarm = null;
                Host.Build(() =>
                {
                    GameObject go = Kit.Go("butterflies");
                    go.transform.position = Singleton.Instance.CharacterController.transform.position + Vector3.left * 2f;
                    go.AddComponent<BoxCollider>().isTrigger = true;
                    swarm = Kit.Go("butterfly_particles", go.transform).transform;
                    go.AddComponent<SButterflyBehaviour>();
                });
                run.Type("axis KeyboardHorizontalMove -1", "wait 0.5", "axis KeyboardHorizontalMove 0", "wait 2");
                Assert.InRange(swarm.localScale.x, 3f, 10f);
                float widest = swarm.localScale.x;
                run.Type("axis KeyboardHorizontalMove 1", "wait 1", "axis KeyboardHorizontalMove 0", "wait 2");
                Assert.InRange(swarm.localScale.x, 1f, widest - 2f);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A flock of seagulls over the first island: the leader wanders off, the others keep
        // close behind it, and none flies over the flock's ceiling; near the player they squawk
        // (SSeagullBeakSound, on their flight clip's event).
        [Fact]
        public void SeagullsFlyInAFlockAfterTheirLeader()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                SSeagullSteer[] gulls = WildlifeLevel.PlaceSeagulls(new Vector3(0f, 28f, 0f), 3);
                Vector3 start = gulls[0].Position;
                run.Type("wait 8");
                Assert.True(Vector3.Distance(start, gulls[0].Position) > 3f);
                Assert.All(gulls.Skip(1), g => Assert.InRange(Vector3.Distance(g.Position, gulls[0].Position), 0f, 6f));
                Assert.All(gulls.Skip(1), g => Assert.True(Vector3.Dot(g.Position - gulls[0].Position, gulls[0].ActualVelocity) < 0f));
                Assert.All(gulls, g => Assert.True(g.Position.y <= 30f));
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "ESeagullTalk" && e.GameObject.transform.parent == gulls[0].transform);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
