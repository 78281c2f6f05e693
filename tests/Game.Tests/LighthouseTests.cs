/*
 * Drives the lighthouse pieces in the game scene reached through InteractionTests.EnterGame. Each
 * test builds its objects inside Host.Build, feeds typed input through GameRun.Type, checks the
 * resulting state, and ends by asserting that Host.Exceptions stayed empty. Box<T> is shared by
 * the puzzle test to make both the creator's box templates and the start block. The other tests
 * each build their own lighthouse part beside the player, so every case stands alone on a fresh
 * GameRun.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    public class LighthouseTests
    {
        /// <summary>
        /// Builds one puzzle box under _parent. It gets the walkable layer, a collider, a
        /// rigidbody, a child mesh, and a T component whose root transform is the box itself and
        /// whose kind is _type. Pass _active false for the creator's templates and true for a
        /// placed block.
        /// </summary>
        static GameObject Box<T>(string _name, Transform _parent, TEMPLE_BOX_TYPE _type, bool _active) where T : SLighthouseBox
        {
            GameObject box = Start.Kit.Go(_name, _parent, null, _active);
            box.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
            // The collider keeps its default unit size, so raising its centre by 0.5 makes the box
            // span from its pivot up to one unit above it.
            box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            box.AddComponent<Rigidbody>();
            GameObject mesh = Start.Kit.Go("mesh", box.transform);
            mesh.AddComponent<MeshFilter>();
            // The chain test reads _ItsOn from each box's first material, so every box needs a
            // material on its renderer.
            mesh.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            // The strings are passed to Start.Kit.Add as name and value pairs, one pair for each
            // setting of the new T.
            Start.Kit.Add<T>(box, "root_transform", box.transform, "lighthouse_type", _type);
            return box;
        }

        // In the cave the lighthouse puzzle holds its start block, the box creator (one box of
        // each kind) and its cinematic's pieces. When the cinematic's trails end the puzzle starts:
        // it creates six boxes, END first, and places them one by one in a chain from the start
        // block, each lit as the light reaches it; then the puzzle is resolved, its boxes can no
        // longer be pulled, the portal's activator (by the island's cave door) is unblocked and the
        // cave is saved.
        [Fact]
        public void TheLighthouseCreatesItsChainOfBoxesLightsThemAndSavesTheCave()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                // Assigned inside the Build callback and read only after it, so it is null until
                // the scene objects exist.
                SIOPortalActivator activator = null;
                Host.Build(() =>
                {
                    // The portal's activator, beside the island's cave door.
                    GameObject glass = Start.Kit.Go("powerglass", GameObject.Find("CaveEntrance").transform.parent);
                    glass.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                    // The activator sits under the parent of the island's cave door and gets its
                    // own object as its powerglass.
                    activator = Start.Kit.Add<SIOPortalActivator>(glass, "powerglass", glass);
                });
                // After two seconds the activator still takes no interaction. Only the resolved
                // puzzle should unblock it, as checked at the end.
                run.Type("wait 2");
                Assert.False(activator.CanInteract);
                // Walking to the cave door and then holding E for a second takes the player into
                // the cave, where cave_intro can be found.
                run.Type(CavesTests.WALK_TO_CAVE);
                run.Type("press E", "wait 1", "release E", "wait 2");
                Transform cave = GameObject.Find("cave_intro").transform;
                // The lighthouse root is placed relative to the cave's origin: o + (-5, 0, 5) puts
                // it 5 units along -x and 5 along +z from it.
                Vector3 o = Start.CaveScene.ORIGIN;
                SLighthousePuzzle puzzle = null;
                GameObject start_block = null, gears = null;
                Host.Build(() =>
                {
                    // The backpack under the player and the BackpackEffects object with its trail
                    // and explosion particles are the cinematic's pieces.
                    GameObject backpack = Start.Kit.Go("backpack", Singleton.Instance.CharacterController.transform, "Backpack");
                    backpack.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                    Start.Kit.Go("pre_trail", backpack.transform, "BackpackEffectPreTrail").AddComponent<ParticleSystem>();
                    GameObject effects = Start.Kit.Go("BackpackEffects");
                    Start.Kit.Go("trail", effects.transform, "TrailBackpack").AddComponent<ParticleSystem>();
                    Start.Kit.Go("explosion", effects.transform, "TrailBackpackExplosion").AddComponent<ParticleSystem>();
                    Start.Kit.Add<SBackpackEffects>(effects);

                    Start.Kit.Add<SPimpolloEventSpeechBubble>(Start.Kit.Go("pimpollo", Start.Kit.Go("PimpolloHint", cave).transform));
                    // The creator holds one inactive template of each kind (END, LINE, L). Its
                    // component is added only after them, so the templates are already its
                    // children when it starts.
                    GameObject creator = Start.Kit.Go("BoxCreator", cave);
                    Box<SLighthouseBoxEnd>("box_end", creator.transform, TEMPLE_BOX_TYPE.END, false);
                    Box<SLighthouseBox>("box_line", creator.transform, TEMPLE_BOX_TYPE.LINE, false);
                    Box<SLighthouseBox>("box_l", creator.transform, TEMPLE_BOX_TYPE.L, false);
                    Start.Kit.Add<SLighthouseBoxCreator>(creator);

                    GameObject root = Start.Kit.Go("Lighthouse", cave);
                    root.transform.position = o + new Vector3(-5f, 0f, 5f);
                    // The root's unique id is fixed to cave_intro_lighthouse_01.
                    Start.Kit.Add<SGUID>(root, "UniqueId", "cave_intro_lighthouse_01");
                    // The start block is an active LINE box set at the root's own position, and
                    // the chain of created boxes grows from it.
                    start_block = Box<SLighthouseStart>("LighthouseStart", root.transform, TEMPLE_BOX_TYPE.LINE, true);
                    start_block.transform.position = root.transform.position;
                    // Created boxes end up as children of Gears, which is where the assertions
                    // below collect them.
                    gears = Start.Kit.Go("Gears", root.transform);
                    GameObject beam = Start.Kit.Go("Beam", root.transform);
                    Start.Kit.Add<SCinematicBeam>(beam,
                        "beam", Start.Kit.Go("beam", beam.transform).AddComponent<ParticleSystem>(),
                        "burst_beam", Start.Kit.Go("burst", beam.transform).AddComponent<ParticleSystem>(),
                        "burst_end", Start.Kit.Go("end", beam.transform).AddComponent<ParticleSystem>());
                    GameObject trails = Start.Kit.Go("Trails", root.transform);
                    trails.AddComponent<Animator>();
                    // The grow particles are made through Host.Asset and passed as the puzzle's
                    // prefab, not placed in the cave.
                    GameObject grow = Host.Asset(() => new GameObject("particles_grow"));
                    grow.AddComponent<ParticleSystem>();
                    puzzle = Start.Kit.Add<SLighthousePuzzle>(root,
                        "lighthouse_start", start_block.GetComponent<SLighthouseStart>(),
                        "gear_parent_transform", gears.transform,
                        "cinematic_data", ScriptableObject.CreateInstance<SCinematicLighthouse>(),
                        "anim_trails_go", trails,
                        "prefab_particles_grow", grow);
                });
                run.Type("wait 0.5");
                // The cave's save file must not exist before the puzzle runs. The later
                // File.Exists check then shows that resolving the puzzle wrote it.
                string save = Path.Combine(Singleton.Instance.SaveManager.SavedataPath, "cave_intro_CLASSIC.savegame");
                Assert.False(File.Exists(save));

                // The cinematic's trails end (OnTrailBoxesFinished): the puzzle starts.
                puzzle.StartLogicPuzzle();
                // Twenty seconds covers creating the six boxes and placing and lighting them one
                // by one.
                run.Type("wait 20");
                // GetComponentsInChildren returns the boxes in hierarchy order, so boxes[0] is the
                // first one created (END) and boxes[5] the last (LINE).
                SLighthouseBox[] boxes = gears.GetComponentsInChildren<SLighthouseBox>();
                Assert.Equal(6, boxes.Length);
                Assert.Equal(TEMPLE_BOX_TYPE.END, boxes[0].LighthouseType);
                Assert.Equal(TEMPLE_BOX_TYPE.LINE, boxes[5].LighthouseType);
                // boxes[5] sits on the start block: its position must equal the block's Center
                // plus half of its own up. With a Center of (x, 0.5, z) and an up of +Y, the
                // position must be (x, 1, z) to within 0.01.
                Assert.True(Vector3.Distance(start_block.GetComponent<SLighthouseBox>().Center + boxes[5].transform.up * 0.5f, boxes[5].transform.position) < 0.01f);
                // Walks the chain outward from the start: each box i must rest, by the same rule,
                // on box i + 1.
                for (int i = 4; i >= 0; i--)
                {
                    Assert.True(Vector3.Distance(boxes[i + 1].Center + boxes[i].transform.up * 0.5f, boxes[i].transform.position) < 0.01f);
                }
                // _ItsOn equal to 1 on a box's first material means the light reached it.
                Assert.All(boxes, b => Assert.Equal(1f, b.GetComponentInChildren<MeshRenderer>().materials[0].GetFloat("_ItsOn")));
                Assert.All(boxes, b => Assert.False(b.CanBePulled));
                // One ELighthouseCinematicBoxCreated event is posted for each of the six boxes.
                Assert.Equal(6, AkSoundEngine.PostedEvents.Count(e => e.EventName == "ELighthouseCinematicBoxCreated"));
                Assert.True(((SLIghtHousePuzzleData)puzzle.DataToSave).is_completed);
                Assert.True(File.Exists(save));
                // Resolving the puzzle clears the activator's saved blocked flag, and then the
                // activator takes interaction.
                Assert.False(((SBasicObjectData)activator.DataToSave).is_blocked_data);
                Assert.True(activator.CanInteract);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The lighthouse's ray: by the player stands the lighthouse's gem socket, with the
        // lighthouse's animated doors and ray emitter (its opening clip 1.5 s long) and two rays,
        // each an arc to a land point that takes energy from the lighthouse ray; a receiver counts
        // the land points. Holding E at the socket opens the gem door and fills the prompt; the
        // window's particles play, after 2 s the emitter opens, after its clip the rays run out to
        // their land points (1 s), which get the energy; the receiver reports all rays in, the gem
        // door closes, the player is free again and the socket takes no more interaction.
        [Fact]
        public void TheGemSocketSendsTheLighthouseRaysToTheirLandPoints()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                SIOMechanismLighthouse socket = null;
                Animator emitter = null, gem_door = null;
                ParticleSystem window = null;
                SLighthouseRay[] rays = new SLighthouseRay[2];
                SEnergyReceiverComponent[] lands = new SEnergyReceiverComponent[2];
                // Both rays start at (0, 22, 0). The land points lie 12 away horizontally, at 3
                // and 2 units above that start.
                Vector3[] targets = { new Vector3(0f, 25f, 12f), new Vector3(12f, 24f, 0f) };
                // Counts the receiver's OnAllEnergyReceived calls. The test expects exactly one
                // after both rays land.
                int all_in = 0;
                Host.Build(() =>
                {
                    GameObject lighthouse = Start.Kit.Go("lighthouse");
                    // The four animators are created in the order of names, so index 2 is the ray
                    // emitter and index 3 the gem door.
                    Animator[] anims = new Animator[4];
                    string[] names = { "door_left", "door_right", "ray_emitter", "gem_door" };
                    for (int i = 0; i < 4; i++)
                    {
                        anims[i] = Start.Kit.Go(names[i], lighthouse.transform).AddComponent<Animator>();
                    }
                    emitter = anims[2];
                    // The emitter's controller has a single clip, lighthouse_rayemitter_open,
                    // lasting 1.5 s. The rays wait for this clip before running out.
                    emitter.runtimeAnimatorController = RuntimeAnimatorController.Create("lighthouse_rayemitter", null, null,
                        new[] { new KeyValuePair<string, float>("lighthouse_rayemitter_open", 1.5f) });
                    gem_door = anims[3];
                    SLighthouseAnimationManager manager = Start.Kit.Add<SLighthouseAnimationManager>(lighthouse,
                        "left_door_animator", anims[0], "right_door_animator", anims[1],
                        "ray_emmiter_animator", anims[2], "gemdoor_animator", anims[3]);

                    GameObject gem = Start.Kit.Go("gem_socket", lighthouse.transform);
                    // Half a unit to the player's right puts the socket in reach, so its PromptGEM
                    // shows.
                    gem.transform.position = player.position + player.right * 0.5f;
                    gem.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    window = Start.Kit.Go("window_particles", gem.transform).AddComponent<ParticleSystem>();
                    ParticleSystem ray_particles = Start.Kit.Go("ray_particles", gem.transform).AddComponent<ParticleSystem>();
                    ParticleSystem line_particles = Start.Kit.Go("line_particles", gem.transform).AddComponent<ParticleSystem>();
                    for (int i = 0; i < 2; i++)
                    {
                        GameObject land = Start.Kit.Go("land_point_" + i);
                        land.transform.position = targets[i];
                        // Each land point only reacts to LIGHTHOUSE_RAY energy and is given its
                        // own received and lost events.
                        lands[i] = Start.Kit.Add<SEnergyReceiverComponent>(land, "type_energy_affected", TYPE_ENERGY.LIGHTHOUSE_RAY,
                            "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                        GameObject ray = Start.Kit.Go("ray_" + i, gem.transform);
                        ray.transform.position = new Vector3(0f, 22f, 0f);   // the emitter on the tower, under both land points
                        LineRenderer line = ray.AddComponent<LineRenderer>();
                        // Line positions are local to the ray object. Because the ray sits at the
                        // world origin's x and z, the world bounds checked later still end at the
                        // target.
                        line.useWorldSpace = false;
                        rays[i] = Start.Kit.Add<SLighthouseRay>(ray, "line_renderer", line, "start_point", ray.transform,
                            "land_point", land.transform, "my_curve", new AnimationCurve());
                        rays[i].InitializeCurve();   // the arc's heights, as set on the level's rays
                    }
                    // The receiver watches both land points and fires OnAllEnergyReceived once
                    // both have energy.
                    SLighthouseRayReceiver receiver = Start.Kit.Add<SLighthouseRayReceiver>(Start.Kit.Go("ray_receiver"),
                        "energy_receivers", lands.ToList(), "OnAllEnergyReceived", new UnityEvent());
                    receiver.OnAllEnergyReceived.AddListener(() => all_in++);
                    socket = Start.Kit.Add<SIOMechanismLighthouse>(gem, "lh_animation_manager", manager,
                        "window_system", window, "ray_system", ray_particles, "linerenderer_system", line_particles);
                });
                run.Type("wait 0.5");
                // An alpha of 0.8 on PromptGEM is the shown state of a prompt, the same value the
                // pick prompt uses.
                Assert.Equal(0.8f, GameObject.Find("PromptGEM").GetComponent<CanvasGroup>().alpha);
                // Holding E for a second confirms the socket. Two seconds in, the window particles
                // play, the emitter is still shut and the player is blocked.
                run.Type("press E", "wait 1", "release E", "wait 1");
                Assert.True(window.isPlaying);
                Assert.False(emitter.GetBool("open"));
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                // At 3.5 s the emitter is open, but the rays have not reached their land points
                // yet.
                run.Type("wait 1.5");
                Assert.True(emitter.GetBool("open"));
                Assert.False(lands[0].HasEnergy);
                // At 6.5 s the 1.5 s clip and the 1 s ray run are over, so both land points have
                // energy.
                run.Type("wait 3");
                for (int i = 0; i < 2; i++)
                {
                    Assert.True(lands[i].HasEnergy);
                    LineRenderer line = rays[i].line_renderer;
                    // Each arc is drawn with 11 points.
                    Assert.Equal(11, line.numPositions);
                    // The end point is the bounds' maximum on every axis. For (0, 25, 12) from (0,
                    // 22, 0), x stays 0 while y and z are highest at the target, so the arc must
                    // not rise above the land point.
                    Assert.True(Vector3.Distance(targets[i], line.bounds.max) < 0.01f);
                }
                Assert.Equal(1, all_in);
                Assert.True(gem_door.GetBool("close"));
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.False(socket.CanInteract);
                Assert.Empty(Host.Exceptions);
            }
        }

        // Into the lighthouse: its entrance by the player takes the player (E) through its
        // doors, which open, into the tower and up to its top, where the doors close and the camera
        // holds the upper view; then the player is free. The trapdoor at the top (E) takes the
        // player back down: out of the tower's foot, facing away from it, to the entrance.
        [Fact]
        public void TheLighthouseTakesThePlayerUpAndTheTrapdoorBringsThemDown()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                // p and r are captured before building, so every marker is laid out from where the
                // player stood.
                Vector3 p = player.position, r = player.right;
                Animator door = null;
                Transform up_final = null, down_init = null;
                Host.Build(() =>
                {
                    GameObject lighthouse = Start.Kit.Go("lighthouse");
                    lighthouse.transform.position = p + r * 0.5f;
                    lighthouse.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    door = Start.Kit.Go("door_left", lighthouse.transform).AddComponent<Animator>();
                    SLighthouseAnimationManager doors = Start.Kit.Add<SLighthouseAnimationManager>(lighthouse,
                        "left_door_animator", door, "right_door_animator", Start.Kit.Go("door_right", lighthouse.transform).AddComponent<Animator>());
                    // The markers, found by name: the entrance, the tower's foot, and the top (10 up) with its floor.
                    string[] names = { "char_down_init", "char_down_final", "char_up_final", "char_up_init", "cam_up_position", "cam_down_position" };
                    // In order: the entrance 1 along r, the tower's foot 5 along r, the top 10
                    // above the foot, the top's start 6 along r, and the camera positions 14 and 4
                    // up.
                    Vector3[] at = { p + r, p + r * 5f, p + r * 5f + Vector3.up * 10f, p + r * 6f + Vector3.up * 10f, p + r * 6f + Vector3.up * 14f, p + r * 6f + Vector3.up * 4f };
                    for (int i = 0; i < names.Length; i++)
                    {
                        Start.Kit.Go(names[i], lighthouse.transform).transform.position = at[i];
                    }
                    up_final = lighthouse.transform.Find("char_up_final");
                    down_init = lighthouse.transform.Find("char_down_init");
                    GameObject top = Start.Kit.Go("top", lighthouse.transform);
                    // The 8 by 1 by 8 top is centred 9.5 up, so its upper face is at 10 up, the
                    // height of char_up_final.
                    top.transform.position = p + r * 5f + Vector3.up * 9.5f;
                    top.AddComponent<BoxCollider>().size = new Vector3(8f, 1f, 8f);
                    GameObject trapdoor = Start.Kit.Go("trapdoor", lighthouse.transform);
                    // The trapdoor is half a unit along r from the top marker, in reach of the
                    // player once they arrive there.
                    trapdoor.transform.position = up_final.position + r * 0.5f;
                    trapdoor.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    trapdoor.AddComponent<SIOTrapdoorLighthouse>();
                    // The teleport component is added last, after the markers and trapdoor already
                    // exist under the lighthouse.
                    Start.Kit.Add<SIOTeleportCharacter>(lighthouse, "lh_anim_manager", doors);
                });
                run.Type("wait 0.5", "press E", "wait 1", "release E");
                Assert.True(door.GetBool("open"));
                // While the player is carried up, the character state is SCRIPT and the doors are
                // opening.
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.SCRIPT, Singleton.Instance.CharacterManager.CharacterStateEnum);
                run.Type("wait 2");
                // After two seconds the player stands within 0.3 of char_up_final and the doors
                // are closing. The player stays BLOCKED until three more seconds pass.
                Assert.True(Vector3.Distance(up_final.position, player.position) < 0.3f, "player at " + player.position);
                Assert.True(door.GetBool("close"));
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                run.Type("wait 3");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);

                // Holding E at the trapdoor for a second starts the way down. Six seconds later
                // the player is within 0.3 of char_down_init.
                run.Type("press E", "wait 1", "release E", "wait 6");
                Assert.True(Vector3.Distance(down_init.position, player.position) < 0.3f, "player at " + player.position);
                // A dot product below -0.9 with r means the player faces almost straight along -r,
                // away from the tower, which lies along +r from the entrance.
                Assert.True(Vector3.Dot(player.forward, r) < -0.9f, "facing " + player.forward);
                Assert.True(door.GetBool("close"));
                run.Type("wait 3");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The lighthouse's end: walking into its finish trigger (SLighthouseFinish) fades the
        // screen to black over a second, then loads the first scene, the main menu.
        [Fact]
        public void TheLighthousesFinishFadesToTheMainMenu()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                Host.Build(() =>
                {
                    GameObject finish = Start.Kit.Go("LighthouseFinish");
                    // The trigger is 2 ahead of the player and 2 wide, 3 tall and 1 deep, so
                    // walking forward enters it.
                    finish.transform.position = player.position + player.forward * 2f;
                    BoxCollider area = finish.AddComponent<BoxCollider>();
                    area.isTrigger = true;
                    area.size = new Vector3(2f, 3f, 1f);
                    // The finish is given an SBasicTrigger beside it on the same object.
                    finish.AddComponent<SBasicTrigger>();
                    finish.AddComponent<SLighthouseFinish>();
                });
                // Half a second of forward input walks the player into the trigger. Then input
                // stops.
                run.Type("wait 0.5", "axis KeyboardVerticalMove 1", "wait 0.5", "axis KeyboardVerticalMove 0", "wait 0.2");
                // Mid-fade the alpha lies strictly between 0.05 and 0.95, and the game scene
                // (index 1) is still active.
                Assert.InRange(GameObject.Find("FadeCanvas").GetComponent<CanvasGroup>().alpha, 0.05f, 0.95f);
                Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
                // After 1.5 s more the fade is over and scene 0, the main menu, is active.
                run.Type("wait 1.5");
                Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
