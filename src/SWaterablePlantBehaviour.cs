/*
 * A waterable plant that starts withered, with lowered material tone and saturation and a random
 * uniform scale, and blooms when watered. It becomes selected once the player is within watering
 * range. While it is selected, facing it with the can in use starts GrowPlant, which advances the
 * open animation and blends the materials back toward their stored values, then sets BLOOMING and
 * reports the mission part. Passing it fast at close range destroys it and reports the part as
 * failed. Groups grow it through ForceGrow. The animator, skinned mesh and destroyed root are all
 * found from the parent transform.
 */
using UnityEngine;
using System.Collections;

public class SWaterablePlantBehaviour : MonoBehaviour, SISaveOnlyGUID {
	
	public enum PLANTSTATE {WITHERED, BLOOMING}
	private PLANTSTATE current_plant_state;
	
	private SCharacterController player;
	
	[SerializeField]
	private float grow_amount_scale_min = 1,grow_amount_scale_max = 2,initial_mat_tone = 0.15f,initial_mat_saturation=1;
	private SkinnedMeshRenderer my_mesh_renderer;
	private Material[] material_list;
	/// <summary>
	/// Each material's own _Tone and _Saturation, read before they are overwritten; growth blends
	/// back toward these, indexed like material_list.
	/// </summary>
	private float[] material_tone_list,material_saturation_list;
	
	private SObjectParticleGroup particle_group;
	private SObjectParticleSingle destroy_particle,star_particle;

	[SerializeField]
	private MISSION_TYPES my_mission_type;
	[SerializeField]
	private SSideMissionMain my_mission;
	private SSideMissionPart my_mission_part;

	private Animator plant_animator;
	private AnimationClip anim_clip,destroy_anim_clip;
	/// <summary>
	/// time_for_plant_to_grow is the open clip's length and sets the growth duration.
	/// </summary>
	private float time_for_plant_to_grow,speed_to_destroy = 1f,time_for_plant_to_destroy;
	
	[SerializeField]
	private string mission_name = "default";

	private bool is_growing;
	/// <summary>
	/// Handle to the running GrowPlant coroutine, so exit, destroy and restart can stop it.
	/// </summary>
	private IEnumerator growroutine;
	/// <summary>
	/// anim_time_passed is growth progress, where 1 ends the watered phase; it is kept between
	/// coroutines, so resumed growth continues from where it stopped.
	/// </summary>
	private float anim_time_passed,anim_normalized_time;
	
	public PLANTSTATE CurrentPlantState
	{
		get {return current_plant_state;}
	}
	public bool SelectedPlant
	{
		get;
		set;
	}
	public SSideMissionPart MyMissionPart
	{
		get{return my_mission_part;}
	}
	
	void Start () 
	{
		player = Singleton.Instance.CharacterController;
		speed_to_destroy = Singleton.Instance.WateringCanManager.PlayerSpeedToDestroyPlant;

		// The animator must be found first, because InitializeRandomScale scales the animator's
		// transform.
		InitializeAnimator();
		InitializeMaterialTone();
		InitializeRandomScale();
		InitializeMissionInfo();
		
		particle_group = GetComponent<SObjectParticleGroup>();
		destroy_particle = particle_group.GetParticle("destroy");
		star_particle = particle_group.GetParticle("star");
	
	}

	void Update () 
	{
		// A plant is selected while the player is in watering range; ExitFlower deselects it when the player leaves.
		if(SelectedPlant == false && TGScriptUtils.DistanceIgnoringYValue(transform.position, player.transform.position) < Singleton.Instance.WateringCanManager.MinDistToWaterPlant)
			SelectedPlant = true;
		if(SelectedPlant == true)
			CheckIfWaterOrDestroyPlant();
	}

