/*
 * Wraps the SObjectParticleSingle on the same object, registers the object on IntroManager at
 * Start and stops the particle. PlayRay and StopRay then let other code start and stop it.
 */
using UnityEngine;

public class SIntroIslandRay : MonoBehaviour
{
    private SObjectParticleSingle ray_particle;

    // Start is called before the first frame update
    void Start()
    {
        ray_particle = GetComponent<SObjectParticleSingle>();
        Singleton.Instance.IntroManager.IntroIslandRay = gameObject;
        ray_particle.StopParticle(false);
    }

    public void PlayRay()
    {
        ray_particle.PlayParticle(false, false, false, false);
    }

    public void StopRay()
    {
        ray_particle.StopWithRoutine(true);
    }
}
