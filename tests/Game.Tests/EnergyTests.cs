using System.Collections.Generic;
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class EnergyTests
    {
        // A laser emitter fires at a 45-degree mirror; the reflected beam reaches a receiver, whose
        // energy reaches its launcher, and the launcher's activator switches a lamp on. A block put in
        // the first beam cuts it: the mirror's beam stops, the receiver loses its energy, the lamp goes off.
        [Fact]
        public void ALaserReflectedIntoAReceiverSwitchesALampOnAndCuttingTheBeamSwitchesItOff()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 7");
                GameObject lamp = null;
                SRay emitted = null;
                SRay reflected = null;
                SEnergyReceiverComponent energy = null;
                // The puzzle hangs at y 60, high over the island, so nothing else crosses the beams.
                Host.Build(() =>
                {
                    GameObject emitter = Kit.Go("laser_emitter");
                    emitter.transform.position = new Vector3(0f, 60f, 0f);
                    emitter.transform.rotation = Quaternion.Euler(0f, 90f, 0f);   // fires along +x
                    emitter.AddComponent<LineRenderer>();
                    emitted = Kit.Add<SRay>(emitter, "active", true, "layer_to_hit", (LayerMask)(-1));
                    Kit.Add<SPuzzleLaserEmitter>(emitter, "ray_emitted", emitted, "ray_transform", emitter.transform);

                    // The mirror: a quad turned 45 degrees (the plane z = x - 5), facing the emitter.
                    GameObject mirror = Kit.Go("laser_mirror");
                    mirror.transform.position = new Vector3(5f, 60f, 0f);
                    Mesh quad = new Mesh();
                    quad.vertices = new[] { new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, -0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f), new Vector3(-0.5f, 0.5f, -0.5f) };
                    quad.triangles = new[] { 0, 1, 2, 0, 2, 3 };
                    mirror.AddComponent<MeshCollider>().sharedMesh = quad;
                    mirror.AddComponent<LineRenderer>();
                    reflected = Kit.Add<SRay>(mirror, "layer_to_hit", (LayerMask)(-1));
                    Kit.Add<SPuzzleLaserReflector>(mirror, "ray_emitted", reflected);

                    lamp = Kit.Go("lamp");
                    GameObject receiver = Kit.Go("laser_receiver");
                    receiver.transform.position = new Vector3(5f, 60f, 5f);
                    receiver.AddComponent<BoxCollider>();
                    energy = Kit.Add<SEnergyReceiverComponent>(receiver, "type_energy_affected", TYPE_ENERGY.RAY,
                        "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                    Kit.Add<IOBasicMechanicLauncher>(receiver);
                    Kit.Add<SPuzzleActivator>(receiver, "list_go_to_active", new List<GameObject> { lamp });
                });
                run.Type("wait 0.1");
                Assert.False(lamp.activeSelf);   // the launcher starts without energy: the lamp is off

                run.Type("wait 1");
                Assert.Equal(5f, emitted.ray_current_length, 3);
                Assert.Equal(4.5f, reflected.ray_current_length, 3);
                Assert.True(energy.HasEnergy);
                Assert.True(lamp.activeSelf);

                Host.Build(() =>
                {
                    GameObject block = Kit.Go("block");
                    block.transform.position = new Vector3(2.5f, 60f, 0f);
                    block.AddComponent<BoxCollider>();
                });
                run.Type("wait 0.2");
                Assert.Equal(2f, emitted.ray_current_length, 3);
                Assert.False((bool)Kit.GetField(reflected, "active"));
                Assert.False(energy.HasEnergy);
                Assert.False(lamp.activeSelf);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A pressure button launches its mechanism when a falling box enters it: its round-trip
        // path takes a platform to the path's next point. A timed button does the same, then after its
        // cooldown (5 seconds) launches again, and the platform comes back.
        [Fact]
        public void AButtonSendsAPlatformAlongItsPathAndATimedButtonBringsItBackAfterItsCooldown()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 7");
                GameObject platform = null;
                GameObject timed_platform = null;
                // Two buttons hang at y 60 over the sea, each under a box that falls through it.
                Host.Build(() =>
                {
                    platform = Button<IOButtonMechanicLauncher>(new Vector3(30f, 60f, 0f));
                    timed_platform = Button<IOTimedButtonMechanicLauncher>(new Vector3(40f, 60f, 0f));
                });
                run.Type("wait 0.2");
                Assert.Equal(new Vector3(30f, 55f, 0f), platform.transform.position);

                run.Type("wait 3");
                Assert.Equal(34f, platform.transform.position.x, 2);
                Assert.Equal(44f, timed_platform.transform.position.x, 2);

                run.Type("wait 5");
                Assert.Equal(34f, platform.transform.position.x, 2);
                Assert.Equal(40f, timed_platform.transform.position.x, 2);
                Assert.Empty(Host.Exceptions);
            }
        }

        // On the island the player lands on, a water source pours into a water box whose receiver
        // turns the water 90 degrees into a final receiver, which gets the energy: its mechanisms turn a
        // gate and raise an islet. A block put in the water before the box cuts it, and the box and the
        // receiver lose the energy.
        [Fact]
        public void WaterTurnedByABoxPowersAReceiverWhoseMechanismsActAndCuttingTheWaterTakesTheEnergy()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3");
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                Transform parent = island.parent_custom_objects.transform;
                SEnergyReceiverComponent energy = null;
                GameObject gate = null;
                GameObject islet = null;
                GameObject box = null;
                SRayEmitterObject pour = null;
                SRayEmitterObject turned = null;
                Host.Build(() =>
                {
                    GameObject source = Kit.Go("water_source", parent);
                    source.transform.position = new Vector3(0f, 10.5f, -2f);
                    Kit.Add<SBoxRayEmitter>(source);
                    pour = WaterRay(source.transform, Quaternion.identity);   // pours along +z
                });
                // It flows once the player lands on its island; the box and the receiver are set on the
                // ground then.
                run.Type("tap Return", "wait 7");
                Host.Build(() =>
                {
                    box = Kit.Go("water_box_90", parent);
                    box.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
                    box.transform.position = new Vector3(0f, 10f, 2f);
                    box.AddComponent<MeshFilter>();
                    box.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                    box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                    box.AddComponent<Rigidbody>();
                    Kit.Add<SBoxRayReceiver>(box, "root_transform", box.transform);
                    GameObject inlet = Kit.Go("receiver", box.transform);
                    inlet.transform.localPosition = new Vector3(0f, 0.5f, 0f);
                    inlet.AddComponent<BoxCollider>();
                    Kit.Add<SRayReceiverObject>(inlet);
                    turned = WaterRay(inlet.transform, Quaternion.Euler(0f, -90f, 0f));   // turns the water to -x

                    GameObject end = Kit.Go("final_receiver", parent);
                    end.transform.position = new Vector3(-3f, 10.5f, 2f);
                    end.AddComponent<BoxCollider>();
                    SFinalReceiver final = Kit.Add<SFinalReceiver>(end);
                    // Its events feed the mechanism launcher's energy, which launches at once: a gate
                    // turns 45 degrees (speed 10: the turn takes about a second) and an islet rises 5.
                    energy = Kit.Add<SEnergyReceiverComponent>(end, "type_energy_affected", TYPE_ENERGY.RAY,
                        "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                    final.OnReceivedLaserEvent.AddListener(energy.ForceEnergyReceived);
                    final.OnLostLaserEvent.AddListener(energy.ForceEnergyLost);
                    Kit.Add<IOBasicMechanicLauncher>(end, "launch_automatic", true);
                    gate = Kit.Go("gate");
                    gate.transform.position = new Vector3(-3f, 30f, 10f);
                    Kit.Add<SPuzzleRotate>(end, "object_affected", gate, "speed", 10f);
                    islet = Kit.Go("islet");
                    islet.transform.position = new Vector3(10f, -5f, 10f);
                    Kit.Add<SPuzzleEmergeNew>(end, "object_affected", islet, "pos_to_move", Vector3.zero);
                });
                run.Type("wait 1");
                Assert.Equal(3.5f, pour.RayLength, 3);     // to the box's face
                Assert.Equal(2.5f, turned.RayLength, 3);   // from the box's middle to the receiver's face
                Assert.True(energy.HasEnergy);
                run.Type("wait 2");
                Assert.Equal(45f, Quaternion.Angle(Quaternion.identity, gate.transform.rotation), 1);
                Assert.Equal(new Vector3(10f, 0f, 10f), islet.transform.position);
                Assert.True(box.GetComponentInChildren<SRayReceiverObject>().HasEnergy);

                Host.Build(() =>
                {
                    GameObject block = Kit.Go("block", parent);
                    block.transform.position = new Vector3(0f, 10.5f, 1f);
                    block.AddComponent<BoxCollider>();
                });
                run.Type("wait 0.5");
                Assert.Equal(2.5f, pour.RayLength, 3);
                Assert.False(turned.IsActive);
                Assert.False(box.GetComponentInChildren<SRayReceiverObject>().HasEnergy);
                Assert.False(energy.HasEnergy);
                Assert.Empty(Host.Exceptions);
            }
        }

        // On the island the player lands on, a water source pours into a dividing box, which
        // splits the water 45 degrees to each side: one half reaches a receiver whose mechanism raises
        // an islet (SPuzzleEmerge, 2 s); the other reaches a 45-degree box turned along it, which
        // sends the water on climbing at 45 degrees to a receiver above, whose mechanism turns a gate
        // 45 degrees (SPuzzleRotatev2, speed 100: 1 s).
        [Fact]
        public void ADividingBoxSplitsTheWaterAndA45DegreeBoxLiftsItToItsReceivers()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3");
                Transform parent = Singleton.Instance.IslandsManager.IslandsCreated.Single().parent_custom_objects.transform;
                SRayEmitterObject[] split = null;
                SRayEmitterObject lifted = null;
                SEnergyReceiverComponent islet_energy = null, gate_energy = null;
                GameObject islet = null, gate = null;
                Host.Build(() =>
                {
                    GameObject source = Kit.Go("water_source", parent);
                    source.transform.position = new Vector3(-5f, 10.5f, 2.5f);
                    Kit.Add<SBoxRayEmitter>(source);
                    WaterRay(source.transform, Quaternion.Euler(0f, 90f, 0f));   // pours along +x
                });
                run.Type("tap Return", "wait 7");
                Host.Build(() =>
                {
                    GameObject divide = WaterBox<SBoxRayReceiverDivide>("water_box_divide", parent, new Vector3(-3f, 10f, 2.5f), 90f, false, 2);
                    split = divide.GetComponentsInChildren<SRayEmitterObject>();
                    GameObject box45 = WaterBox<SBoxRayReceiver45>("water_box_45", parent, new Vector3(-1.5f, 10f, 4f), 45f, true, 1);
                    lifted = box45.GetComponentInChildren<SRayEmitterObject>();
                    islet = Kit.Go("islet");
                    islet.transform.position = new Vector3(-10f, -5f, 10f);
                    islet_energy = Receiver(parent, new Vector3(-1.5f, 10.5f, 1f));
                    Kit.Add<SPuzzleEmerge>(islet_energy.gameObject, "object_affected", islet, "pos_to_move", Vector3.zero);
                    gate = Kit.Go("gate");
                    gate.transform.position = new Vector3(5f, 30f, 10f);
                    gate_energy = Receiver(parent, new Vector3(0.5f, 13.828f, 6f));
                    Kit.Add<SPuzzleRotatev2>(gate_energy.gameObject, "object_affected", gate, "speed", 100f);
                });
                run.Type("wait 1");
                Assert.Equal(Mathf.Sqrt(2f), split[1].RayLength, 3);            // to the islet's receiver
                Assert.Equal(4f, lifted.RayLength, 2);                                    // up to the gate's receiver
                Assert.True(islet_energy.HasEnergy);
                Assert.True(gate_energy.HasEnergy);
                run.Type("wait 2");
                Assert.Equal(new Vector3(-10f, 0f, 10f), islet.transform.position);
                Assert.Equal(45f, Quaternion.Angle(Quaternion.identity, gate.transform.rotation), 1);
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EIslandEmerge");
                Assert.Empty(Host.Exceptions);
            }
        }

        // A mirror box (SBoxRReceiver90) turned 135 degrees mirrors the water poured along +x about
        // its facing, sending it on along +z to a receiver, which gets the energy.
        [Fact]
        public void AMirrorBoxTurnsTheWaterAboutItsFacingToItsReceiver()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3");
                Transform parent = Singleton.Instance.IslandsManager.IslandsCreated.Single().parent_custom_objects.transform;
                SRayEmitterObject mirrored = null;
                SEnergyReceiverComponent energy = null;
                Host.Build(() =>
                {
                    GameObject source = Kit.Go("water_source", parent);
                    source.transform.position = new Vector3(-5f, 10.5f, 2.5f);
                    Kit.Add<SBoxRayEmitter>(source);
                    WaterRay(source.transform, Quaternion.Euler(0f, 90f, 0f));   // pours along +x
                });
                run.Type("tap Return", "wait 7");
                Host.Build(() =>
                {
                    mirrored = WaterBox<SBoxRReceiver90>("water_box_mirror", parent, new Vector3(-3f, 10f, 2.5f), 135f, false, 1)
                        .GetComponentInChildren<SRayEmitterObject>();
                    energy = Receiver(parent, new Vector3(-3f, 10.5f, 5.5f));
                });
                run.Type("wait 1");
                Assert.Equal(1f, mirrored.Direction.z, 3);      // along +z
                Assert.Equal(2.5f, mirrored.RayLength, 3);   // from the box's middle to the receiver's face
                Assert.True(energy.HasEnergy);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The emerge statue by a powered totem: once the totem's question is answered, its
        // after-talk walks the player to the statue's rudder, where player and lover's ghost turn it;
        // the statue's camera sequence (SCameraTemplePuzzleBehaviour) then launches its mechanism, and
        // an islet rises from the sea; at the sequence's end the player is free again.
        [Fact]
        public void TheEmergeStatueRaisesItsIsletOnceTheTotemIsAnswered()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                GameObject islet = null;
                TotemTests.PlaceTotem(1, launcher =>
                {
                    // The island's energy network powers the statue as it powers the totem.
                    Kit.Add<SEnergyReceiverComponent>(launcher, "has_energy", true,
                        "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                    islet = Kit.Go("islet");
                    islet.transform.position = new Vector3(10f, -5f, 10f);
                    Kit.Add<SPuzzleEmerge>(launcher, "object_affected", islet, "pos_to_move", Vector3.zero);
                    launcher.AddComponent<SCameraTemplePuzzleBehaviour>();
                });
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 3.5", "press Alpha2", "wait 1.2", "release Alpha2", "wait 5");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.EMERGE, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Equal(-5f, islet.transform.position.y);
                run.Type("wait 7");
                Assert.Equal(new Vector3(10f, 0f, 10f), islet.transform.position);
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EIslandEmerge");
                run.Type("wait 11");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A push block: the player interacts with its launcher, walks to the nearer handle (each
        // faces round the block, 1 from its middle) and pushes; the stick held across the block turns
        // it (SpuzzleRotateAdvanced, speed 30: full input 10 degrees a second) and carries the player
        // round with it, playing the push. Cancel (Q) leaves the push: the player is free again and the
        // block stops.
        [Fact]
        public void APushBlockTurnsWhileThePlayerPushesItAndCancelLetsGo()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                Vector3 forward = player.forward;
                Vector3 right = player.right;
                GameObject block = null;
                Host.Build(() =>
                {
                    block = Kit.Go("push_block");
                    block.transform.position = player.position + forward * 1.5f;
                    GameObject left = Kit.Go("CharLeft", block.transform);
                    left.transform.position = player.position + forward * 0.5f;
                    left.transform.rotation = Quaternion.LookRotation(right);
                    GameObject other = Kit.Go("CharRight", block.transform);
                    other.transform.position = player.position + forward * 2.5f;
                    other.transform.rotation = Quaternion.LookRotation(-right);
                    GameObject launcher = Kit.Go("launcher", block.transform);
                    launcher.transform.position = player.position + forward * 0.6f;
                    launcher.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    Kit.Add<SEnergyReceiverComponent>(launcher, "has_energy", true,
                        "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                    Kit.Add<SpuzzleRotateAdvanced>(launcher, "object_affected", block, "speed", 30f);
                    Kit.Add<IOBlockerMechanicLauncher>(launcher,
                        "character_transform_left", left.transform, "character_transform_right", other.transform);
                });
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 1");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.PUSH, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Equal("CharLeft", player.parent.name);

                Vector3 start = player.position;
                run.Type("axis KeyboardHorizontalMove 1", "wait 3");
                float turned = Quaternion.Angle(Quaternion.identity, block.transform.rotation);
                Assert.InRange(turned, 25f, 31f);
                Assert.True(player.GetComponent<Animator>().GetBool("Push"));
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "ETotemLook");
                Assert.Equal(2f * Mathf.Sin(turned / 2f * Mathf.Deg2Rad), Vector3.Dot(player.position - start, right), 1);

                run.Type("axis KeyboardHorizontalMove 0", "tap Q", "wait 0.5");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Equal("Player", player.parent.name);
                Assert.False(player.GetComponent<Animator>().GetBool("Push"));
                Vector3 released = player.position;
                run.Type("axis KeyboardHorizontalMove -1", "wait 0.5", "axis KeyboardHorizontalMove 0");
                Assert.True(Vector3.Dot(player.position - released, right) < -0.5f);   // walks off freely
                Assert.Equal(turned, Quaternion.Angle(Quaternion.identity, block.transform.rotation), 0);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A checkpoint and its lift as a level holds them: the checkpoint on the island's top (its
        // trigger and the animator of its jump clip, 1 s, whose end calls LogicAfterAnimPlatform) and by
        // the island's side the elevator: its platform (with its collider), its base on a terrace 5 below,
        // its column and its mole hole. Walking in unlocks the checkpoint: the mole comes out, the game
        // autosaves, and after the jump the platform goes down to its base. From the terrace the player
        // steps into the column and the platform lifts them to the top (1 under the island's ground).
        [Fact]
        public void ACheckpointUnlocksItsLiftWhichCarriesThePlayerUp()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                WildlifeLevel.PlaceGround(new Vector3(-9f, 4f, -36f), new Vector3(9f, 5f, -16.8f));
                SMoleHole hole = WildlifeLevel.PlaceMoleHoles(new Vector3(1f, 10f, -24f))[0];
                SCheckpoint checkpoint = null;
                GameObject platform = null;
                Host.Build(() =>
                {
                    GameObject root = Kit.Go("Checkpoint", hole.transform.parent);
                    root.transform.position = new Vector3(0f, 10f, -3f);
                    GameObject jump = Kit.Go("checkpoint", root.transform);
                    jump.AddComponent<BoxCollider>().isTrigger = true;
                    jump.AddComponent<SBasicTrigger>();
                    jump.AddComponent<Animator>();
                    Kit.Add<AnimationClipEvent>(jump, "function_name", "LogicAfterAnimPlatform", "state", "PlatformJump");
                    GameObject lift = Kit.Go("elevator", root.transform);
                    lift.transform.position = new Vector3(0f, 10f, -24f);
                    platform = Kit.Go("platform", lift.transform);
                    Kit.Go("checkpoint_platform_collider", platform.transform).AddComponent<BoxCollider>();
                    GameObject down = Kit.Go("base", lift.transform);
                    down.transform.position = new Vector3(0f, 4.48f, -24f);   // the platform's top at the terrace's
                    BoxCollider column = Kit.Go("column", lift.transform).AddComponent<BoxCollider>();
                    column.isTrigger = true;
                    column.size = new Vector3(1f, 30f, 1f);
                    hole.transform.SetParent(lift.transform);
                    Kit.Set(hole, "is_mole_in_chekpoint", true);
                    SCheckpointElevator elevator = Kit.Add<SCheckpointElevator>(lift, "platform", platform,
                        "trigger_inside_platform_island", column, "base_platform", down,
                        "go_platform_only", Kit.Go("platform_only", platform.transform),
                        "go_platform_with_ladder", Kit.Go("platform_ladder", platform.transform),
                        "particles_blocked", lift.AddComponent<ParticleSystem>(),
                        "particles_unblocked", Kit.Go("unblocked", lift.transform).AddComponent<ParticleSystem>(),
                        "particles_smoke", Kit.Go("smoke", lift.transform).AddComponent<ParticleSystem>());
                    checkpoint = Kit.Add<SCheckpoint>(jump, "elevator_linked", elevator);
                });
                run.Type("wait 0.5");
                Assert.False(checkpoint.IsUnblocked);
                Assert.Equal(10.114f, platform.transform.position.y, 2);

                run.Type("axis KeyboardVerticalMove -1", "wait 1", "axis KeyboardVerticalMove 0", "wait 0.2");
                Assert.True(checkpoint.IsUnblocked);
                Assert.True(hole.MoleIsOut);
                Assert.Contains("[AutosaveCanvas]", run.Screen());
                run.Type("wait 5");
                Assert.Equal(4.48f, platform.transform.position.y, 1);

                run.Type("axis KeyboardVerticalMove -1", "wait 5.5", "axis KeyboardVerticalMove 0", "wait 1.5");
                Assert.Equal(5f, player.position.y, 1);
                run.Type("axis KeyboardVerticalMove -1", "wait 0.65", "axis KeyboardVerticalMove 0", "wait 4");
                Assert.Equal(9f, platform.transform.position.y, 1);
                Assert.Equal(9.5f, player.position.y, 1);
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EPlatformUp");
                Assert.Empty(Host.Exceptions);
            }
        }

        // A gate turned by a list of angles (SPuzzleRotatev2: 90 then 90, speed 100, a quarter
        // second each): each use of its lever turns the next angle; past the list's end the gate turns
        // all the way back to its first pose, and the next use starts the list again.
        [Fact]
        public void AGateTurnedByAListOfAnglesTurnsBackToItsFirstPoseAtTheListsEnd()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                GameObject gate = null;
                SEnergyReceiverComponent energy = null;
                Host.Build(() =>
                {
                    GameObject lever = Kit.Go("lever");
                    lever.transform.position = player.position + player.right * 0.5f;
                    lever.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    energy = Kit.Add<SEnergyReceiverComponent>(lever, "has_energy", true,
                        "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                    Kit.Add<IOBasicMechanicLauncher>(lever);
                    gate = Kit.Go("gate");
                    gate.transform.position = new Vector3(5f, 30f, 10f);
                    Kit.Add<SPuzzleRotatev2>(lever, "object_affected", gate, "speed", 100f, "degrees_list", new List<float> { 90f, 90f });
                });
                foreach (float angle in new[] { 90f, 180f, 0f, 90f })
                {
                    run.Type("wait 0.5", "press E", "wait 0.3", "release E", "wait 1");
                    Assert.Equal(angle, Quaternion.Angle(Quaternion.identity, gate.transform.rotation), 1);
                }
                // Its energy lost and back while the player is away, the lever turns the gate again.
                run.Type("axis KeyboardHorizontalMove -1", "wait 1", "axis KeyboardHorizontalMove 0", "wait 0.5");
                energy.ForceEnergyLost();
                energy.ForceEnergyReceived();
                run.Type("axis KeyboardHorizontalMove 1", "wait 1", "axis KeyboardHorizontalMove 0", "wait 0.5");
                run.Type("press E", "wait 0.3", "release E", "wait 1");
                Assert.Equal(180f, Quaternion.Angle(Quaternion.identity, gate.transform.rotation), 1);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A moving platform (SPuzzlePlatform) carries the player: standing on it as its path moves
        // it 1.5 along, the player rides with it, held up without gravity; walking off, they are free.
        [Fact]
        public void AMovingPlatformCarriesThePlayerUntilTheyStepOff()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                Transform root = player.parent;
                GameObject platform = null;
                Vector3 start = player.position;
                Host.Build(() =>
                {
                    platform = Kit.Go("platform");
                    platform.transform.position = start;
                    BoxCollider deck = platform.AddComponent<BoxCollider>();
                    deck.isTrigger = true;
                    deck.center = new Vector3(0f, 0.5f, 0f);
                    platform.AddComponent<SPuzzlePlatform>();
                    GameObject mechanism = Kit.Go("mechanism");
                    Kit.Add<SEnergyReceiverComponent>(mechanism, "has_energy", true,
                        "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                    Kit.Add<IOBasicMechanicLauncher>(mechanism, "launch_automatic", true);
                    Kit.Add<SPuzzleRoundTripMovePath>(mechanism, "object_affected", platform,
                        "list_of_positions", new List<Vector3> { start, start + Vector3.right * 1.5f });
                });
                run.Type("wait 4");
                Assert.Same(platform.transform, root.parent);
                Assert.False(player.GetComponent<Rigidbody>().useGravity);
                Assert.Equal(start.x + 1.5f, player.position.x, 1);

                run.Type("axis KeyboardHorizontalMove -1", "wait 1", "axis KeyboardHorizontalMove 0");
                Assert.Null(root.parent);
                Assert.True(player.GetComponent<Rigidbody>().useGravity);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A receiver's feedback as a pillar holds it: a laser powers it; its glow child
        // (SEnergyFeedbackActivator under SEnergyFeedback) shows, its particles (SEnergyParticles) play, its
        // material turns the "on" colour (SEnergyParticleColorFeedback), and its SEnergyTransmitter passes
        // the energy on to a door's receiver, whose launcher lights a lamp. A block cuts the beam: all undone.
        [Fact]
        public void AReceiversFeedbackShowsItsEnergyAndItsTransmitterPassesItOn()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                GameObject lamp = null, glow = null, place = null;
                Material glass = null;
                Host.Build(() =>
                {
                    GameObject emitter = Kit.Go("laser_emitter");
                    emitter.transform.position = new Vector3(0f, 60f, 0f);
                    emitter.transform.rotation = Quaternion.Euler(0f, 90f, 0f);   // fires along +x
                    emitter.AddComponent<LineRenderer>();
                    SRay emitted = Kit.Add<SRay>(emitter, "active", true, "layer_to_hit", (LayerMask)(-1));
                    Kit.Add<SPuzzleLaserEmitter>(emitter, "ray_emitted", emitted, "ray_transform", emitter.transform);

                    GameObject pillar = Kit.Go("pillar");
                    pillar.transform.position = new Vector3(5f, 60f, 0f);
                    pillar.AddComponent<BoxCollider>();
                    glass = new Material((Shader)null);
                    glass.SetColor("_EmissionColor", Color.black);   // the shader's colour property
                    pillar.AddComponent<MeshFilter>();
                    pillar.AddComponent<MeshRenderer>().sharedMaterial = glass;
                    SEnergyReceiverComponent energy = Kit.Add<SEnergyReceiverComponent>(pillar, "type_energy_affected", TYPE_ENERGY.RAY,
                        "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                    glow = Kit.Go("glow", pillar.transform);
                    glow.AddComponent<SEnergyFeedbackActivator>();
                    Kit.Add<SEnergyFeedback>(pillar, "energy_component", energy);
                    Kit.Add<SEnergyParticleColorFeedback>(pillar, "energy_component", energy,
                        "variable_in_shader", "_EmissionColor", "color_on", Color.cyan, "color_off", Color.black);
                    place = Kit.Go("particles_place", pillar.transform);
                    Kit.Add<SEnergyParticles>(pillar, "particles", Host.Asset(() => new GameObject("energy_particles")), "place_particles", place.transform);

                    GameObject door = Kit.Go("door");
                    SEnergyReceiverComponent door_energy = Kit.Add<SEnergyReceiverComponent>(door, "type_energy_affected", TYPE_ENERGY.RAY,
                        "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                    Kit.Add<IOBasicMechanicLauncher>(door);
                    lamp = Kit.Go("lamp");
                    Kit.Add<SPuzzleActivator>(door, "list_go_to_active", new List<GameObject> { lamp });
                    Kit.Add<SEnergyTransmitter>(pillar, "other_launcher_energy", door_energy);
                });
                Renderer pillar_renderer = place.transform.parent.GetComponent<Renderer>();
                run.Type("wait 1");
                Assert.True(glow.activeSelf);
                Assert.True(place.transform.GetChild(0).gameObject.activeSelf);
                Assert.Equal(Color.cyan, pillar_renderer.material.GetColor("_EmissionColor"));
                Assert.True(lamp.activeSelf);

                Host.Build(() => Kit.Go("block").AddComponent<BoxCollider>().transform.position = new Vector3(2.5f, 60f, 0f));
                run.Type("wait 0.5");
                Assert.False(glow.activeSelf);
                Assert.False(place.transform.GetChild(0).gameObject.activeSelf);
                Assert.Equal(Color.black, pillar_renderer.material.GetColor("_EmissionColor"));
                Assert.False(lamp.activeSelf);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The energy stick's cinematic as an island holds it (the island's starfall, a beam with
        // its trigger, the manager with its particles, its ambient and the stick's prefab, whose reward
        // clip is 2 s): the player walks into the beam and stops at it; the cinematic blocks them, shakes
        // the camera (its clip read from the camera shake's animator), and after the beam's burst (8 s)
        // and the stick's clip the flash gives the stick; 2 s after the flash the player is free.
        [Fact]
        public void StoppingAtTheBeamPlaysTheStickCinematicWhichGivesTheEnergyStick()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                Host.Build(() =>
                {
                    Kit.Add<SStarfallIslandBehaviour>(island.gameObject, "boxes_on_island", new SBaseBox[0]);
                    GameObject stick = Host.Asset(() => new GameObject("energy_stick_reward"));
                    Kit.Go("stick_model", stick.transform).AddComponent<Animator>().runtimeAnimatorController = RuntimeAnimatorController.Create(
                        "energy_stick", null, null, new[] { new KeyValuePair<string, float>("energystick_reward_02", 2f) });
                    GameObject beam = Kit.Go("Beam", island.parent_custom_objects.transform);
                    beam.transform.position = player.position + player.forward * 1.5f;
                    GameObject trigger = Kit.Go("trigger", beam.transform);
                    trigger.AddComponent<BoxCollider>().isTrigger = true;
                    trigger.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
                    trigger.AddComponent<SBasicTrigger>();
                    SCinematicBeam cinematic_beam = Kit.Add<SCinematicBeam>(beam,
                        "beam", Kit.Go("beam", beam.transform).AddComponent<ParticleSystem>(),
                        "burst_beam", Kit.Go("burst", beam.transform).AddComponent<ParticleSystem>(),
                        "burst_end", Kit.Go("end", beam.transform).AddComponent<ParticleSystem>());
                    GameObject go = Kit.Go("EnergyStickCinematic", island.parent_custom_objects.transform);
                    Kit.Add<SLateStartAmbient>(go, "event_name", "EAmbientStick");
                    Kit.Add<SEnergyStickCinematicManager>(go, "energy_stick_prefab", stick, "cinematic_beam", cinematic_beam,
                        "star_particles", Kit.Go("stars", go.transform).AddComponent<ParticleSystem>(),
                        "ring_particles", Kit.Go("ring", go.transform).AddComponent<ParticleSystem>(),
                        "after_burst_particles", Kit.Go("after", go.transform).AddComponent<ParticleSystem>(),
                        "reward_asset", Resources.Load<ObjectAsset>("ObjectAssets/EnergyStick"));
                });
                run.Type("wait 0.5", "axis KeyboardVerticalMove 1", "wait 2", "axis KeyboardVerticalMove 0");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EReceiveStickCinematicStart");
                Assert.Empty(Singleton.Instance.InventoryManager.ListAllObjects);

                run.Type("wait 10");
                Assert.Equal("energy_stick", Singleton.Instance.InventoryManager.ListAllObjects.Single().name_obj_inside);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                run.Type("wait 6");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A stick post (SIOPutStick) before a door that bars the way: without the energy stick E
        // does nothing; with it, E fades the door out over a second, and only then its collider opens.
        [Fact]
        public void PuttingTheStickInItsPostFadesTheDoorAndOpensIt()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                ObjectAsset stick = Resources.Load<ObjectAsset>("ObjectAssets/EnergyStick");
                GameObject door = null;
                Host.Build(() =>
                {
                    door = Kit.Go("block_door");
                    door.transform.position = player.position + player.forward * 3f;
                    door.AddComponent<MeshFilter>();
                    door.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                    door.AddComponent<BoxCollider>();
                    GameObject post = Kit.Go("stick_post");
                    post.transform.position = player.position + player.right * 0.5f;
                    post.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    Kit.Add<SIOPutStick>(post, "block_door", door, "object_needed_to_interact", stick);
                });
                Material fade = door.GetComponent<MeshRenderer>().sharedMaterial;
                run.Type("wait 0.5", "press E", "wait 0.3", "release E", "wait 1.5");
                Assert.False(fade.HasProperty("_Opacity"));
                Assert.True(door.GetComponent<Collider>().enabled);

                Singleton.Instance.InventoryManager.AddObjectToInventory(stick.obj);
                run.Type("press E", "wait 0.3", "release E", "wait 0.2");
                fade = door.GetComponent<MeshRenderer>().sharedMaterial;
                Assert.InRange(fade.GetFloat("_Opacity"), 0.1f, 0.9f);
                Assert.True(door.GetComponent<Collider>().enabled);
                run.Type("wait 1");
                Assert.Equal(0f, fade.GetFloat("_Opacity"));
                Assert.False(door.GetComponent<Collider>().enabled);
                Assert.Empty(Host.Exceptions);
            }
        }

        // An activated checkpoint post (SIOCheckPoint) carries the player, on E, to its target
        // (the target's marker turned green), where they land and walk on.
        [Fact]
        public void AnActivatedCheckpointPostCarriesThePlayerToItsTarget()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                GameObject target = null;
                Host.Build(() =>
                {
                    target = Kit.Go("move_to");
                    target.transform.position = new Vector3(0f, 11f, 2f);
                    target.AddComponent<MeshFilter>();
                    target.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                    GameObject post = Kit.Go("checkpoint_post");
                    post.transform.position = player.position + player.right * 0.5f;
                    post.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    Kit.Add<SIOCheckPoint>(post, "move_to_pos", target.transform).ActivateCheckPoint();
                });
                run.Type("wait 0.5", "press E", "wait 0.3", "release E", "wait 1");
                Assert.Equal(new Vector3(0f, 10f, 2f), player.position);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Equal(Color.green, target.GetComponent<Renderer>().material.color);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A laser powers a pillar whose launcher raises two islets at once: one with the lift that
        // lowers it again when the energy goes (SPuzzleActiveEmerge, its energy-lost event wired to
        // DeActivateMechanic), one with the round trip (SPuzzleRoundTripEmerge, rising on the first
        // launch, back on the next). The pillar's looks follow the energy: its shader values tween on
        // (SChangeShaderValueForEnergyChanges under SEnergyFeedback, SChangeShaderValueHasEnergy,
        // SControlEmissive, SFloatValueFeedback) and back off when a block cuts the beam.
        [Fact]
        public void APoweredPillarRaisesItsIsletsAndLightsUpAndCuttingTheBeamUndoesIt()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                GameObject lift = null, trip = null;
                Renderer looks = null;
                Host.Build(() =>
                {
                    GameObject emitter = Kit.Go("laser_emitter");
                    emitter.transform.position = new Vector3(0f, 60f, 0f);
                    emitter.transform.rotation = Quaternion.Euler(0f, 90f, 0f);   // fires along +x
                    emitter.AddComponent<LineRenderer>();
                    SRay emitted = Kit.Add<SRay>(emitter, "active", true, "layer_to_hit", (LayerMask)(-1));
                    Kit.Add<SPuzzleLaserEmitter>(emitter, "ray_emitted", emitted, "ray_transform", emitter.transform);

                    GameObject pillar = Kit.Go("pillar");
                    pillar.transform.position = new Vector3(5f, 60f, 0f);
                    pillar.AddComponent<BoxCollider>();
                    Material look = new Material((Shader)null);   // the shader's float properties, all off
                    foreach (string property in new[] { "_Glow", "_Desaturate", "_EmissiveIntensity", "_Saturation" })
                        look.SetFloat(property, 0f);
                    pillar.AddComponent<MeshFilter>();
                    looks = pillar.AddComponent<MeshRenderer>();
                    looks.sharedMaterial = look;
                    SEnergyReceiverComponent energy = Kit.Add<SEnergyReceiverComponent>(pillar, "type_energy_affected", TYPE_ENERGY.RAY,
                        "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                    Kit.Add<IOBasicMechanicLauncher>(pillar, "launch_automatic", true);
                    lift = Kit.Go("lift_islet");
                    lift.transform.position = new Vector3(10f, -5f, 10f);
                    SPuzzleActiveEmerge active = Kit.Add<SPuzzleActiveEmerge>(pillar, "object_affected", lift, "speed", 10f,
                        "pos_to_move", Vector3.zero, "pos_initial", new Vector3(0f, -5f, 0f));
                    active.OnEnergyLostEvent.AddListener(active.DeActivateMechanic);
                    trip = Kit.Go("trip_islet");
                    trip.transform.position = new Vector3(20f, -5f, 10f);
                    Kit.Go("rock", trip.transform).AddComponent<BoxCollider>();
                    trip.AddComponent<SDeactivateColliders>();
                    Kit.Add<SPuzzleRoundTripEmerge>(pillar, "object_affected", trip, "pos_to_move", Vector3.zero,
                        "initial_pos", new Vector3(0f, -5f, 0f));
                    Kit.Add<SEnergyFeedback>(pillar, "energy_component", energy);
                    Kit.Add<SChangeShaderValueForEnergyChanges>(pillar, "variable_in_shader", "_Glow", "on_value", 1f, "lerpTime", 1f);
                    Kit.Add<SChangeShaderValueHasEnergy>(pillar, "energy_component", energy);
                    Kit.Add<SControlEmissive>(pillar, "my_launcher", energy);
                    Kit.Add<SFloatValueFeedback>(pillar, "energy_component", energy);
                });
                run.Type("wait 3");
                Material shown = looks.material;   // the pillar's own copy, which its components tween
                Assert.Equal(0f, lift.transform.position.y, 2);
                Assert.Equal(0f, trip.transform.position.y, 2);
                Assert.True(trip.GetComponentInChildren<Rigidbody>().isKinematic);
                Assert.Equal(1f, shown.GetFloat("_Glow"), 2);
                Assert.True(shown.GetFloat("_Desaturate") > 0.9f);
                Assert.Equal(1f, shown.GetFloat("_EmissiveIntensity"), 2);
                Assert.InRange(shown.GetFloat("_Saturation"), 1.24f, 1.25f);   // it stops within 0.01

                Host.Build(() => Kit.Go("block").AddComponent<BoxCollider>().transform.position = new Vector3(2.5f, 60f, 0f));
                run.Type("wait 3");
                Assert.Equal(-5f, lift.transform.position.y, 2);
                Assert.Equal(0f, trip.transform.position.y, 2);   // the round trip waits for the next launch
                Assert.Equal(0f, shown.GetFloat("_Glow"), 2);
                Assert.True(shown.GetFloat("_Desaturate") < 0.1f);
                Assert.Equal(0f, shown.GetFloat("_EmissiveIntensity"), 2);
                Assert.InRange(shown.GetFloat("_Saturation"), 0f, 0.01f);

                Host.Build(() => Object.Destroy(GameObject.Find("block")));
                run.Type("wait 3");
                Assert.Equal(0f, lift.transform.position.y, 2);
                Assert.Equal(-5f, trip.transform.position.y, 2);   // the next launch takes it back down
                Assert.Empty(Host.Exceptions);
            }
        }

        // A water box as the islands hold one: the box (its collider on the boxes' own layer) and its
        // inlet, a receiver of the given kind with its water rays.
        static GameObject WaterBox<T>(string _name, Transform _parent, Vector3 _at, float _yaw, bool _is_45, int _rays) where T : SRayReceiverObject
        {
            GameObject box = Kit.Go(_name, _parent);
            box.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
            box.transform.position = _at;
            box.transform.rotation = Quaternion.Euler(0f, _yaw, 0f);
            box.AddComponent<MeshFilter>();
            box.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            box.AddComponent<Rigidbody>();
            Kit.Add<SBoxRayReceiver>(box, "root_transform", box.transform, "is_45", _is_45);
            GameObject inlet = Kit.Go("receiver", box.transform);
            inlet.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            inlet.AddComponent<BoxCollider>();
            Kit.Add<T>(inlet);
            for (int i = 0; i < _rays; i++)
            {
                WaterRay(inlet.transform, Quaternion.identity);
            }
            return box;
        }

        // A final receiver whose energy launches its mechanisms at once.
        static SEnergyReceiverComponent Receiver(Transform _parent, Vector3 _at)
        {
            GameObject end = Kit.Go("final_receiver", _parent);
            end.transform.position = _at;
            end.AddComponent<BoxCollider>();
            SFinalReceiver final = Kit.Add<SFinalReceiver>(end);
            SEnergyReceiverComponent energy = Kit.Add<SEnergyReceiverComponent>(end, "type_energy_affected", TYPE_ENERGY.RAY,
                "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
            final.OnReceivedLaserEvent.AddListener(energy.ForceEnergyReceived);
            final.OnLostLaserEvent.AddListener(energy.ForceEnergyLost);
            Kit.Add<IOBasicMechanicLauncher>(end, "launch_automatic", true);
            return energy;
        }

        // A water ray as the game's water objects hold it: the emitter, its beam mesh as first child and
        // its particle group with the "end" particle it moves to the beam's end. It collides with the
        // Default layer (receivers), not with the boxes' own layer.
        static SRayEmitterObject WaterRay(Transform _parent, Quaternion _rotation)
        {
            GameObject ray = Kit.Go("water_ray", _parent);
            ray.transform.localRotation = _rotation;
            Kit.Go("ray_mesh", ray.transform);
            GameObject end = Kit.Go("particle_end", ray.transform);
            end.AddComponent<ParticleSystem>();
            SObjectParticleSingle particle = Kit.Add<SObjectParticleSingle>(end, "name", "end");
            Kit.Add<SObjectParticleGroup>(ray, "particle_list", new List<SObjectParticleSingle> { particle });
            return Kit.Add<SRayEmitterObject>(ray, "layer_collide_ray", (LayerMask)(1 << LayerMask.NameToLayer("Default")));
        }

        // A powered button (a trigger 2 wide) whose round-trip path moves a platform 5 below it from its
        // place to 4 along x; a tagged box with a Rigidbody starts 2 above the button.
        static GameObject Button<T>(Vector3 _at) where T : IOBasicMechanicLauncher
        {
            GameObject platform = Kit.Go("platform");
            platform.transform.position = _at + Vector3.down * 5f;
            GameObject button = Kit.Go("button");
            button.transform.position = _at;
            Kit.Add<BoxCollider>(button).isTrigger = true;
            button.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 2f);
            Kit.Add<SEnergyReceiverComponent>(button, "has_energy", true,
                "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
            Kit.Add<T>(button);
            Kit.Add<SPuzzleRoundTripMovePath>(button, "object_affected", platform,
                "list_of_positions", new List<Vector3> { platform.transform.position, platform.transform.position + Vector3.right * 4f });
            GameObject box = Kit.Go("box", null, "Box");
            box.transform.position = _at + Vector3.up * 2f;
            box.AddComponent<BoxCollider>();
            box.AddComponent<Rigidbody>();
            return platform;
        }
    }
}