	private void InitializeMissionInfo()
	{
		my_mission_part = new SSideMissionPart(my_mission_type);
		if (my_mission != null)
			my_mission.AddMissionPart(my_mission_part, gameObject);
		
		IslandGenerator ig = GetComponentInParent<IslandGenerator>();
		if (ig == null)
		{
			return;
		}
	}
	private void InitializeRandomScale()
	{
		// The float overload of Random.Range can return either bound, so with 1 and 2 every axis
		// gets the same scale between 1 and 2.
		Vector3 scale = Vector3.one * Random.Range(grow_amount_scale_min,grow_amount_scale_max);
		plant_animator.transform.localScale = scale;
	}
	private void InitializeMaterialTone()
	{
		// Reading materials gives this renderer its own material instances, so the tone changes
		// affect only this plant.
		my_mesh_renderer = transform.parent.GetComponentInChildren<SkinnedMeshRenderer>();
		material_list = my_mesh_renderer.materials;
		material_tone_list = new float[material_list.Length];
		material_saturation_list = new float[material_list.Length];
		for(int i=0;i<material_list.Length;i++)
		{
			material_tone_list[i] = material_list[i].GetFloat("_Tone");
			material_saturation_list[i] = material_list[i].GetFloat("_Saturation");
			
			material_list[i].SetFloat("_Tone",initial_mat_tone);
			material_list[i].SetFloat("_Saturation",initial_mat_saturation);
		}
		
		my_mesh_renderer.materials = material_list;
	}
	private void InitializeAnimator()
	{
		plant_animator = transform.parent.GetComponentInChildren<Animator>();
		
		RuntimeAnimatorController aCon = plant_animator.runtimeAnimatorController;
		for(int i = 0;i < aCon.animationClips.Length;i++)
		{
			// Clips are matched by name; the open clip must exist, since its length is read right
			// after the loop.
			if(aCon.animationClips[i].name == "waterable_plant_open_01")
			{
				anim_clip = aCon.animationClips[i];
			}
			if(aCon.animationClips[i].name == "waterable_plant_destroy_open_01")
			{
				destroy_anim_clip = aCon.animationClips[i];
			}
		}
		
		time_for_plant_to_grow = anim_clip.length;
	}

	public void ExitFlower()
	{
		// Stops growth without restoring the materials, so a half-grown plant keeps its partial
		// colors and its progress.
		is_growing = false;
		if(SelectedPlant == true)
			SelectedPlant = false;
		if(growroutine != null)
			StopCoroutine(growroutine);
		growroutine = null;
	}
	
	private void CheckIfWaterOrDestroyPlant()
	{
		if(CheckIfFacingPlant() == true)
		{
			// Growth starts only if it is not already running; looking away mid-growth is handled
			// inside GrowPlant, which keeps running.
			if(is_growing == false)
				DoEffectGrow();
		}
		else
		{
			// Leaving range deselects the plant and stops growth, but execution still continues to
			// the speed check.
			if(TGScriptUtils.DistanceIgnoringYValue(transform.position, player.transform.position) >= Singleton.Instance.WateringCanManager.MinDistToWaterPlant)
				ExitFlower();
			// Destruction needs the player at or above the speed threshold and within 0.5 units
			// horizontally; with a threshold of 5, speed 6 at distance 0.4 destroys it.
			if(player.ActualSpeed < Singleton.Instance.WateringCanManager.PlayerSpeedToDestroyPlant)
				return;
			if(TGScriptUtils.DistanceIgnoringYValue(transform.position, player.transform.position) < 0.5f)
			{
				DestroyPlant();

				ExitFlower();
			}
		}	
	}

	public bool CheckIfFacingPlant()
	{
		if(Singleton.Instance.WateringCanManager.PlayerIsUsingWaterCan
		   && CurrentPlantState == PLANTSTATE.WITHERED
		   && SelectedPlant == true
		   && TGScriptUtils.DistanceIgnoringYValue(transform.position, player.transform.position) < Singleton.Instance.WateringCanManager.MinDistToWaterPlant)
		{
			Vector3 vToPlant = TGScriptUtils.DirVectorIgnoringYValue(player.transform.position, transform.position).normalized;
			
			// A dot product above 0.2 between the player's forward and the flattened direction to
			// the plant means within about 78 degrees of straight ahead.
			if( Vector3.Dot(player.transform.forward, vToPlant) > 0.2f)
			{
				return true;
			}
		}
		return false;
	}

