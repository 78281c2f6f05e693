/*
 * Hides and reveals the boxes of one island with particle effects. Start creates a container
 * object under the island's custom objects and prewarms six particle pools, one each for box,
 * bridge tile and bridge main effects, vanishing and appearing. VanishBoxes and UnvanishBoxes flag
 * every box and spawn one effect per active box. After a delay they switch box renderers and
 * carrying off or on, and the vanished field lets a later call cancel an earlier pending switch.
 */
using UnityEngine;
using System.Collections;

public class SIslandBoxesVanish : MonoBehaviour {

	PoolManager<SSimplePooleableParticle> pool_particles_box_vanish = new PoolManager<SSimplePooleableParticle>();
	PoolManager<SSimplePooleableParticle> pool_particles_box_appear = new PoolManager<SSimplePooleableParticle>();
	PoolManager<SSimplePooleableParticle> pool_particles_bridge_tile_vanish = new PoolManager<SSimplePooleableParticle>();
	PoolManager<SSimplePooleableParticle> pool_particles_bridge_tile_appear = new PoolManager<SSimplePooleableParticle>();
	PoolManager<SSimplePooleableParticle> pool_particles_bridge_main_appear = new PoolManager<SSimplePooleableParticle>();
	PoolManager<SSimplePooleableParticle> pool_particles_bridge_main_vanish = new PoolManager<SSimplePooleableParticle>();
	
	GameObject appear_box_particle;
	GameObject vanish_box_particle;
	GameObject appear_bridge_tile_particle;
	GameObject vanish_bridge_tile_particle;
	GameObject appear_box_bridge_particle;
	GameObject vanish_box_bridge_particle;

	GameObject vanish_particle;
	IEnumerator vanish_routine;
	
	/// <summary>
	/// Latest requested state; each routine applies its renderer change only if this still matches
	/// after its wait.
	/// </summary>
	bool vanished;


	// Use this for initialization
	void Start () 
	{
		// Container for all pooled particles; it stays at the scene root when there is no
		// IslandGenerator.
		vanish_particle = new GameObject("vanish_particle_pool");

		if (GetComponent<IslandGenerator>() != null)
		{
			vanish_particle.transform.SetParent(GetComponent<IslandGenerator>().parent_custom_objects.transform);
		}
		
		LoadParticles();
	}
	
	public void Update () {
	
	}

	/// <summary>
	/// Loads the six prefabs from Resources and makes 10 box copies and 5 of each bridge effect per
	/// direction, all inactive and parented to the container. Each copy gets its index appended to
	/// its name, so the fourth box vanish copy ends in _3.
	/// </summary>
	void LoadParticles()
	{


		vanish_box_particle = Resources.Load("VanishParticles/box_vanish_system") as GameObject;
		vanish_bridge_tile_particle = Resources.Load("VanishParticles/box_bridge_tile_vanish_system") as GameObject;
		vanish_box_bridge_particle = Resources.Load("VanishParticles/box_bridge_main_vanish_system") as GameObject;

		appear_box_particle = Resources.Load("VanishParticles/box_appear_system") as GameObject;
		appear_bridge_tile_particle = Resources.Load("VanishParticles/box_bridge_tile_appear_system") as GameObject;
		appear_box_bridge_particle = Resources.Load("VanishParticles/box_bridge_main_appear_system") as GameObject;


		pool_particles_box_vanish.ClearAll();
		for (int i = 0; i < 10; i++)
		{
			GameObject particle = Instantiate(vanish_box_particle);
			particle.name = particle.name +"_"+i;
			pool_particles_box_vanish.Add(particle.GetComponent<SSimplePooleableParticle>());
			particle.SetActive(false);
			particle.transform.SetParent(vanish_particle.transform);
		}

		pool_particles_bridge_tile_vanish.ClearAll();
		for (int i = 0; i < 5; i++)
		{
			GameObject particle = Instantiate(vanish_bridge_tile_particle);
			particle.name = particle.name +"_"+i;
			pool_particles_bridge_tile_vanish.Add(particle.GetComponent<SSimplePooleableParticle>());
			particle.SetActive(false);
			particle.transform.SetParent(vanish_particle.transform);
		}

		for (int i = 0; i < 5; i++)
		{
			GameObject particle = Instantiate(vanish_box_bridge_particle);
			particle.name = particle.name +"_"+i;
			pool_particles_bridge_main_vanish.Add(particle.GetComponent<SSimplePooleableParticle>());
			particle.SetActive(false);
			particle.transform.SetParent(vanish_particle.transform);
		}
		
		for (int i = 0; i < 10; i++)
		{
			GameObject particle = Instantiate(appear_box_particle);
			particle.name = particle.name +"_"+i;
			pool_particles_box_appear.Add(particle.GetComponent<SSimplePooleableParticle>());
			particle.SetActive(false);
			particle.transform.SetParent(vanish_particle.transform);
		}

		for (int i = 0; i < 5; i++)
		{
			GameObject particle = Instantiate(appear_bridge_tile_particle);
			particle.name = particle.name +"_"+i;
			pool_particles_bridge_tile_appear.Add(particle.GetComponent<SSimplePooleableParticle>());
			particle.SetActive(false);
			particle.transform.SetParent(vanish_particle.transform);
		}

		for (int i = 0; i < 5; i++)
		{
			GameObject particle = Instantiate(appear_box_bridge_particle);
			particle.name = particle.name +"_"+i;
			pool_particles_bridge_main_appear.Add(particle.GetComponent<SSimplePooleableParticle>());
			particle.SetActive(false);
			particle.transform.SetParent(vanish_particle.transform);
		}
	}
	/// <summary>
	/// The flag is set before the routine starts so its check after the wait sees it.
	/// SetVanishPropertyInBoxes marks all boxes at once, inactive ones included, while renderers
	/// are hidden only after 0.05 seconds.
	/// </summary>
	public void VanishBoxes()
	{
		Debug.Log("Vanishing boxes in Island "+transform.name);
		vanished = true;
		pool_particles_box_vanish.FreeAll();
		pool_particles_bridge_tile_vanish.FreeAll();
		pool_particles_bridge_main_vanish.FreeAll();


		vanish_routine = VanishParticleLogicRoutine();

		StartCoroutine(vanish_routine);
		SetVanishPropertyInBoxes(true);

	}
	/// <summary>
	/// Mirror of VanishBoxes using the appear pools; renderers come back after 0.85 seconds if no
	/// vanish was requested in between.
	/// </summary>
	public void UnvanishBoxes()
	{
		Debug.Log("Unvanishing boxes in Island "+transform.name);
		vanished = false;
		pool_particles_box_appear.FreeAll();
		pool_particles_bridge_tile_appear.FreeAll();
		pool_particles_bridge_main_appear.FreeAll();

		vanish_routine = AppearParticleLogicRoutine();
		StartCoroutine(vanish_routine);

		SetVanishPropertyInBoxes(false);
	}

