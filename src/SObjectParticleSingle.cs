using UnityEngine;
using System.Collections;

public class SObjectParticleSingle : MonoBehaviour
{
	private ParticleSystem my_particle_system;
	[SerializeField] private string name = string.Empty;

    /*
     * Name: +sleep_after_seconds
     * Description: Inform sleep duration after particle stopped and no longer need the gameobject...
     * date: May 31, 2016
     */
    [SerializeField] private float sleep_after_seconds = 3f;

	IEnumerator life_time_coroutine;
	IEnumerator stop_coroutine;

    /*
     * Name: +destroy_particle_when_stopped
     * Description: Destroyes the gameobject automatically after particle stopped...
     * date: May 31, 2016
     */
	bool destroy_particle_when_stopped;

    /*
     * Name: +play_after_enable
     * Description: Plays the gameobject and particlef after enabled...
     * date: May 31, 2016
     */
    private bool play_after_enable;
	/// <summary>
	/// Group lookups match on this serialized name, not on the GameObject name.
	/// </summary>
	public string ParticleName{ get { return name; } }

	void Awake()
	{
        //Get Particle System Reference
		my_particle_system = GetComponent<ParticleSystem>();
	}

    /*
     * Name: +PlayParticle(bool _automatically_stop_particle = true, bool _destroy = false, bool _unparent_on_play = false, bool _play_after_enable = false)
     * Description: Plays particle with the following options(_automatically_stop_particle, _destroy, _unparent_on_play, _play_after_enable)...
     * date: May 31, 2016
     */
	public void PlayParticle(bool _automatically_stop_particle = true, bool _destroy = false, bool _unparent_on_play = false, bool _play_after_enable = false)
	{
		//Unparent ON particle play...
        if (_unparent_on_play)
        {
            // Moves up one level so the effect stays in place while the former parent moves; this
            // needs a parent to exist.
            transform.parent = transform.parent.parent;
        }

		gameObject.SetActive(true);

		//Get Particle Component
		if(my_particle_system == null)
		{
			my_particle_system = GetComponent<ParticleSystem>();
		}

		// Stop before Play restarts the effect from the beginning even if it was already playing.
		my_particle_system.Stop();
		my_particle_system.Play();

        //Play Particle and GameObject after enable...
        play_after_enable = _play_after_enable;

        // Cancels a pending automatic stop so that replaying restarts the full sleep_after_seconds
        // wait.
        if (life_time_coroutine != null)
        {
            StopCoroutine(life_time_coroutine);
            life_time_coroutine = null;
        }
        if (stop_coroutine != null)
        {
            StopCoroutine(stop_coroutine);
            stop_coroutine = null;
        }
		
        //Stop Particle and GameObject after specified duration...
		if(_automatically_stop_particle)
		{
			life_time_coroutine = ParticleLifeTime(_destroy);
			StartCoroutine(life_time_coroutine);
		}
	}
	
	private IEnumerator ParticleLifeTime(bool _destroy = false)
	{
		yield return new WaitForSeconds(sleep_after_seconds);
		// Stops the particle and deactivates the object right after the wait, unlike
		// StopWithRoutine which stops emission first.
		StopParticle(_destroy);
	}

    /*
     * Name: +StopParticle(bool _destroy = false)
     * Description: Basic stop method with the following options(_destroy)...
     * date: May 31, 2016
     */
	public void StopParticle(bool _destroy = false)
	{
        //stops particle
        destroy_particle_when_stopped = _destroy;
		if (my_particle_system != null)
		{
			my_particle_system.Stop();
		}

        // Deactivation and destroy happen at once, so emitted particles vanish immediately instead
        // of fading out.
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }

        if (destroy_particle_when_stopped)
        {
            Destroy(gameObject);
        }
	}

    /*
     * Name: +StopWithRoutine(bool _destroy = false)
     * Description: Stops the gameobject after individual sleep time with the following options(_destroy)...
     * date: May 31, 2016
     */
    public void StopWithRoutine(bool _destroy = false)
    {
        // Coroutines cannot start on an inactive object, so an already hidden effect is left as it
        // is.
        if (!gameObject.activeInHierarchy)
            return;


        destroy_particle_when_stopped = _destroy;
        // Emission stops now while the object stays active, letting live particles finish before
        // it is hidden.
        my_particle_system.Stop();

        //This purpose is to stop the gameobject after its individual sleep time.
        if (stop_coroutine != null)
        {
            StopCoroutine(stop_coroutine);
            stop_coroutine = null;
        }

        stop_coroutine = DeactivateParticleRoutine();
        StartCoroutine(stop_coroutine);
    }

    private IEnumerator DeactivateParticleRoutine()
    {
        yield return new WaitForSeconds(sleep_after_seconds);
        gameObject.SetActive(false);
        if (destroy_particle_when_stopped)
        {
            Destroy(gameObject);
        }
    }

    /*
     * Name: +OnEnable()
     * Description: Play particle and enable gameobject if (play_after_enable == true)...
     * date: May 31, 2016
     */
    private void OnEnable()
    {
        // play_after_enable is set only by PlayParticle, so enabling before any play call does
        // nothing.
        if (Application.isPlaying && play_after_enable == true)
        {
            gameObject.SetActive(true);

            //Get Particle Component
            if (my_particle_system == null)
            {
                my_particle_system = GetComponent<ParticleSystem>();
            }

            my_particle_system.Stop();
            my_particle_system.Play();
        }
    }
}
