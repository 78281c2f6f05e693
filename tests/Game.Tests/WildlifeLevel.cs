// Level parts for the wild animals that sit in levels, set up on top of the game scene as a
// level holds them: the mole's holes on the first island (its SIslandMoleManager is the one every
// island carries), a dock on the sea and a fish event by it, a dolphin escort on the boat's way (with
// the special events' manager that a level with such events holds) and a flock of seagulls.
using System.Collections.Generic;
using Start;
using UnityEngine;

namespace Game.Tests
{
    static class WildlifeLevel
    {
        /// <summary>
        /// Mole holes under the first island's custom objects. Each holds the mole's animator, its
        /// player detection (the code's default range, 2), its love particles, its data (a mole,
        /// petted for the data's default time) and, below, the pet interaction with its trigger (on
        /// the trigger layer, as the fish's; radius 1.5, a chosen value: the player's reach touches
        /// it from beside the hole). The first island's top is about 40 units across, at height 10.
        /// </summary>
        internal static SMoleHole[] PlaceMoleHoles(params Vector3[] _positions)
        {
            SMoleHole[] holes = new SMoleHole[_positions.Length];
            for (int i = 0; i < holes.Length; i++)
            {
                holes[i] = BuildMoleHole(_positions[i]);
            }
            // The island's manager lists its holes once, as it starts in a level.
            GameObject.Find("island_intro_01").GetComponent<SIslandMoleManager>().RefreshListMolesHoles();
            return holes;
        }

        static SMoleHole BuildMoleHole(Vector3 _pos)
        {
            Transform custom = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>().parent_custom_objects.transform;
            SMoleHole hole = null;
            Host.Build(() =>
            {
                GameObject go = Kit.Go("MoleHole", custom);
                go.transform.position = _pos;
                go.AddComponent<Animator>();
                go.AddComponent<SAIPlayerDetection>();
                GameObject love = Kit.Go("love", go.transform);
                SAnimalData data = ScriptableObject.CreateInstance<SAnimalData>();
                data.animal_type = SAnimalData.ANIMALTYPE.MOLE;
                hole = Kit.Add<SMoleHole>(go, "animal_data", data, "love_particles", love.AddComponent<ParticleSystem>());
                GameObject interaction = Kit.Go("MoleInteraction", go.transform);
                interaction.layer = LayerMask.NameToLayer("TriggerCollider");
                SphereCollider trigger = interaction.AddComponent<SphereCollider>();
                trigger.isTrigger = true;
                trigger.radius = 1.5f;
                interaction.AddComponent<SIOMoleInteracion>();
            });
            return hole;
        }

        /// <summary>
        /// The player's arrival on the first island, as its mole manager hears of it when the player
        /// lands (the holes here come after the landing): the mole shows in the first free hole. As in
        /// a level, the holes have been up for their unblock routine's 0.75 s before this.
        /// </summary>
        internal static void MolesSeePlayerArrive()
        {
            GameObject.Find("island_intro_01").GetComponent<SIslandMoleManager>().PlayerChangeIsland();
        }

        /// <summary>A block of island terrain between two corners (a dock, a shore).</summary>
        internal static GameObject PlaceGround(Vector3 _min, Vector3 _max)
        {
            GameObject ground = null;
            Host.Build(() =>
            {
                ground = Kit.Go("Ground");
                ground.layer = LayerMask.NameToLayer("IslandTerrain");
                ground.transform.position = (_min + _max) / 2f;
                ground.AddComponent<BoxCollider>().size = _max - _min;
            });
            return ground;
        }

        /// <summary>
        /// A fish event: its trigger (a 4-unit box, a chosen size) where the player walks by, the
        /// fish's spawn pose in the water (its first child) and the puffer fish prefab it raises, in
        /// the LOOK flow (it rises, looks at the player, can be petted, and dives after the code's
        /// default 5 s).
        /// </summary>
        internal static SFishEvent PlaceFishEvent(Vector3 _trigger, Vector3 _spawn)
        {
            SFishEvent fish = null;
            Host.Build(() =>
            {
                GameObject go = Kit.Go("FishEvent");
                go.transform.position = _trigger;
                Kit.Go("FishStart", go.transform).transform.position = _spawn;
                BoxCollider trigger = go.AddComponent<BoxCollider>();
                trigger.isTrigger = true;
                trigger.size = new Vector3(4f, 4f, 4f);
                go.AddComponent<SBasicTrigger>();
                fish = Kit.Add<SFishEvent>(go, "animal_prefab", PufferFish(), "animation_type", SFishEvent.ANIM_TYPE.LOOK);
            });
            return fish;
        }

