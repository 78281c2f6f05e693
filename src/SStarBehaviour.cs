/*
 * Moves a star straight down from its spawn point, explodes it on reaching terrain and then
 * reveals the box assigned to it. A downward raycast at start fixes the height at which the star
 * explodes, and a trigger with the IslandTerrain layer can end the fall earlier. After the
 * explosion, a timed coroutine fires OnStarExplodeEvent, activates the box, plays its Scale
 * animation and finally destroys the star.
 */
using UnityEngine;
using System.Collections;

public class SStarBehaviour : MonoBehaviour 
{
    private IEnumerator move_particle_routine = null;

    [SerializeField]
    private float particle_fall_speed;
    private RaycastHit my_ray_hit = new RaycastHit();

    private bool collided = false;
    [SerializeField]
    private LayerMask collisiont_layer;
    /// <summary>
    /// This is the height that ends the fall. It stays Vector3.zero when the raycast hits nothing,
    /// so the star then falls to y 0.
    /// </summary>
    private Vector3 col_point;

    [SerializeField]
    private GameObject star_explosion_particle;
    private GameObject explode_particle;

    public UnityEngine.Events.UnityEvent OnStarExplodeEvent = new UnityEngine.Events.UnityEvent();

    public GameObject BoxToActivate { get; set; }
    private bool make_sound = true;
    public bool MakeSound { get { return make_sound; } set { make_sound = value; } }

	void Start () 
    {
        MoveParticle();
	}
	
    /// <summary>
    /// A particle collision can activate the box before the explosion does.
    /// </summary>
    void OnParticleCollision(GameObject _o)
    {

        if (BoxToActivate != null)
        {
            SBaseBox temp_box = BoxToActivate.GetComponentInChildren<SBaseBox>();
            if (temp_box != null)
            {
                temp_box.ActivateFromStarfall();
            }
            else
            {
                BoxToActivate.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Any running fall is stopped first so that two routines never move the star at once.
    /// </summary>
    private void MoveParticle()
    {
        if (move_particle_routine != null)
        {
            StopCoroutine(move_particle_routine);
            move_particle_routine = null;
        }

        LaunchRayCheckDistance();
        
        move_particle_routine = ParticleFallRoutine();
        StartCoroutine(move_particle_routine);

        if ( make_sound )
        {
            AkSoundEngine.PostEvent("EBoxFall", Singleton.Instance.CharacterController.gameObject);
        }
    }

    private void OnTriggerEnter(Collider _o)
    {
        if (_o.gameObject.layer == LayerMask.NameToLayer("IslandTerrain"))
        {
            collided = true;
        }
    }

    IEnumerator ParticleFallRoutine()
    {
        while(true)
        {
            transform.position += Vector3.down * particle_fall_speed * Time.deltaTime;

            // The checks run after a frame has passed, so the star always moves at least once
            // before it can explode.
            yield return null;

            if(collided)
            {
                ExplodeStar();
                break;
            }
            else
            {
                if(transform.position.y < col_point.y)
                {
                    ExplodeStar();
                    break;
                }
            }
        }
    }

    void LaunchRayCheckDistance()
    {
        // The ray looks at most 100 units down and hits only collisiont_layer.
        if(Physics.Raycast(transform.position, Vector3.down, out my_ray_hit, 100, collisiont_layer))
        {
            col_point = my_ray_hit.point;
        }
    }

    private void ExplodeStar()
    {
        // Without an explosion prefab, neither the box reveal nor the cleanup runs.
        if(star_explosion_particle != null)
        {
            explode_particle = Instantiate(star_explosion_particle, transform.position, Quaternion.identity);
            StartCoroutine(BoxAppear());
        }
        
    }

    IEnumerator BoxAppear()
    {
        OnStarExplodeEvent.Invoke();

        // Waits 0.15 s after the event before showing the box, then 2 s before removing the
        // Animator, which gives the Scale animation time to play.
        yield return new WaitForSeconds(0.15f);
        if (BoxToActivate != null)
        {
            SBaseBox temp_box = BoxToActivate.GetComponentInChildren<SBaseBox>();
            if (temp_box != null)
            {
                temp_box.ActivateFromStarfall();
            }
            else
            {
                BoxToActivate.SetActive(true);
            }

            if (BoxToActivate.GetComponent<Animator>() != null)
            {
                BoxToActivate.GetComponent<Animator>().SetTrigger("Scale");
            }
        }

        yield return new WaitForSeconds(2);
        if (BoxToActivate != null && BoxToActivate.GetComponent<Animator>() != null)
        {
            Destroy(BoxToActivate.GetComponent<Animator>());
        }
        Destroy(explode_particle);
        Destroy(gameObject);
    }

}