	public void DestroyPlant()
	{
		if(destroy_particle != null)
		{
			destroy_particle.PlayParticle(true);

		}

		if (my_mission != null)
			my_mission.UpdateMissionPart(my_mission_part, false, GetComponent<SGUID>().GUID);

		if(growroutine != null)
				StopCoroutine(growroutine);
			growroutine = null;

		star_particle.StopParticle(true);
		plant_animator.speed = 1;
		plant_animator.SetTrigger("destroy_plant");		
		// Disabling stops Update so the plant cannot be selected again, and the root is destroyed
		// only after the destroy clip's length so the animation can play.
		enabled = false;

		
		Destroy(transform.parent.gameObject,destroy_anim_clip.length);
	}
	
	public void ForceDestroyPlant()
	{
		if(destroy_particle != null)
		{
			destroy_particle.PlayParticle(true);
		}

		if(growroutine != null)
			StopCoroutine(growroutine);
		growroutine = null;
		
		star_particle.StopParticle(true);
		plant_animator.speed = 1;
		plant_animator.SetTrigger("destroy_plant");		
		enabled = false;
		
		Destroy(transform.parent.gameObject,destroy_anim_clip.length);
	}
	
	private void DoEffectGrow()
	{
		if(growroutine != null)
			StopCoroutine(growroutine);
		growroutine = null;
		growroutine = GrowPlant();
		StartCoroutine(growroutine);
	}
	
	public void ForceGrow()
	{
		StartCoroutine(WateringSystemGrowPlant());
	}
	public void ForceGrowDelayed(float _t)
	{
		// Invoke calls ForceGrow by name after _t seconds.
		Invoke("ForceGrow",_t);
	}
	private IEnumerator GrowPlant()
	{
		is_growing = true;
		// The step is taken from the first frame's deltaTime and then added once per frame, and
		// the watered phase spans the clip length minus 0.6 s. Example: a 3 s clip at 60 fps gives
		// 0.0167 / 2.4, about 0.0069 per frame, or about 144 frames.
		float delta_time = Time.deltaTime / (time_for_plant_to_grow - 0.6f);
		material_list = my_mesh_renderer.materials;
		if(plant_animator.GetBool("open") == false)
			plant_animator.SetBool("open",true);
		bool complete = false;
		float current_tone = 0;
		float current_sat = 0;
		float animator_speed_multiplier = 1f;

		while (true)
		{
			if(complete == false)
			{
				if(CheckIfFacingPlant() == true)
				{
					// While the player faces the plant, an animator speed at or below 1 is set to
					// 1 and the slowdown factor is cleared, so the next look-away eases out from
					// full speed.
					if(plant_animator.speed <= 1)
					{
						plant_animator.speed = 1;
						animator_speed_multiplier = 0f;
					}
					
					anim_time_passed += delta_time;
					
					for(int i=0; i < material_list.Length; ++i)
					{
						// Watering blends only halfway, to the midpoint of the initial and stored
						// values; an initial tone of 0.15 and a stored 0.55 end at 0.35.
						current_tone = Mathf.Lerp(initial_mat_tone ,(initial_mat_tone + material_tone_list[i]) * 0.5f ,anim_time_passed);
						current_sat = Mathf.Lerp(initial_mat_saturation ,(initial_mat_saturation + material_saturation_list[i]) * 0.5f ,anim_time_passed);
						
						material_list[i].SetFloat("_Tone", current_tone);
						material_list[i].SetFloat("_Saturation", current_sat);
					}
					
					my_mesh_renderer.materials = material_list;
				}
				else
				{
					if(plant_animator.speed != 0f)
					{
						// Looking away eases the animator from speed 1 to 0 over about a third of
						// a second, since the factor rises by 3 per second.
						animator_speed_multiplier += Time.deltaTime * 3f;
						plant_animator.speed = Mathf.Lerp(1,0,animator_speed_multiplier);
						AnimatorStateInfo aS = plant_animator.GetCurrentAnimatorStateInfo(0);
						if(aS.IsName("waterable_plant_open_01"))
						{
							// Progress is resynced from the animator's normalized time, scaled so
							// that 1 falls 0.6 s before the clip ends, which keeps the colors in
							// step as the animation slows.
							anim_time_passed = plant_animator.GetCurrentAnimatorStateInfo(0).normalizedTime * time_for_plant_to_grow / (time_for_plant_to_grow - 0.6f);
							
							if(plant_animator.speed != 0)
							{
								for(int i=0;i<material_list.Length;i++)
								{
									current_tone = Mathf.Lerp(initial_mat_tone ,(initial_mat_tone + material_tone_list[i]) * 0.5f ,anim_time_passed);
									current_sat = Mathf.Lerp(initial_mat_saturation ,(initial_mat_saturation + material_saturation_list[i]) * 0.5f ,anim_time_passed);
									
									material_list[i].SetFloat("_Tone",current_tone);
									material_list[i].SetFloat("_Saturation",current_sat);
								}
								
								my_mesh_renderer.materials = material_list;
							}
						}
						
					}
				}
			}
			yield return null;
			// After completion the colors blend from the last halfway values to the stored ones.
			// Progress is already at least 1 here and Lerp clamps, so the stored values are
			// reached on the next frame.
			if(complete == true)
			{
				anim_time_passed += delta_time;
				for(int i=0;i<material_list.Length;i++)
				{
					float t = Mathf.Lerp(current_tone,material_tone_list[i],anim_time_passed);
					float s = Mathf.Lerp(current_sat,material_saturation_list[i],anim_time_passed);
					material_list[i].SetFloat("_Tone",t);
					material_list[i].SetFloat("_Saturation",s);
				}
				
				my_mesh_renderer.materials = material_list;
				
				// Only material 0 is checked to end the loop.
				if(material_list[0].GetFloat("_Tone") >= material_tone_list[0])
				{
					break;
				}
			}
			else
			{
				// Growth is done once progress reaches 1 (grow time minus 0.6 seconds); the state becomes
				// BLOOMING and the mission part is reported as done.
				if(anim_time_passed >= 1f)
				{
					plant_animator.speed = 1;
					delta_time = Time.deltaTime / time_for_plant_to_grow;
					complete = true;
					is_growing = false;
					
					if(star_particle != null)
					{
						star_particle.PlayParticle();
					}
					
					current_plant_state = PLANTSTATE.BLOOMING;
					
					if(my_mission != null)
						my_mission.UpdateMissionPart(my_mission_part, true, GetComponent<SGUID>().GUID);

				}
			}
		}
	}
	
