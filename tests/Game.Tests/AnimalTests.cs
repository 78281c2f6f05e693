using System.Collections.Generic;
using Start;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    public class AnimalTests
    {
        /// <summary>
        /// An animal as a level holds one, on the first island: its body (Rigidbody, A* Seeker,
        /// SAIBaseMovement) with the animated mesh, and under it the logic with its detection, its
        /// particles and its GUID. The idle clip's end (an animation event) asks the logic to evaluate.
        /// </summary>
        static SAIBasicAnimal PlaceAnimal(Vector3 _pos, ObjectAsset _fruit)
        {
            Transform custom = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>().parent_custom_objects.transform;
            SAIBasicAnimal animal = null;
            Host.Build(() =>
            {
                GameObject root = Kit.Go("Animal", custom);
                root.transform.position = _pos;
                root.AddComponent<Rigidbody>();
                root.AddComponent<Pathfinding.Seeker>();
                root.AddComponent<SAIBaseMovement>();
                GameObject body = Kit.Go("AnimalMesh", root.transform);
                body.AddComponent<Animator>();
                body.AddComponent<SkinnedMeshRenderer>();
                SAIBaseAnimManager anim = body.AddComponent<SAIBaseAnimManager>();
                anim.OnStartIdle = new UnityEvent();
                anim.OnFinishIdle = new UnityEvent();
                anim.OnFearFinished = new UnityEvent();
                anim.OnRestFinished = new UnityEvent();
                Kit.Add<AnimationClipEvent>(body, "clip_length", 1f, "function_name", "IdleFinished");
                GameObject logic = Kit.Go("AnimalLogic", root.transform);
                logic.AddComponent<SAIPlayerDetection>();
                logic.AddComponent<SAIObjectDetection>();
                List<SObjectParticleSingle> particles = new List<SObjectParticleSingle>
                {
                    Particle("love", logic.transform),
                    Particle("eat", logic.transform),
                };
                Kit.Add<SObjectParticleGroup>(logic, "particle_list", particles);
                Kit.Add<SGUID>(logic, "UniqueId", "animal-guid-1");
                SAnimalData data = ScriptableObject.CreateInstance<SAnimalData>();
                data.probability_patrol_after_idle = 100f;
                animal = Kit.Add<SAIBasicAnimal>(logic, "animal_data", data);
                animal.asset_fruit = _fruit;
                animal.OnChangeState = new UnityEvent();
            });
            return animal;
        }

        static SObjectParticleSingle Particle(string _name, Transform _parent)
        {
            GameObject go = Kit.Go(_name, _parent);
            go.AddComponent<ParticleSystem>();
            return Kit.Add<SObjectParticleSingle>(go, "name", _name);
        }

        // J32: a wild animal wanders, flees a player who comes at it, comes for its fruit when the
        // player holds it; fed from the hand it is tamed (achievement, saved by its GUID) and then
        // follows the player and can be petted.
        [Fact]
        public void AnAnimalWandersFleesIsTamedByItsFruitFollowsAndIsPetted()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                ObjectAsset fruit = ScriptableObject.CreateInstance<ObjectAsset>();
                fruit.obj = new Inventory.ObjectInventory();
                fruit.obj.fruit_emoji = "Apple";
                SAIBasicAnimal animal = PlaceAnimal(player.position - player.forward * 5f, fruit);
                List<SAiBaseState.AI_STATE> states = new List<SAiBaseState.AI_STATE>();
                run.Type("wait 0.1");
                animal.OnChangeState.AddListener(() => states.Add(animal.MyStateEnum));
                Vector3 start = animal.transform.position;

                run.Type("wait 2");
                Assert.Contains(SAiBaseState.AI_STATE.PATROL, states);
                Assert.True(Vector3.Distance(start, animal.transform.position) > 0.5f);

                animal.transform.parent.position = player.position - player.forward * 2.5f;
                run.Type("axis KeyboardVerticalMove -1", "wait 1", "axis KeyboardVerticalMove 0", "wait 2");
                Assert.Contains(SAiBaseState.AI_STATE.FLEE, states);

                // The player takes the fruit in hand.
                fruit.obj.linked_obj = Host.Asset(() => new GameObject("Fruit").AddComponent<BEFruit>().gameObject);
                Singleton.Instance.CharacterManager.EquipManager.EquipObject(fruit);
                animal.transform.parent.position = player.position - player.forward * 1.2f;
                run.Type("wait 0.5");
                Assert.Equal(SAiBaseState.AI_STATE.GO_PLAYER_FRUIT, animal.MyStateEnum);
                run.Type("tap E", "wait 2");
                Assert.True(animal.IsDomesticated);
                Assert.Contains(SAiBaseState.AI_STATE.EATING, states);
                Assert.Equal(1, SAchievementsManager.AnimalsFed);
                Assert.Contains(UnityEngine.Analytics.Analytics.SentEvents, e => e.Key == "PetAnimal");

                Singleton.Instance.ActualArchipelago.SaveElement();
                SAnimalSaveData saved = (SAnimalSaveData)Singleton.Instance.ActualArchipelago.GetSaveDataFromGUID("animal-guid-1");
                Assert.True(saved.is_domesticated && saved.stat_feed);

                run.Type("axis KeyboardVerticalMove 1", "wait 0.5", "axis KeyboardVerticalMove 0", "wait 2");
                Assert.Contains(SAiBaseState.AI_STATE.FOLLOW_PLAYER, states);
                Assert.Contains(animal, Singleton.Instance.AnimalGroupManager.animal_queue);

                // Beside the player, holding the use key pets it.
                run.Type("press E", "wait 2", "release E", "wait 0.2");
                Assert.Contains(SAiBaseState.AI_STATE.PET, states);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
