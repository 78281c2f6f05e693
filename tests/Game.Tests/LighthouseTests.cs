using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LighthouseTests
    {
        static GameObject Box<T>(string _name, Transform _parent, TEMPLE_BOX_TYPE _type, bool _active) where T : SLighthouseBox
        {
            GameObject box = Start.Kit.Go(_name, _parent, null, _active);
            box.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
            box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            box.AddComponent<Rigidbody>();
            GameObject mesh = Start.Kit.Go("mesh", box.transform);
            mesh.AddComponent<MeshFilter>();
            mesh.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
            Start.Kit.Add<T>(box, "root_transform", box.transform, "lighthouse_type", _type);
            return box;
        }

        // J24: in the cave the lighthouse puzzle holds its start block, the box creator (one box of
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
                SIOPortalActivator activator = null;
                Host.Build(() =>
                {
                    // The portal's activator, beside the island's cave door.
                    GameObject glass = Start.Kit.Go("powerglass", GameObject.Find("CaveEntrance").transform.parent);
                    glass.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                    activator = Start.Kit.Add<SIOPortalActivator>(glass, "powerglass", glass);
                });
                run.Type("wait 2");
                Assert.False(activator.CanInteract);
                run.Type(CavesTests.WALK_TO_CAVE);
                run.Type("press E", "wait 1", "release E", "wait 2");
                Transform cave = GameObject.Find("cave_intro").transform;
                Vector3 o = Start.CaveScene.ORIGIN;
                SLighthousePuzzle puzzle = null;
                GameObject start_block = null, gears = null;
                Host.Build(() =>
                {
                    GameObject backpack = Start.Kit.Go("backpack", Singleton.Instance.CharacterController.transform, "Backpack");
                    backpack.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                    Start.Kit.Go("pre_trail", backpack.transform, "BackpackEffectPreTrail").AddComponent<ParticleSystem>();
                    GameObject effects = Start.Kit.Go("BackpackEffects");
                    Start.Kit.Go("trail", effects.transform, "TrailBackpack").AddComponent<ParticleSystem>();
                    Start.Kit.Go("explosion", effects.transform, "TrailBackpackExplosion").AddComponent<ParticleSystem>();
                    Start.Kit.Add<SBackpackEffects>(effects);

                    Start.Kit.Add<SPimpolloEventSpeechBubble>(Start.Kit.Go("pimpollo", Start.Kit.Go("PimpolloHint", cave).transform));
                    GameObject creator = Start.Kit.Go("BoxCreator", cave);
                    Box<SLighthouseBoxEnd>("box_end", creator.transform, TEMPLE_BOX_TYPE.END, false);
                    Box<SLighthouseBox>("box_line", creator.transform, TEMPLE_BOX_TYPE.LINE, false);
                    Box<SLighthouseBox>("box_l", creator.transform, TEMPLE_BOX_TYPE.L, false);
                    Start.Kit.Add<SLighthouseBoxCreator>(creator);

                    GameObject root = Start.Kit.Go("Lighthouse", cave);
                    root.transform.position = o + new Vector3(-5f, 0f, 5f);
                    Start.Kit.Add<SGUID>(root, "UniqueId", "cave_intro_lighthouse_01");
                    start_block = Box<SLighthouseStart>("LighthouseStart", root.transform, TEMPLE_BOX_TYPE.LINE, true);
                    start_block.transform.position = root.transform.position;
                    gears = Start.Kit.Go("Gears", root.transform);
                    GameObject beam = Start.Kit.Go("Beam", root.transform);
                    Start.Kit.Add<SCinematicBeam>(beam,
                        "beam", Start.Kit.Go("beam", beam.transform).AddComponent<ParticleSystem>(),
                        "burst_beam", Start.Kit.Go("burst", beam.transform).AddComponent<ParticleSystem>(),
                        "burst_end", Start.Kit.Go("end", beam.transform).AddComponent<ParticleSystem>());
                    GameObject trails = Start.Kit.Go("Trails", root.transform);
                    trails.AddComponent<Animator>();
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
                string save = Path.Combine(Singleton.Instance.SaveManager.SavedataPath, "cave_intro_CLASSIC.savegame");
                Assert.False(File.Exists(save));

                // The cinematic's trails end (OnTrailBoxesFinished): the puzzle starts.
                puzzle.StartLogicPuzzle();
                run.Type("wait 20");
                SLighthouseBox[] boxes = gears.GetComponentsInChildren<SLighthouseBox>();
                Assert.Equal(6, boxes.Length);
                Assert.Equal(TEMPLE_BOX_TYPE.END, boxes[0].LighthouseType);
                Assert.Equal(TEMPLE_BOX_TYPE.LINE, boxes[5].LighthouseType);
                Assert.True(Vector3.Distance(start_block.GetComponent<SLighthouseBox>().Center + boxes[5].transform.up * 0.5f, boxes[5].transform.position) < 0.01f);
                for (int i = 4; i >= 0; i--)
                {
                    Assert.True(Vector3.Distance(boxes[i + 1].Center + boxes[i].transform.up * 0.5f, boxes[i].transform.position) < 0.01f);
                }
                Assert.All(boxes, b => Assert.Equal(1f, b.GetComponentInChildren<MeshRenderer>().materials[0].GetFloat("_ItsOn")));
                Assert.All(boxes, b => Assert.False(b.CanBePulled));
                Assert.Equal(6, AkSoundEngine.PostedEvents.Count(e => e.EventName == "ELighthouseCinematicBoxCreated"));
                Assert.True(((SLIghtHousePuzzleData)puzzle.DataToSave).is_completed);
                Assert.True(File.Exists(save));
                Assert.False(((SBasicObjectData)activator.DataToSave).is_blocked_data);
                Assert.True(activator.CanInteract);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