        /// <summary>
        /// The puffer fish: three skins (children 0 to 2, the first with its mesh), the helper body
        /// whose height marks the splashes, and an animator whose clips the event times itself by.
        /// The clips are art we don't have: 1 s to rise is a chosen value; the dive takes 4 s, since
        /// the touch frees the player 4 s after it from a routine on the fish, which the dive's end
        /// destroys (0.5 s after the touch plus the clip), so the code implies a dive of at least
        /// 3.5 s.
        /// </summary>
        static GameObject PufferFish()
        {
            return Host.Asset(() =>
            {
                GameObject go = new GameObject("puffer_fish");
                for (int i = 1; i <= 3; i++)
                {
                    GameObject skin = Kit.Go("puffer_fish_skin_" + i, go.transform);
                    skin.AddComponent<SkinnedMeshRenderer>();
                }
                Kit.Go("puffer_fish_helper_body", go.transform);
                go.AddComponent<Animator>().runtimeAnimatorController = RuntimeAnimatorController.Create("puffer_fish", null, null, new[]
                {
                    new KeyValuePair<string, float>("puffer_fish_go_up", 1f),
                    new KeyValuePair<string, float>("puffer_fish_go_down", 4f),
                });
                return go;
            });
        }

        /// <summary>
        /// A dolphin escort event: its trigger across the boat's way (a chosen size, 4 wide and 60
        /// across) and its dolphin where it waits, with the code's default speeds; the events'
        /// manager is added with the first event.
        /// </summary>
        internal static SSpecialEventDolphin PlaceDolphinEvent(Vector3 _trigger, Vector3 _dolphin)
        {
            SSpecialEventDolphin escort = null;
            Host.Build(() =>
            {
                if (Object.FindObjectOfType<SSpecialEventManager>() == null)
                {
                    Kit.Add<SSpecialEventManager>(Kit.Go("SpecialEventManager"));
                }
                GameObject dolphin = Kit.Go("Dolphin");
                dolphin.transform.position = _dolphin;
                dolphin.AddComponent<SDolphinBehaviour>();
                GameObject go = Kit.Go("DolphinEvent");
                go.transform.position = _trigger;
                BoxCollider trigger = go.AddComponent<BoxCollider>();
                trigger.isTrigger = true;
                trigger.size = new Vector3(4f, 20f, 60f);
                escort = Kit.Add<SSpecialEventDolphin>(go, "creature", dolphin);
            });
            return escort;
        }

        /// <summary>
        /// A flock of seagulls under one parent, spread a few units apart around a point: the first
        /// wanders and leads, the others follow it. Each steers by the code's default steer data; its
        /// height is kept under 30 (a chosen ceiling over the first island) and it turns toward its
        /// way at 180 degrees a second (a chosen value; the code's default of 0 would never turn it).
        /// </summary>
        internal static SSeagullSteer[] PlaceSeagulls(Vector3 _center, int _count)
        {
            SSeagullSteer[] gulls = new SSeagullSteer[_count];
            Host.Build(() =>
            {
                Transform flock = Kit.Go("Seagulls").transform;
                SSteerData data = ScriptableObject.CreateInstance<SSteerData>();
                for (int i = 0; i < _count; i++)
                {
                    GameObject gull = Kit.Go("Seagull" + i, flock);
                    gull.transform.position = _center + new Vector3(3f * i, 0f, -2f * i);
                    Kit.Add<SSteerLogic>(gull, "steer_data", data);
                    gulls[i] = Kit.Add<SSeagullSteer>(gull, "clamp_height", true, "MAX_HEIGHT_ALLOWED", 30f,
                        "speed_rotate", 180f, "do_wander", i == 0, "leader", i == 0 ? null : gulls[0]);
                    // Its model: the flight clip's event (each 2 s, a chosen length) opens the beak.
                    GameObject model = Kit.Go("model", gull.transform);
                    model.AddComponent<Animator>();
                    model.AddComponent<SAnimationEventLinker>();
                    model.AddComponent<SSeagullBeakSound>();
                    Kit.Add<AnimationClipEvent>(model, "clip_length", 2f, "function_name", "EventInvoke", "loop", true);
                }
            });
            return gulls;
        }
    }
}