	private IEnumerator WateringSystemGrowPlant()
	{
		is_growing = true;
		// Here progress advances by deltaTime divided by the clip length each frame, so growth
		// takes about the clip's length in seconds (3 s for a 3 s clip) and blends straight to the
		// stored values, with no facing check.
		float delta_time = 1.0f / time_for_plant_to_grow;
		material_list = my_mesh_renderer.materials;
		if(plant_animator.GetBool("open") == false)
			plant_animator.SetBool("open",true);
		
		bool complete = false;
		float current_tone = 0;
		float current_sat = 0;
		
		while(true)
		{
			if(complete == false)
			{
				anim_time_passed += Time.deltaTime * delta_time;
				
				for(int i=0;i<material_list.Length;i++)
				{		
					current_tone = Mathf.Lerp(initial_mat_tone ,material_tone_list[i] ,anim_time_passed);
					current_sat = Mathf.Lerp(initial_mat_saturation ,material_saturation_list[i] ,anim_time_passed);
					
					material_list[i].SetFloat("_Tone",current_tone);
					material_list[i].SetFloat("_Saturation",current_sat);
					
				}
				my_mesh_renderer.materials = material_list;               
			}
			yield return null;
			// Unlike GrowPlant, no mission part is updated.
			if(anim_time_passed >= 1)
			{
				complete=true;
				is_growing = false;
				
				if(star_particle != null)
				{
					star_particle.PlayParticle();
				}
				
				current_plant_state = PLANTSTATE.BLOOMING;
				break;
			}
		}
	}
}
