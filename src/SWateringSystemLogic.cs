/*
 * Moves a watering machine back and forth between two points while active, along with hose
 * particles, wheel rotation, a water collider and start/stop sounds. Start places the machine
 * halfway along the track and disables the collider tagged WaterMachine. ActivateLogic runs
 * MoveWateringSystem, which eases along each leg over duration seconds and reverses direction and
 * wheel spin at each end. It stops after 2*duration seconds of accumulated motion and sets
 * finished_watering. StopLogic pauses everything, but the time counters persist, so a later
 * ActivateLogic resumes mid-leg.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

public class SWateringSystemLogic : MonoBehaviour
{
    [SerializeField]
    private GameObject first_point;
    [SerializeField]
    private GameObject second_point;
	[SerializeField]
    private bool is_active;
    private IEnumerator my_coroutine;
    private IEnumerator mission_complete_delay_routine;
    private Vector3 target_pos;
    private Vector3 initial_pos;

    private List<SObjectParticleSingle> hose_particle_list = new List<SObjectParticleSingle>();
    private List<SRotateAroundAxis> wheels = new List<SRotateAroundAxis>();

    [SerializeField]
    private float duration = 5f; //Tiempo del recorrido en segundos
    [SerializeField]
    private GameObject watering_system_go;
    [SerializeField]
    private GameObject hose_tile_go;

    enum DIRECTION
    {
        RIGHT,
        LEFT,
        STOP,
    }

    private DIRECTION previouse_dir = DIRECTION.STOP;

    private bool first_time = false;
    private bool event_invoked = false;
	/// <summary>
	/// Starting at 0.5 puts the machine at the midpoint of the first leg.
	/// </summary>
	private float delta = 0.5f; // Porcentaje de tiempo del viaje
	[SerializeField]
    private Collider watering_machine_water_collider;

    /// <summary>
    /// The first leg runs from second_point toward first_point.
    /// </summary>
    DIRECTION current_dir = DIRECTION.RIGHT;
	float current_time_passed = 0f;
    float total_time_passed = 0f;
    
	[SerializeField]
    private float complete_mission_delay = 1f; // Delay to complete mission after the watering system completes a cycle


	#region Getters / Setters

	public GameObject WateringGO
    {
        get { return watering_system_go; }
    }

    #endregion

    #region Monobehaviour funcions

    void Start ()
    {
        InitializeTilePositions();
        InitializeHoseTileParticles();

		Collider[] collider_list = GetComponentsInChildren<Collider>();
		for (int i = 0; i < collider_list.Length; i++)
		{
            // If several child colliders carry the tag, the last one found is kept.
            if (collider_list[i].CompareTag("WaterMachine"))
            {
				watering_machine_water_collider = collider_list[i];
				watering_machine_water_collider.enabled = false;
            }
		}
	}

	void Update () 
    {
        
	}

    #endregion

	#region [Init]

	void InitializeTilePositions()
    {
        target_pos = first_point.transform.position;
        initial_pos = second_point.transform.position;

		///Poniendo en la posicion constante
		current_time_passed = (delta * duration);
        watering_system_go.transform.position = Vector3.Lerp(initial_pos, target_pos, delta);

		wheels.AddRange(watering_system_go.GetComponentsInChildren<SRotateAroundAxis>());

	}

    void InitializeHoseTileParticles()
    {
        if (hose_tile_go != null)
            hose_particle_list.AddRange(hose_tile_go.GetComponentsInChildren<SObjectParticleSingle>());

        for (int i = 0; i < hose_particle_list.Count; i++)
        {
            hose_particle_list[i].StopParticle(false);
        }
    }

	#endregion

	#region Coroutine

	public void ActivateLogic()
    {
        // Logic to start logic to move
        if (finished_watering)
        {
            return;
        }

		is_active = true;

		// Stopping the previous coroutine keeps a single routine moving the machine.
		if (my_coroutine != null)
			StopCoroutine(my_coroutine);

		my_coroutine = MoveWateringSystem();
        StartCoroutine(my_coroutine);

		watering_machine_water_collider.enabled = true;

		for (int i = 0; i < hose_particle_list.Count; i++)
        {
            hose_particle_list[i].PlayParticle(false, false, false, false);
        }

		AkSoundEngine.PostEvent("EWaterPlantsStartWatering", gameObject);
    }

    public void StopLogic()
    {
        // Logic to stop the logic to move

		is_active = false;

        if (my_coroutine != null)
            StopCoroutine(my_coroutine);

		// Clearing the reference lets ActivateLogic start fresh without stopping a stale routine.
		my_coroutine = null;

        for (int i = 0; i < hose_particle_list.Count; i++)
        {
            hose_particle_list[i].StopParticle(false);
        }

		if (!event_invoked)
        {
			first_time = false;
            if (mission_complete_delay_routine != null)
            {
				StopCoroutine(mission_complete_delay_routine);
            }
            mission_complete_delay_routine = null;
        }

        for (int i = 0; i < wheels.Count; i++)
        {
            wheels[i].Rotate = false;
        }

		AkSoundEngine.PostEvent("EWaterPlantsStopWatering", gameObject);
	}


   	IEnumerator MoveWateringSystem()
    {
		// total_time_passed is zero only before any motion. Later activations keep the current
		// leg's endpoints instead of restarting at the first leg.
		if (total_time_passed == 0f)
		{
			target_pos = first_point.transform.position;
			initial_pos = second_point.transform.position;
		}

		bool invert_wheels_bool = false;

		for (int i = 0; i < wheels.Count; i++)
        {
            wheels[i].Rotate = true;
        }

		#region LerpMovement
		Vector3 current_pos = transform.position;

		STeleportBase teleport = GetComponentInParent<SIslandLogic>().GetComponentInChildren<STeleportBase>();
		if (teleport != null)
		{
			teleport.OnEnterCave.AddListener(StopMovingOnEnterCave);
		}

		// StopLogic clears is_active, which also ends this loop.
		while (is_active)
		{
			current_time_passed += Time.deltaTime;
			total_time_passed += Time.deltaTime;

			delta = current_time_passed / duration;
			
			// Smootherstep 6t^5-15t^4+10t^3 eases each leg in and out. Example: t=0.25 gives about
			// 0.1035, and t=0 and t=1 stay fixed.
			delta = delta * delta * delta * (delta * (6f * delta - 15f) + 10f);

			// The new position is applied on the following frame.
			yield return null;

			current_pos = Vector3.Lerp(initial_pos, target_pos, delta);
			watering_system_go.transform.position = current_pos;

			// A leg ends once current_time_passed reaches duration. Any overshoot is discarded
			// because both counters reset to zero.
			if (delta >= 1f)
			{
				delta = 0f;
				current_time_passed = 0f;

				switch (current_dir)
				{
					case DIRECTION.RIGHT:
						current_dir = DIRECTION.LEFT;
						target_pos = second_point.transform.position;
						initial_pos = first_point.transform.position;
						break;
					case DIRECTION.LEFT:
						current_dir = DIRECTION.RIGHT;
						target_pos = first_point.transform.position;
						initial_pos = second_point.transform.position;
						break;
				}

				// Wheel inversion flips at each end so the wheels spin the way the machine now
				// travels.
				invert_wheels_bool = !invert_wheels_bool;
                for (int i = 0; i < wheels.Count; i++)
                {
                    wheels[i].invert = invert_wheels_bool;
                }


            }

			// Example with duration 5: 2.5 s to the first end, 5 s back, and 2.5 s more gives 10
			// s, ending at the midpoint again. Time spent paused does not count.
			if (total_time_passed >= duration * 2f)
			{
                finished_watering = true;

				StopLogic();
				break;
			}
			#endregion
		}
	}
 


    bool finished_watering;
    public bool FinishedWatering
    {
        get { return finished_watering; }
        set { finished_watering = value; }
    }

    /// <summary>
    /// Entering the cave pauses watering and unsubscribes this handler.
    /// </summary>
    void StopMovingOnEnterCave()
    {
        StopLogic();
        STeleportBase teleport = GetComponentInParent<SIslandLogic>().GetComponentInChildren<STeleportBase>();
        if (teleport != null)
        {
            teleport.OnEnterCave.RemoveListener(StopMovingOnEnterCave);
        }
        Debug.Log("entered cave, stoping water logic");

    }
	#endregion
}
