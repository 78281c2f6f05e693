/*
 * SParticlesSpawner adds this to pooled particle objects. Once the system's main duration has
 * passed in game time, it stops the system and deactivates the object so the pool can reuse it.
 */
using UnityEngine;
using System.Collections;

public class SParticleDeactivate : MonoBehaviour 
{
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
        // Duration is read once, so changing it during playback does not change this countdown.
        float count_down_time = particle_system.main.duration;
        
        while (true)
        {
            current_time += Time.deltaTime;

            if (current_time >= count_down_time)
            {
                particle_system.Stop();
                gameObject.SetActive(false);
                break;
            }

            yield return null;
        }
    }
}