	void SetVanishPropertyInBoxes(bool _value)
	{
		SBaseBox[] list_boxes_with_particles = GetComponentsInChildren<SBaseBox>(true);

		for (int i = 0; i <list_boxes_with_particles.Length; i++)
		{
			list_boxes_with_particles[i].IsVanished = _value;
		}
		
	}
	/// <summary>
	/// Toggles every renderer under each box, inactive boxes included, along with the box's
	/// carriable interaction, then calls ForceRefresh on the world interaction.
	/// </summary>
	void SetRendererAsValue(bool _value)
	{
		SBaseBox[] list_boxes_with_particles = GetComponentsInChildren<SBaseBox>(true);
		
		for (int i = 0; i <list_boxes_with_particles.Length; i++)
		{
			Renderer[] list_rends = list_boxes_with_particles[i].GetComponentsInChildren<Renderer>();
			IOCarriableObject carriable = list_boxes_with_particles[i].GetComponentInChildren<IOCarriableObject>();
			if (carriable != null)
			{
				carriable.CanInteract = _value;
			}
			for(int x = 0; x <list_rends.Length;x++)
			{
				list_rends[x].enabled = _value;
				
			}
			
		}

		Singleton.Instance.WorldInteraction.ForceRefresh(true);
	}

	IEnumerator VanishParticleLogicRoutine()
	{
		// Only active boxes get particles, since includeInactive is not passed here.
		SBaseBox[] list_boxes_with_particles = GetComponentsInChildren<SBaseBox>();
		for (int i = 0; i <list_boxes_with_particles.Length; i++)
		{
			// Bridge boxes get two effects: the main one at the box and a tile one at the first
			// child of the bridge tile, scaled to the tile's local scale. Other boxes get a single
			// box effect at their own pose.
			if ((list_boxes_with_particles[i] as SBridgeBoxLogic) != null)
			{
				pool_particles_bridge_main_vanish.InstantiateObject(
					list_boxes_with_particles[i].transform.position,
					 list_boxes_with_particles[i].transform.rotation );

				SBridgeBoxLogic bridge = list_boxes_with_particles[i] as SBridgeBoxLogic;

				SSimplePooleableParticle parti = pool_particles_bridge_tile_vanish.InstantiateObject(
					bridge.BridgeTile.transform.GetChild(0).transform.position,
					list_boxes_with_particles[i].transform.rotation );

				Vector3 new_scale = bridge.BridgeTile.transform.localScale;
				parti.transform.localScale = new_scale;
			}
			else
			{
				pool_particles_box_vanish.InstantiateObject(
					list_boxes_with_particles[i].transform.position,
					list_boxes_with_particles[i].transform.rotation );
			}
		}

		yield return new WaitForSeconds(0.05f);

		// Skips hiding when UnvanishBoxes ran during the wait.
		if (vanished == true)
		{
			SetRendererAsValue(false);
		}

		
	}
	IEnumerator AppearParticleLogicRoutine()
	{

		SBaseBox[] list_boxes_with_particles = GetComponentsInChildren<SBaseBox>();
		for (int i = 0; i <list_boxes_with_particles.Length; i++)
		{
			if ((list_boxes_with_particles[i] as SBridgeBoxLogic) != null)
			{
				pool_particles_bridge_main_appear.InstantiateObject(
					list_boxes_with_particles[i].transform.position,
					list_boxes_with_particles[i].transform.rotation );

				SBridgeBoxLogic bridge = list_boxes_with_particles[i] as SBridgeBoxLogic;

				SSimplePooleableParticle parti = pool_particles_bridge_tile_appear.InstantiateObject(
					bridge.BridgeTile.transform.GetChild(0).transform.position,
					list_boxes_with_particles[i].transform.rotation );

				Vector3 new_scale = bridge.BridgeTile.transform.localScale;
				parti.transform.localScale = new_scale;
			}
			else
			{
				pool_particles_box_appear.InstantiateObject(
					list_boxes_with_particles[i].transform.position,
					list_boxes_with_particles[i].transform.rotation );
			}
			
		}

		yield return new WaitForSeconds(0.85f);

		// Skips showing when VanishBoxes ran during the wait.
		if (vanished == false)
		{
			SetRendererAsValue(true);
		}
		
	}		
}
