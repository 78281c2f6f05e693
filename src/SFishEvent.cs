/*
 * Spawns a fish model under this object, keeps it hidden, and plays a surfacing animation when
 * DoSpecificAnimalLogic runs, either from a trigger enter on this object or from any bell on the
 * parent island. In JUMP mode the fish plays one jump clip, and the object is destroyed when the
 * clip ends, or only reset while debugging. In LOOK mode the fish stays up and turns toward the
 * player each frame, and FishLife enables player detection after the rise clip and calls
 * ForceDownFish after time_to_hide seconds. Player detection switches the added SIOFishInteraction
 * on and off, and touching the fish also calls ForceDownFish. Splash particles and sounds appear
 * where the fish body crosses a water height found by a downward raycast.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;

public class SFishEvent : SAnimalEvent
{
    #region Animations
    /// <summary>
    /// Start expects this prefab to have at least three children, one per skin, plus a
    /// SkinnedMeshRenderer and an Animator somewhere below it.
    /// </summary>
    [SerializeField] private GameObject animal_prefab = null;
    private GameObject animal_instantiated;
    private Animator animal_instantiated_animator;

    /// <summary>
    /// Chooses between the single jump flow and the surface-and-look flow in DoSpecificAnimalLogic.
    /// </summary>
    [SerializeField] private ANIM_TYPE animation_type;
    #region Serializable_Methods

    [SerializeField]
    public enum ANIM_TYPE
    {
        JUMP,
        LOOK
    }


		

    #endregion
    #endregion

    #region PrivateVariables
    private int temp_check = 0;
    private Transform start_transform = null;
    private Transform player_transform = null;
    /// <summary>
    /// Set only by the LOOK flow and cleared by ForceDownFish; while true, Update turns the fish
    /// and starts FishLife.
    /// </summary>
    private bool look = false;
    private Vector3 look_vector;
    /// <summary>
    /// Both lengths are read by name from the animator's clips in the LOOK flow and stay 0 when no
    /// name matches, which makes the waits that use them end at once.
    /// </summary>
    private float go_down_look_clip_length = 0;
    private float go_up_clip_length = 0;
    private SkinnedMeshRenderer my_render;
    /// <summary>
    /// Gates flows that cannot repeat; only ResetAnimaVariable sets it back to false.
    /// </summary>
    private bool animation_launched = false;
    /// <summary>
    /// Holds the running FishLife enumerator so that Update starts it only once per surfacing.
    /// </summary>
    private IEnumerator coroutine = null;
    #endregion

    #region Serialize Private Fields

    /// <summary>
    /// When true, the object is kept and its flags are reset after the clip instead of being
    /// destroyed, so the flow can run again.
    /// </summary>
    [SerializeField] private bool debug_dont_destroy = false;
    /// <summary>
    /// Seconds a LOOK fish stays up after its rise clip before FishLife forces it down.
    /// </summary>
    [SerializeField] private float time_to_hide = 5.0F;


    #endregion

    #region Serialize Type
    /// <summary>
    /// Selects which of the spawned fish's first three children stays active.
    /// </summary>
    [SerializeField] FISH_SKIN fish_skin;
    [SerializeField]
    enum FISH_SKIN
    {
        FISH_1,
        FISH_2,
        FISH_3
    }
    #endregion


    #region Fish Interactions
    
    /// <summary>
    /// Range handed to player detection; the trigger sphere's radius is set separately in Start.
    /// </summary>
    private float range_to_interact = 3.0f;
    /// <summary>
    /// Tracks whether the fish interaction is enabled, so repeated enter or exit events change
    /// nothing and refresh world interaction only on a real change.
    /// </summary>
    private bool is_interacting = false;
    private SAIPlayerDetection player_detection = null;
    private SphereCollider interaction_collider;
    [SerializeField] TYPE_UI_INTERACT interact_ui = TYPE_UI_INTERACT.PET;
    private SIOFishInteraction fish_interacion;

    #endregion

    #region SEnums
    private enum TYPE_ACTIVATION
    {
        TRIGGER,
        BELL
    }
    #endregion

    #region ToActivate
    private List<SIOBell> list_bells_island = new List<SIOBell>();

    [SerializeField] private TYPE_ACTIVATION my_type_activation;
    [SerializeField] private bool can_repeat_flow;
    /// <summary>
    /// Gates repeatable flows: a new flow starts only after ResetAnimaVariable marks the previous
    /// one ended.
    /// </summary>
    private bool flow_is_ended = true;

    #endregion

    #region PushWaterParticle
    private Vector3 ray_origin;
    private Vector3 water_col_point;
    /// <summary>
    /// Water surface height plus particle_spawn_offset, or 0 when the raycast hits no water.
    /// </summary>
    private float water_y;
    [SerializeField] private float particle_spawn_offset = 0.2f;
    #endregion


    void Awake()
    {
        // The first child marks the position and rotation the fish is spawned at.
        if (this.transform.GetChild(0) != null)
        {
            start_transform = this.transform.GetChild(0);
        }
        else
        {
            Debug.LogError("Start transform needed to be set as child inside of " + transform.name + " in order to start animation.");
        }
    }

    void Start()
    {
        if (animal_prefab != null)
        {
            // Spawned at the start point's world pose; the later SetParent keeps that world pose.
            animal_instantiated = Instantiate(animal_prefab, start_transform.position, start_transform.rotation);

            //Manage Skins between puffer fishes
            switch (fish_skin)
            {
                case FISH_SKIN.FISH_1:
                    animal_instantiated.transform.GetChild(1).gameObject.SetActive(false);
                    animal_instantiated.transform.GetChild(2).gameObject.SetActive(false);
                    animal_instantiated.transform.GetChild(0).gameObject.SetActive(true);
                    break;
                case FISH_SKIN.FISH_2:
                    animal_instantiated.transform.GetChild(0).gameObject.SetActive(false);
                    animal_instantiated.transform.GetChild(2).gameObject.SetActive(false);
                    animal_instantiated.transform.GetChild(1).gameObject.SetActive(true);
                    break;
                case FISH_SKIN.FISH_3:
                    animal_instantiated.transform.GetChild(0).gameObject.SetActive(false);
                    animal_instantiated.transform.GetChild(1).gameObject.SetActive(false);
                    animal_instantiated.transform.GetChild(2).gameObject.SetActive(true);
                    break;
            }

            // All three components are added at runtime, so the prefab does not need them.
            player_detection = animal_instantiated.AddComponent<SAIPlayerDetection>();
            fish_interacion = animal_instantiated.AddComponent<SIOFishInteraction>();
            interaction_collider = animal_instantiated.AddComponent<SphereCollider>();
            fish_interacion.especial_ui = interact_ui;

            player_detection.enabled = false;
            BlockFishInteractable();

            // Trigger sphere of radius 3 centred 1.75 units above the fish pivot, placed on the
            // TriggerCollider layer.
            interaction_collider.radius = 3.0f;
            interaction_collider.isTrigger = true;
            interaction_collider.center = new Vector3(0f, 1.75f, 0f);
            animal_instantiated.layer = LayerMask.NameToLayer("TriggerCollider");

            player_detection.RangePlayer = range_to_interact;
            // Computed once here, 1.75 units above the spawn point, and not updated if the fish
            // moves.
            player_detection.CustomPosition = interaction_collider.transform.position + interaction_collider.center;
            player_detection.OnPlayerEntersRange.AddListener(MakeFishInteractable);
            player_detection.OnPlayerExitsRange.AddListener(BlockFishInteractable);
            animal_instantiated.transform.SetParent(this.transform);

            // The fish stays invisible until a flow starts.
            my_render = animal_instantiated.GetComponentInChildren<SkinnedMeshRenderer>();
            my_render.enabled = false;
            animal_instantiated_animator = animal_instantiated.GetComponentInChildren<Animator>();
        }

        player_transform = Singleton.Instance.CharacterController.transform;

        if (my_type_activation == TYPE_ACTIVATION.BELL)
        {
            SubscribeToBellsEvents(true);
        }
        else
        {
            SubscribeTriggerEvents(true);
        }
    }
    /// <summary>
    /// Update turns the fish toward the player only around its vertical axis: with the player at
    /// (4, 2, 0) and the fish at (0, 0, 0), the look target becomes (4, 0, 0).
    /// </summary>
    private void Update()
    {
        if (look)
        {
            look_vector = player_transform.position;
            look_vector.y = animal_instantiated.transform.position.y;
            animal_instantiated.transform.LookAt(look_vector);
            
            if (coroutine == null)
            {
                coroutine = FishLife();
                StartCoroutine(coroutine);
            }
        }
    }

    #region ActivateByTrigger
    /// <summary>
    /// Does nothing when this object has no SBasicTrigger.
    /// </summary>
    private void SubscribeTriggerEvents(bool _value)
    {
        SBasicTrigger basic_trigger = this.GetComponent<SBasicTrigger>();
        if (basic_trigger != null)
        {
            if (_value)
            {
                basic_trigger.OnTriggerEnterEvent.AddListener(DoSpecificAnimalLogic);
            }
            else
            {
                basic_trigger.OnTriggerEnterEvent.RemoveListener(DoSpecificAnimalLogic);
            }
        }
    }
    #endregion

    #region ActivateByBell
    /// <summary>
    /// Look for the bells inside of the prefab and subscribe their events to the local ones
    /// </summary>
    /// <param name="_value">Subscribe/Unsubscribe</param>
    private void SubscribeToBellsEvents(bool _value)
    {

        // Without an SIslandLogic above this object no bell is found and the fish is never
        // activated by a bell.
        SIslandLogic my_island_transform = GetComponentInParent<SIslandLogic>();
        if (my_island_transform != null)
        {
            list_bells_island.AddRange(my_island_transform.GetComponentsInChildren<SIOBell>());
            for (int i = 0; i < list_bells_island.Count; i++)
            {
                if (_value)
                {
                    list_bells_island[i].OnBellPlayed.AddListener(BellPlayed);
                }
                else
                {
                    list_bells_island[i].OnBellPlayed.RemoveListener(BellPlayed);
                }
            }  
        }
    }
    /// <summary>
    /// Just go over the call of subscribe so we don't need to pass anything
    /// </summary>
    private void UnSuscribeToBellsEvents()
    {
        SubscribeToBellsEvents(false);
    }

    /// <summary>
    /// Once a bell is played the DoSpecificAnimalLogic will be activated
    /// </summary>
    private void BellPlayed()
    {
        DoSpecificAnimalLogic();
    }
    #endregion ActivateByBell

    public override void DoSpecificAnimalLogic()
    {
        // A non-repeatable flow runs once until reset; a repeatable one waits only for the
        // previous flow to end.
        if (!can_repeat_flow)
        {
            if (animation_launched)
            {
                return;
            }
        }
        else
        {
            if (!flow_is_ended) return;
        }

        flow_is_ended = false;

        animation_launched = true;
        my_render.enabled = true;
        // Clips are matched below by substring of their names, not by animator state.
        AnimationClip[] clips = animal_instantiated_animator.runtimeAnimatorController.animationClips;
        // Starts watching for the fish to rise through the water before any animation is
        // triggered.
        SpawnWaterParticleUp();

        //Depending on the flow of this event
        switch (animation_type)
        {
            case ANIM_TYPE.JUMP: {
                    //Activate the jump animation
                    animal_instantiated_animator.SetTrigger("jump_over");

                    // Every clip whose name contains jump_over schedules its own splash and end: a
                    // 2 second clip starts the down splash watch at 1 second and destroys or
                    // resets at 2 seconds.
                    for (int i = 0; i < clips.Length; i++)
                    {
                        if (clips[i].name.Contains("jump_over"))
                        {
                            this.Invoke("SpawnWaterParticleDown", clips[i].length * 0.5f);

                            if (!debug_dont_destroy)
                            {
                                Destroy(this.gameObject, clips[i].length);
                            }
                            else
                            {
                                this.Invoke("ResetAnimaVariable", clips[i].length);
                            }
                        }
                    }
                    break;
                }
            case ANIM_TYPE.LOOK: {
                    //Look into the player direction
                    look = true;

                    animal_instantiated_animator.SetTrigger("jump_idle");
                    // stay_idle keeps the fish surfaced until ForceDownFish sets it to false.
                    animal_instantiated_animator.SetBool("stay_idle", true);

                    for (int i = 0; i < clips.Length; i++)
                    {

                        if (clips[i].name.Contains("go_down"))
                        {
                            go_down_look_clip_length = clips[i].length;
                        }

                        if (clips[i].name.Contains("go_up"))
                        {
                            go_up_clip_length = clips[i].length;
                        }

                    }
                    
                    break;
                }
        }

    }

    #region Force Fish Down Mechanic
    /// <summary>
    /// Called from FishLife after time_to_hide and from SIOFishInteraction after a touch; ends the
    /// LOOK flow, turns off detection and interaction, lets the animator sink the fish, then
    /// destroys or resets after the go_down clip length.
    /// </summary>
    public void ForceDownFish()
    {
        SpawnWaterParticleDown();
        look = false;
        player_detection.enabled = false;
        BlockFishInteractable();
        animal_instantiated_animator.SetBool("stay_idle", false);

        if (!debug_dont_destroy)
        {
            Destroy(this.gameObject, go_down_look_clip_length);
            coroutine = null;
        }
        else
        {
            this.Invoke("ResetAnimaVariable", go_down_look_clip_length);
        }

        if (coroutine != null)
            StopCoroutine(coroutine);
    }

    /// <summary>
    /// WATER PARTICLES
    /// </summary>
    private void SpawnWaterParticleUp()
    {
        StartCoroutine(ParticleShow(true));
    }

    private void SpawnWaterParticleDown()
    {
        StartCoroutine(ParticleShow(false));
    }

    /// <summary>
    /// Searches only the spawned fish's direct children for the body helper; if none matches, the
    /// loop below breaks on its first step.
    /// </summary>
    private IEnumerator ParticleShow(bool _go_up)
    {
        Transform fish_transform = null;
        for (int i = 0; i < animal_instantiated.transform.childCount; i++)
        {
            if (animal_instantiated.transform.GetChild(i).name == "puffer_fish_helper_body")
            {
                fish_transform = animal_instantiated.transform.GetChild(i);
            }
        }

        if (fish_transform != null)
        {
            ray_origin = fish_transform.transform.position;
        }

        ray_origin.y += 5;
        RaycastHit ray_hit = new RaycastHit();
        water_y = 0;
        // The ray starts 5 units above the body and reaches 10 units down on the MyWater layer, so
        // only water within 5 units above or below the body is found.
        if (Physics.Raycast(ray_origin, Vector3.down, out ray_hit, 10.0f, 1 << LayerMask.NameToLayer("MyWater")))
        {
            water_y = ray_hit.point.y;
            water_y += particle_spawn_offset;
        }
		// Checks once per physics step until the body crosses water_col_point, which keeps the
		// fish's position and water_y from the previous splash: after an up splash at water_y 1.2,
		// the down check fires once the body is at or below 1.3.
		while (true)
		{
        yield return new WaitForFixedUpdate();
			if (fish_transform == null) break;

			if (_go_up)
			{
				if (fish_transform.position.y >= water_col_point.y - 2f)
				{
					water_col_point = fish_transform.position;
					water_col_point.y = water_y;

					AkSoundEngine.PostEvent("EFishOut", gameObject);
					Singleton.Instance.ParticleSpawner.SpawnParticle(SParticlesSpawner.PARTICLE_TYPE.FISH, water_col_point);
					break;
				}
			}
			else
			{
				if (fish_transform.position.y <= water_col_point.y + 0.1f)
				{
					water_col_point = fish_transform.position;
					water_col_point.y = water_y;
                    Singleton.Instance.ParticleSpawner.SpawnParticle(SParticlesSpawner.PARTICLE_TYPE.FISH, water_col_point);
                    AkSoundEngine.PostEvent("EFishIn", gameObject);
                    break;
				}
			}
		}
    }


    /// <summary>
    /// Detection is enabled only after the rise clip, so the player cannot touch the fish while it
    /// is still coming up.
    /// </summary>
    private IEnumerator FishLife()
    {
        player_detection.RangePlayer = range_to_interact;
        yield return new WaitForSeconds(go_up_clip_length);
        player_detection.enabled = true;

        yield return new WaitForSeconds(time_to_hide);

        ForceDownFish();
    }
    #endregion

    #region FishInteractions
    /// <summary>
    /// Called by player detection when the player enters its range.
    /// </summary>
    public void MakeFishInteractable()
    {
        if (is_interacting) return;

        is_interacting = true;

        fish_interacion.EnableInteract();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
    }

    public void BlockFishInteractable()
    {
        if (!is_interacting) return;

        is_interacting = false;

        fish_interacion.BlockInteract();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
    }
    #endregion

    /// <summary>
    /// Invoked only when debug_dont_destroy is set; clears the flags so DoSpecificAnimalLogic can
    /// run again.
    /// </summary>
    private void ResetAnimaVariable()
    {
        animation_launched = false;
        coroutine = null;
        flow_is_ended = true;
    }

}
