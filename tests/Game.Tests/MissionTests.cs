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
        // J33: on the island the player stands on, a flower mission holds two plant groups; water reaching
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
