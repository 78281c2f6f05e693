// Assets under Resources that the game scene's start-up loads and that carry components or references
// (prefabs and the ScriptableObjects that point at them), which the data folder cannot hold: the
// islands' vanish and appear particles, the mole data, and the intro camera's animator controller.
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
    public static class GameAssets
    {
        static readonly string[] VANISH_PARTICLES =
        {
            "box_vanish_system", "box_bridge_tile_vanish_system", "box_bridge_main_vanish_system",
            "box_appear_system", "box_bridge_tile_appear_system", "box_bridge_main_appear_system"
        };

        // The intro camera clip's length (SIntroManager waits for the clip whose name holds
        // "intro"); the clip itself is art we don't have, so this is a chosen value.
        public const float INTRO_LENGTH = 5f;

        public static void Register()
        {
            foreach (string name in VANISH_PARTICLES)
            {
                string n = name;
                Resources.Register("VanishParticles/" + n, () => Particle(n, true));
            }

            // The mole's data keeps its defaults; its ground trail is a particle prefab.
            Resources.Register("MoleData/MoleData", () =>
            {
                SMoleData data = ScriptableObject.CreateInstance<SMoleData>();
                data.name = "MoleData";
                data.prefab_particles_ground = Particle("mole_ground_system", false);
                return data;
            });

            Resources.Register("AnimControllers/SACIntroSequence", () => RuntimeAnimatorController.Create(
                "SACIntroSequence", null, null,
                new[] { new KeyValuePair<string, float>("intro_camera", INTRO_LENGTH) }));
        }

        /// <summary>A particle prefab, pooled by the game when it carries SSimplePooleableParticle.</summary>
        static GameObject Particle(string _name, bool _pooled)
        {
            return Host.Asset(() =>
            {
                GameObject go = new GameObject(_name);
                go.AddComponent<ParticleSystem>();
                if (_pooled) go.AddComponent<SSimplePooleableParticle>();
                return go;
            });
        }
    }
}
