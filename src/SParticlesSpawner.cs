/*
 * Pools splash particles for the character. Awake registers the spawner in Singleton. Start builds
 * ten inactive clones each of the step and dive prefabs under this object, then destroys the
 * templates. SpawnParticle reuses the first inactive clone of the matching pool and attaches
 * SParticleDeactivate, which deactivates it after its duration so it returns to the pool.
 * InstantiateParticles instead makes a one-off effect from Resources that destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class SParticlesSpawner : MonoBehaviour {
    SCharacterManager CharacterManager;
    GameObject water_step;
    GameObject dust_step;
    GameObject water_dive;

    /// <summary>
    /// FISH has no pool of its own and draws from the dive pool.
    /// </summary>
    public enum PARTICLE_TYPE { WATER_STEP,WATER_DIVE,FISH }

    int water_step_pool_size = 10;
    int water_dive_pool_size = 10;

    List<GameObject> water_step_pool = new List<GameObject>();
    List<GameObject> water_dive_pool = new List<GameObject>();

    float water_dive_height = 0.3f;

    void Awake()
    {
        Singleton.Instance.ParticleSpawner = this;
    }

    // Use this for initialization
    void Start () 
    {
        CharacterManager = Singleton.Instance.CharacterManager;

        // These templates, made through CharacterManager.InstantiatePrefab, are only cloned here
        // and are destroyed at the end of Start.
        water_step = CharacterManager.InstantiatePrefab((GameObject)Resources.Load("Particles/run_water_system"));
        water_dive = CharacterManager.InstantiatePrefab((GameObject)Resources.Load("Particles/water_in_system_270916"));

        for (int i = 0; i < water_dive_pool_size; i++)
        {
            GameObject go = Instantiate(water_dive);
            go.transform.parent = transform;
            go.SetActive(false);
            water_dive_pool.Add(go);
        }
        for (int i = 0; i < water_step_pool_size; i++)
        {
            GameObject go = Instantiate(water_step);
            go.transform.parent = transform;
            go.SetActive(false);
            water_step_pool.Add(go);
        }

        Destroy(water_step);
        Destroy(water_dive);
    }

    public void SpawnParticle(PARTICLE_TYPE _particle_type, Vector3 _position)
    {
        switch (_particle_type)
        {
            case PARTICLE_TYPE.WATER_STEP:

                // If all ten clones are active, the request is dropped and nothing spawns.
                foreach (GameObject go in water_step_pool)
                {
                    if (go.activeInHierarchy == false)
                    {
                        go.transform.position = _position;                        
                        go.SetActive(true);                        
                        go.GetComponent<ParticleSystem>().Play();
                        go.AddComponent<SParticleDeactivate>(); 
                        break;
                    }
                }
                break;

            case PARTICLE_TYPE.WATER_DIVE:

                foreach (GameObject go in water_dive_pool)
                {
                    if (go.activeInHierarchy == false)
                    {
                        // Dive splashes are pinned to water_dive_height: a hit at (3, -1, 5) plays
                        // at (3, 0.3, 5).
                        go.transform.position = new Vector3( _position.x, water_dive_height, _position.z);
                        go.SetActive(true);                        
                        go.GetComponent<ParticleSystem>().Play();
                        go.AddComponent<SParticleDeactivate>();
                        break;
                    }
                }
                break;



            case PARTICLE_TYPE.FISH:

                foreach (GameObject go in water_dive_pool)
                {
                    if (go.activeInHierarchy == false)
                    {
                        // Unlike WATER_DIVE, the fish splash keeps the given height.
                        go.transform.position = _position;
                        go.SetActive(true);
                        go.GetComponent<ParticleSystem>().Play();
                        go.AddComponent<SParticleDeactivate>();
                        break;
                    }
                }
                break;
        }
    }

    public void InstantiateParticles(string _particle_prefab_name, Vector3 _spawn_position)
    {
        // The prefab is loaded by name from Resources/Particles, so "splash" loads
        // "Particles/splash"; the clone is renamed "Zsplash", played, and given SParticleDestroy.
        GameObject particle_go = CharacterManager.InstantiatePrefab((GameObject)Resources.Load("Particles/" + _particle_prefab_name));

        if (particle_go != null)
        {
            particle_go.name = "Z" + _particle_prefab_name;

            particle_go.transform.position = _spawn_position;

            particle_go.GetComponent<ParticleSystem>().Play();
            particle_go.AddComponent<SParticleDestroy>();
        }
        else
        {
            Debug.LogError(_particle_prefab_name + "prefab not found in Resources/Particles folder");
        }
    }
}
