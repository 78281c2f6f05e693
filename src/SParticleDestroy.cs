/*
 * Destroys its GameObject once the particle system's duration has elapsed in game time;
 * SParticlesSpawner.InstantiateParticles adds it to one-off effects.
 */
using UnityEngine;
using System.Collections;

public class SParticleDestroy : MonoBehaviour {

    ParticleSystem particle_system;

	// Use this for initialization
	void Start () 
    {
        if (GetComponent<ParticleSystem>() != null)
        {
            particle_system = GetComponent<ParticleSystem>();
        }
        else
        {
            Debug.LogError("Particle system not found");
        }
        StartCoroutine(DestroyParticle());
	}

    IEnumerator DestroyParticle()
    {
        float current_time = 0;
        // Read once at the start: a 2-second system is destroyed on the first frame where the
        // summed deltaTime reaches 2.
        float count_down_time = particle_system.duration;
        
        while (true)
        {
            current_time += Time.deltaTime;

            if (current_time >= count_down_time)
            {
                Destroy(gameObject);
                break;
            }

            yield return null;
        }
    }

}
