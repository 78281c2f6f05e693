using System.Collections.Generic;
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    public class AnimalTests
    {
        /// <summary>
        /// An animal as a level holds one, on the first island: its body (Rigidbody on a capsule, A* Seeker,
        /// SAIBaseMovement) with the animated mesh, and under it the logic with its detection, its
        /// particles and its GUID. The idle clip's end (an animation event, at each loop while its state plays) asks the logic to evaluate.
        /// </summary>
        internal static SAIBasicAnimal PlaceAnimal(Vector3 _pos, ObjectAsset _fruit, string _guid = "animal-guid-1")
        {
            Transform custom = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>().parent_custom_objects.transform;
            SAIBasicAnimal animal = null;
            Host.Build(() =>
            {
                GameObject root = Kit.Go("Animal", custom);
                root.transform.position = _pos;
                root.AddComponent<Rigidbody>();
                CapsuleCollider body_collider = root.AddComponent<CapsuleCollider>();
                body_collider.center = new Vector3(0f, 0.5f, 0f);
                body_collider.radius = 0.3f;
                body_collider.height = 1f;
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
                Kit.Add<AnimationClipEvent>(body, "clip_length", 1f, "function_name", "IdleFinished", "loop", true, "state", "Idle");
                GameObject logic = Kit.Go("AnimalLogic", root.transform);
                logic.AddComponent<SAIPlayerDetection>();
                logic.AddComponent<SAIObjectDetection>();
                List<SObjectParticleSingle> particles = new List<SObjectParticleSingle>
                {
                    Particle("love", logic.transform),
                    Particle("eat", logic.transform),
                };
                Kit.Add<SObjectParticleGroup>(logic, "particle_list", particles);
                Kit.Add<SGUID>(logic, "UniqueId", _guid);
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

        /// <summary>
        /// An animal whose fruit is an apple, 5 behind the player; once it has started (0.1 s later)
        /// each state it changes to is added to _states.
        /// </summary>
        static SAIBasicAnimal PlaceAppleAnimal(GameRun _run, out List<SAiBaseState.AI_STATE> _states)
        {
            Transform player = Singleton.Instance.CharacterController.transform;
            ObjectAsset fruit = ScriptableObject.CreateInstance<ObjectAsset>();
            fruit.obj = new Inventory.ObjectInventory();
            fruit.obj.fruit_emoji = "Apple";
            SAIBasicAnimal animal = PlaceAnimal(player.position - player.forward * 5f, fruit);
            List<SAiBaseState.AI_STATE> states = new List<SAiBaseState.AI_STATE>();
            _run.Type("wait 0.1");
            animal.OnChangeState.AddListener(() => states.Add(animal.MyStateEnum));
            _states = states;
            return animal;
        }

        // A turtle on the island hides in its shell when the player runs by within its range
        // (3, as a level sets it) and comes out a few seconds after the player has gone.
        [Fact]
        public void ATurtleHidesFromARunningPlayerAndComesOutAfter()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                Transform custom = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>().parent_custom_objects.transform;
                GameObject particles = null;
                Host.Build(() =>
                {
                    GameObject turtle = Kit.Go("Turtle", custom);
                    turtle.transform.position = player.position + player.forward * 4f;
                    turtle.AddComponent<Animator>();
                    Kit.Add<SAIPlayerDetection>(turtle, "range_player", 3f);
                    particles = Kit.Go("bubbles", turtle.transform);
                    particles.AddComponent<ParticleSystem>();
                    Kit.Add<SAIStaticTurtle>(turtle, "animal_data", ScriptableObject.CreateInstance<SAnimalData>());
                });
                run.Type("axis KeyboardVerticalMove 1", "wait 1");
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "ETurtleIn");
                Assert.False(particles.activeSelf);
                run.Type("wait 1", "axis KeyboardVerticalMove 0", "wait 3.5");
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "ETurtleOut");
                Assert.True(particles.activeSelf);
                Assert.Empty(Host.Exceptions);
            }
        }

        // An animal on the island, in the guitar's range, gathers round the player on the
        // GetAroundMe song (Left, Up, Right, Down) while it is played, and dances on the Dancing song
        // (Right, Right, Left, Left), a while after the music stops too. A chord sounds per bar (2 s)
        // and the animal joins in within a second of the song's last chord.
        [Fact]
        public void AnimalsGatherRoundOnOneSongAndDanceOnAnother()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Inventory.InventoryManager inventory = Singleton.Instance.InventoryManager;
                inventory.AddObjectToInventory(((ObjectAsset)Kit.GetField(inventory, "guitar_asset")).obj);
                SAIBasicAnimal animal = PlaceAppleAnimal(run, out _);
                // It idles where it stands, to the player's left, clear of the player on its way to its place.
                Transform player = Singleton.Instance.CharacterController.transform;
                animal.AnimalData.probability_patrol_after_idle = 0f;
                animal.transform.parent.position += player.right * -2f + player.forward * 7f;

                run.Type("tap Alpha2", "wait 0.5", "press Mouse1", "wait 0.3",
                    "axis KeyboardHorizontalMove -1", "wait 0.5",
                    "axis KeyboardHorizontalMove 0", "axis KeyboardVerticalMove 1", "wait 2",
                    "axis KeyboardVerticalMove 0", "axis KeyboardHorizontalMove 1", "wait 2",
                    "axis KeyboardHorizontalMove 0", "axis KeyboardVerticalMove -1", "wait 2",
                    "axis KeyboardVerticalMove 0", "axis KeyboardHorizontalMove -1", "wait 2");
                Assert.Equal(SAiBaseState.AI_STATE.GET_AROUND_SONG, animal.MyStateEnum);
                Assert.True(Singleton.Instance.AnimalGroupManager.positions_around_player.ContainsValue(animal.gameObject));
                // It walks to the place it took.
                Vector3 place = Singleton.Instance.AnimalGroupManager.positions_around_player.First(p => p.Value == animal.gameObject).Key;
                run.Type("wait 1");
                Assert.True(Vector3.Distance(place, animal.transform.position) < 0.5f);
                run.Type("axis KeyboardHorizontalMove 0", "release Mouse1", "wait 0.5");
                Assert.Equal(SAiBaseState.AI_STATE.IDLE, animal.MyStateEnum);

                run.Type("press Mouse1", "wait 0.3", "axis KeyboardHorizontalMove 1", "wait 2.5",
                    "axis KeyboardHorizontalMove -1", "wait 4.7");
                Assert.Equal(SAiBaseState.AI_STATE.DANCING_SONG, animal.MyStateEnum);
                Assert.DoesNotContain("is not a valid emoji", run.Log);
                run.Type("axis KeyboardHorizontalMove 0", "release Mouse1", "wait 1");
                Assert.Equal(SAiBaseState.AI_STATE.DANCING_SONG, animal.MyStateEnum);
                run.Type("wait 3");
                Assert.Equal(SAiBaseState.AI_STATE.IDLE, animal.MyStateEnum);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A wild animal wanders, flees a player who comes at it, comes for its fruit when the
        // player holds it; fed from the hand it is tamed (achievement, saved by its GUID) and then
        // follows the player and can be petted.
        [Fact]
        public void AnAnimalWandersFleesIsTamedByItsFruitFollowsAndIsPetted()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                SAIBasicAnimal animal = PlaceAppleAnimal(run, out List<SAiBaseState.AI_STATE> states);
                ObjectAsset fruit = animal.asset_fruit;
                Vector3 start = animal.transform.position;
                // Its pace on the island's wide top, as its level's data sets it: a patrol leg, and a
                // flight, goes to a random spot up to 15 m away (SAIBasicPatrol's radius, SAiBasicFlee's
                // longest flight, which the island's top allows), so at 20 m/s even the longest leg
                // takes under a second: two legs in 3 s, and a flight over well before the fruit.
                animal.AnimalData.speed_patrol = 20f;
                animal.AnimalData.speed_flee = 20f;

                // It wanders on, leg after leg: the idle clip's end comes each time the clip plays again.
                run.Type("wait 3");
                Assert.True(states.FindAll(s => s == SAiBaseState.AI_STATE.PATROL).Count > 1);
                Assert.True(Vector3.Distance(start, animal.transform.position) > 0.5f);

                animal.transform.parent.position = player.position - player.forward * 2.5f;
                run.Type("axis KeyboardVerticalMove -1", "wait 1", "axis KeyboardVerticalMove 0", "wait 2");
                Assert.Contains(SAiBaseState.AI_STATE.FLEE, states);
                Assert.DoesNotContain("is not a valid emoji", run.Log);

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
