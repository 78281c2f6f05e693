using System.Collections.Generic;
using System.IO;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MissionTests
    {
        // On the island the player stands on, a flower mission holds two plant groups; water reaching
        // the watering system's receiver starts its machine, whose water collider (tag WaterMachine) runs
        // from one end to the other over both groups; each grows its plants, and when both are done the
        // mission completes and autosaves. Its state is saved in the archipelago's file and read back on load.
        [Fact]
        public void TheWateringSystemWatersEveryPlantGroupAndTheCompletedFlowerMissionIsSavedAndLoaded()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                Transform objects = island.parent_custom_objects.transform;
                SSideMissionFlowers mission = null;
                SWateringSystemLogic machine = null;
                SWateringSystemReceiver receiver = null;
                List<SWaterablePlantBehaviour> plants = new List<SWaterablePlantBehaviour>();
                // The level sits at y 40, over the island, so nothing else touches its colliders.
                Host.Build(() =>
                {
                    GameObject root = Kit.Go("water_flowers_mission", objects);
                    root.transform.position = new Vector3(0f, 40f, 0f);
                    Kit.Add<SGUID>(root, "UniqueId", "flowers-01");
                    mission = Kit.Add<SSideMissionFlowers>(root);
                    foreach (float x in new[] { -4f, 4f })
                    {
                        GameObject group = Kit.Go("plant_group", root.transform);
                        group.transform.position = new Vector3(x, 40f, 0f);
                        group.AddComponent<BoxCollider>().isTrigger = true;
                        plants.Add(Plant(group.transform));
                        Kit.Add<SWateringPlantGroup>(group);
                    }

                    GameObject system = Kit.Go("watering_system", objects);
                    GameObject first = Kit.Go("first_point", system.transform);
                    first.transform.position = new Vector3(6f, 40f, 0f);
                    GameObject second = Kit.Go("second_point", system.transform);
                    second.transform.position = new Vector3(-6f, 40f, 0f);
                    GameObject sprinkler = Kit.Go("sprinkler", system.transform);
                    GameObject water = Kit.Go("water", sprinkler.transform, "WaterMachine");
                    water.AddComponent<BoxCollider>().isTrigger = true;
                    water.AddComponent<Rigidbody>().isKinematic = true;
                    // duration 2: each leg takes 2 s, the run ends after 4 s.
                    machine = Kit.Add<SWateringSystemLogic>(system, "first_point", first, "second_point", second,
                        "watering_system_go", sprinkler, "duration", 2f);
                    receiver = Kit.Add<SWateringSystemReceiver>(Kit.Go("water_receiver", system.transform),
                        "watering_system_logic", machine);
                });
                run.Type("wait 0.5");
                Assert.Equal(SSideMissionBase.MISSIONSTATE.NOT_STARTED, mission.CurrentMissionState);

                // The water beam's receiver event (an inspector hook in a level) hands the water on.
                receiver.ReceiveWater();
                run.Type("wait 8");
                Assert.True(machine.FinishedWatering);
                Assert.All(plants, p => Assert.Equal(SWaterablePlantBehaviour.PLANTSTATE.BLOOMING, p.CurrentPlantState));
                Assert.Equal(SSideMissionBase.MISSIONSTATE.COMPLETE, mission.CurrentMissionState);
                string save = Path.Combine(Singleton.Instance.SaveManager.SavedataPath,
                    Singleton.Instance.ActualArchipelago.name + ".savegame");
                Assert.True(File.Exists(save));

                // Loading reads the state back by the mission's GUID and marks the machine done.
                Kit.Set(mission, "current_mission_state", SSideMissionBase.MISSIONSTATE.NOT_STARTED);
                machine.FinishedWatering = false;
                Singleton.Instance.ActualArchipelago.LoadElement();
                run.Type("wait 1");
                Assert.Equal(SSideMissionBase.MISSIONSTATE.COMPLETE, mission.CurrentMissionState);
                Assert.True(machine.FinishedWatering);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A plant spot: with its seed in hand, E plants it (the seed swells, then goes) and the
        // island's cell under the spot rises levels_to_raise times, one cell (0.5) a time.
        [Fact]
        public void APlantSpotPlantsTheCarriedSeedAndRaisesTheIslandUnderIt()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                ObjectAsset seed = ScriptableObject.CreateInstance<ObjectAsset>();
                seed.obj = new Inventory.ObjectInventory();
                seed.obj.carry_object = Host.Asset(() =>
                {
                    GameObject go = new GameObject("SeedCarried");
                    go.AddComponent<BasicCarriableObject>();
                    return go;
                });
                Singleton.Instance.CharacterManager.EquipManager.EquipObject(seed);
                IOPlantSpot spot = null;
                Host.Build(() =>
                {
                    GameObject go = Kit.Go("PlantSpot", Singleton.Instance.IslandsManager.IslandsCreated.Single().parent_custom_objects.transform);
                    go.transform.position = player.position + player.right * 0.5f;
                    BoxCollider trigger = go.AddComponent<BoxCollider>();
                    trigger.isTrigger = true;
                    trigger.size = new Vector3(1f, 1f, 1f);
                    spot = Kit.Add<IOPlantSpot>(go, "object_needed", seed, "levels_to_raise", 2);
                });
                System.Func<float> ground = () =>
                {
                    RaycastHit hit;
                    Physics.Raycast(spot.transform.position + Vector3.up * 10f, Vector3.down, out hit, 100f, LayerMask.GetMask("IslandTerrain"));
                    return hit.point.y;
                };
                float before = ground();
                float feet = player.position.y;
                run.Type("wait 0.5", "tap E", "wait 1");
                Assert.NotNull(GameObject.Find("SeedCarried(Clone)"));
                Assert.Null(Singleton.Instance.CharacterManager.EquipManager.AssetEquipped);
                run.Type("wait 3.5");
                Assert.Null(GameObject.Find("SeedCarried(Clone)"));
                Assert.Equal(before + 1f, ground(), 3);
                // The player, whose cell it is, stands on its new top.
                Assert.Equal(feet + 1f, player.position.y, 1);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The plant mission (SSideMissionMain) counts the plants that register with it; a plant is
        // watered by hand while the player, in range and facing it, pours the can (picked up from its
        // stand with the use key, poured with the right mouse button). Both plants bloom, the mission
        // completes with both GUIDs in its save data, and its camera shows them and hands the player back.
        [Fact]
        public void PouringTheCanOnEveryPlantCompletesThePlantMission()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                Transform objects = Singleton.Instance.IslandsManager.IslandsCreated.Single().parent_custom_objects.transform;
                SSideMissionMain mission = null;
                List<SWaterablePlantBehaviour> plants = new List<SWaterablePlantBehaviour>();
                Host.Build(() =>
                {
                    GameObject can = Kit.Go("water_can_stand", objects);
                    can.transform.position = player.position + player.right * 0.5f;
                    can.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    can.AddComponent<SIOWaterCan>();
                    GameObject root = Kit.Go("plants_mission", objects);
                    Kit.Add<SGUID>(root, "UniqueId", "plants-01");
                    mission = Kit.Add<SSideMissionMain>(root);
                    // The completion camera shows the plants (legs of 0.5 s, for a short test).
                    Kit.Add<SCameraTemplePuzzleBehaviour>(root, "duration", 0.5f, "time_looking_at_object", 0.5f);
                    foreach (float x in new[] { -0.4f, 0.4f })
                    {
                        SWaterablePlantBehaviour plant = Plant(root.transform);
                        plant.transform.parent.position = player.position + player.forward * 1.2f + player.right * x;
                        Kit.Add<SGUID>(plant.gameObject, "UniqueId", "plant" + x);
                        Kit.Set(plant, "my_mission", mission);
                        plants.Add(plant);
                    }
                });
                run.Type("wait 0.5", "tap E", "wait 0.5");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.WATER_CAN, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.Equal(SSideMissionBase.MISSIONSTATE.NOT_STARTED, mission.CurrentMissionState);

                run.Type("press Mouse1", "wait 1", "release Mouse1");
                Assert.All(plants, p => Assert.Equal(SWaterablePlantBehaviour.PLANTSTATE.BLOOMING, p.CurrentPlantState));
                Assert.Equal(SSideMissionBase.MISSIONSTATE.COMPLETE, mission.CurrentMissionState);
                SMissionMainSaveData data = (SMissionMainSaveData)mission.DataToSave;
                Assert.Equal(2, data.completed_flowers.Count);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.ActualState.MyState);
                run.Type("wait 2");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.WATER_CAN, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A together mission on the island: a moving animal waits on a ledge (the start zone), the
        // other on a ledge across a gap (the reach zone). The player pulls a box with the staff and places
        // it in the gap; once it rests a route over it is found, the animal walks across it to the other,
        // they play and go into their house, and the island completes. The crossed path is saved.
        [Fact]
        public void ABoxInTheGapGivesTheRouteAndTheAnimalWalksAcross()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                UnityEngine.SceneManagement.SceneManager.LoadScene(1);
                run.Type("wait 3");
                // The level is there before the player lands (at about (0, 10, 0), facing +z): two
                // ledges 1 high across a gap at z 4 (its floor at y 10), a box on the ground to the
                // right, the two animals.
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                Transform objects = island.parent_custom_objects.transform;
                SSideMissionTogether path = null;
                GameObject box = null;
                Transform house = null;
                Host.Build(() =>
                {
                    Ledge("ledge_start", objects, new Vector3(0f, 10.5f, 6.05f));
                    Ledge("ledge_reach", objects, new Vector3(0f, 10.5f, 1.95f));
                    // The gap's floor, 1 below the ledges' tops.
                    GameObject floor = Kit.Go("gap_floor", objects);
                    floor.layer = LayerMask.NameToLayer("IslandTerrain");
                    floor.transform.position = new Vector3(0f, 9.5f, 4f);
                    floor.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 1.1f);
                    GameObject controller = Kit.Go("together_mission", objects);
                    controller.AddComponent<SSideMissionTogetherController>();
                    GameObject mission = Kit.Go("together_path", controller.transform);
                    house = Kit.Go("house_inside", mission.transform).transform;
                    house.position = new Vector3(-1.5f, 11f, 0.9f);
                    Kit.Add<SGUID>(mission, "UniqueId", "together-01");
                    path = Kit.Add<SSideMissionTogether>(mission, "is_final_path", true, "house_inside_point", house,
                        "start_zone_colliders", new List<BoxCollider> { Zone(mission.transform, new Vector3(0f, 11f, 6.05f)) },
                        "reach_zone_colliders", new List<BoxCollider> { Zone(mission.transform, new Vector3(0f, 11f, 1.95f)) });
                    box = Kit.Go("box", objects);
                    box.layer = LayerMask.NameToLayer("WalkableCantPlaceObjects");
                    box.transform.position = new Vector3(3f, 10f, 1f);
                    box.AddComponent<MeshFilter>();
                    box.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                    box.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                    box.AddComponent<Rigidbody>();
                    Kit.Add<SBaseBox>(box, "root_transform", box.transform);
                });
                ObjectAsset fruit = ScriptableObject.CreateInstance<ObjectAsset>();
                fruit.obj = new Inventory.ObjectInventory();
                fruit.obj.fruit_emoji = "Apple";
                SAIBasicAnimal moving = AnimalTests.PlaceAnimal(new Vector3(1f, 11f, 6.5f), fruit, "shiter-moving");
                SAIBasicAnimal other = AnimalTests.PlaceAnimal(new Vector3(1f, 11f, 2f), fruit, "shiter-other");
                moving.IsTogetherMission = true;
                other.IsTogetherMission = true;
                path.moving_shiter = moving.transform.parent;
                path.other_shiter = other.transform.parent;
                run.Type("tap Return", "wait 7");
                Assert.Equal(SAiBaseState.AI_STATE.GETTOGETHER, moving.MyStateEnum);
                Assert.Equal(SAiBaseState.AI_STATE.GETTOGETHER, other.MyStateEnum);

                Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                inventory.AddObjectToInventory(((ObjectAsset)Kit.GetField(inventory, "stick_object_asset")).obj);
                run.Type("wait 0.5", "press Mouse1", "wait 0.5");
                PullTests.AimAt(run, box.transform.position + Vector3.up * 0.5f);
                run.Type("release Mouse1", "wait 1", "press Mouse1", "wait 0.5");
                // The gap's floor is hidden behind the near ledge: aimed at the far ledge's face, the
                // box goes in front of it, into the gap.
                PullTests.AimAt(run, new Vector3(0f, 10.4f, 4.54f));
                run.Type("release Mouse1", "wait 2");
                Assert.True(Vector3.Distance(new Vector3(0f, 10f, 4f), box.transform.position) < 0.1f, "placed at " + box.transform.position);
                Assert.Equal(SAIBaseGetTogether.TOGETHERSTATE.CROSSING_PATH, moving.GetComponent<SAIBaseGetTogether>().CurrentTogetherState);

                // They cross, meet and play (2 s), walk to the house and into it.
                for (int i = 0; i < 20 && (moving != null || other != null); i++)
                {
                    run.Type("wait 0.5");
                }
                Assert.True(((SSideMissionTogetherData)path.DataToSave).is_completed);
                Assert.True(moving == null && other == null);
                Assert.True(island.GetComponent<SIslandLogic>().IsCompleted);
                // Their emojis on the way (waiting: Sad and House, playing: Love) are the game's own.
                Assert.DoesNotContain("is not a valid emoji", run.Log);

                // Saved by its GUID and read back on load.
                Singleton.Instance.ActualArchipelago.SaveElement();
                Kit.Set(path, "puzzle_data", new SSideMissionTogetherData());
                Singleton.Instance.ActualArchipelago.LoadElement();
                Assert.True(((SSideMissionTogetherData)path.DataToSave).is_completed);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A mission character (SIOAISideMissionInteractable, its flower mission under it) by the
        // player: E talks to it, it asks for its mission in its lines; E through them accepts the
        // mission, and talking again gives its lines for a mission under way.
        [Fact]
        public void TalkingToTheMissionCharacterAcceptsItsMission()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                SSideMissionFlowers mission = null;
                Host.Build(() =>
                {
                    GameObject body = Kit.Go("mission_character", Singleton.Instance.IslandsManager.IslandsCreated.Single().parent_custom_objects.transform);
                    body.transform.position = player.position + player.right * 0.5f;
                    body.AddComponent<Animator>();
                    body.AddComponent<SkinnedMeshRenderer>().sharedMaterials = new[] { new Material((Shader)null), new Material((Shader)null) };
                    body.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    mission = Kit.Add<SSideMissionFlowers>(Kit.Go("water_flowers_mission", body.transform), "mission_name", "WaterFlowers");
                    // Its serialized line lists, empty as the scene holds them until the text table fills them.
                    Kit.Add<SIOAISideMissionInteractable>(body, "incomplete_sentences", new List<string>(),
                        "visited_sentences", new List<string>(), "completing_sentences", new List<string>());
                });
                run.Type("wait 0.5", "tap E", "wait 1.5");
                Assert.Equal("My flowers are dry.", GuardianTests.Line());
                run.Type("tap E", "wait 1.5");
                Assert.Equal("Will you water them for me?", GuardianTests.Line());
                run.Type("tap E", "wait 1.5");
                Assert.Equal(SSideMissionBase.MISSIONSTATE.STARTED, mission.CurrentMissionState);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                run.Type("tap E", "wait 1.5");
                Assert.Equal("My flowers still need water.", GuardianTests.Line());
                // A failed mission has no lines: talking to its character hands the player back at once.
                run.Type("tap E", "wait 1.5");
                mission.ChangeMissionState(SSideMissionBase.MISSIONSTATE.FAILED);
                run.Type("tap E", "wait 1.5");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.Empty(Host.Exceptions);
            }
        }

        /// <summary>A ledge of island ground, 4 wide, 1 high and 3 deep, centred at _at.</summary>
        static void Ledge(string _name, Transform _parent, Vector3 _at)
        {
            GameObject ledge = Kit.Go(_name, _parent);
            ledge.layer = LayerMask.NameToLayer("IslandTerrain");
            ledge.transform.position = _at;
            ledge.AddComponent<BoxCollider>().size = new Vector3(4f, 1f, 3f);
        }

        /// <summary>A mission zone: a trigger box over a ledge's top.</summary>
        static BoxCollider Zone(Transform _parent, Vector3 _at)
        {
            GameObject zone = Kit.Go("zone", _parent);
            zone.transform.position = _at;
            BoxCollider collider = zone.AddComponent<BoxCollider>();
            collider.isTrigger = true;
            collider.size = new Vector3(4f, 1f, 3f);
            return collider;
        }

        /// <summary>A withered plant as a level holds one: its model (animator with the open and destroy
        /// clips of 1 s, a skinned mesh whose material has tone and saturation 1) and, on a child, the plant
        /// logic with its star and destroy particles.</summary>
        static SWaterablePlantBehaviour Plant(Transform _group)
        {
            GameObject model = Kit.Go("waterable_plant", _group);
            model.AddComponent<Animator>().runtimeAnimatorController = RuntimeAnimatorController.Create("waterable_plant", null, null,
                new[] { new KeyValuePair<string, float>("waterable_plant_open_01", 1f), new KeyValuePair<string, float>("waterable_plant_destroy_open_01", 1f) });
            Material material = new Material((Shader)null);
            material.SetFloat("_Tone", 1f);
            material.SetFloat("_Saturation", 1f);
            model.AddComponent<SkinnedMeshRenderer>().sharedMaterial = material;
            GameObject logic = Kit.Go("plant_logic", model.transform);
            SObjectParticleSingle star = Particle("star", logic.transform);
            SObjectParticleSingle destroy = Particle("destroy", logic.transform);
            Kit.Add<SObjectParticleGroup>(logic, "particle_list", new List<SObjectParticleSingle> { star, destroy });
            return Kit.Add<SWaterablePlantBehaviour>(logic);
        }

        static SObjectParticleSingle Particle(string _name, Transform _parent)
        {
            GameObject go = Kit.Go(_name, _parent);
            go.AddComponent<ParticleSystem>();
            return Kit.Add<SObjectParticleSingle>(go, "name", _name);
        }
    }
}
