/*
 * Grows every plant under this object at once when a collider tagged WaterMachine enters its
 * trigger or GrowMyPlants is called. Each child plant gets ForceGrowDelayed with a random delay of
 * 0 to 2 s, and OnAllMyPlantsComplete fires 2.1 s after the start. The activated flag lets this
 * happen once. Re-enabling an activated group schedules growth of its plants again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class SWateringPlantGroup : MonoBehaviour {
	
	private bool activated;
	private List<SWaterablePlantBehaviour> plant_list = new List<SWaterablePlantBehaviour>();
	public UnityEngine.Events.UnityEvent OnAllMyPlantsComplete = new UnityEvent();
	private int grown_plants_counter;
	
	public List<SWaterablePlantBehaviour> PlantList
	{
		get{return plant_list;}
	}
	
	void Awake()
	{

		// Plants are collected once in Awake; entries for plants destroyed later are skipped by
		// the null checks.
		plant_list.AddRange(GetComponentsInChildren<SWaterablePlantBehaviour>());
	}
	
	public void GrowMyPlants()
	{
		if(activated == true)
			return;
		// Set before anything else, so a second trigger entry returns at the check above.
		activated = true;
		
		AkSoundEngine.PostEvent("EWaterPlantsGroupStartGrowth",gameObject);
		
		for(int i = 0; i < plant_list.Count; i++)
		{
			if(plant_list[i] != null)
			{
				plant_list[i].ForceGrowDelayed(UnityEngine.Random.Range(0f,2f));
			}
		}
		
		// 2.1 s is just past the longest 2 s delay, so the event fires after every plant has
		// started growing, not after they finish.
		Invoke("PlantGroupComplete",2.1f);
	}
	
	private void PlantGroupComplete()
	{
		OnAllMyPlantsComplete.Invoke();
	}
	
	private void OnTriggerEnter(Collider _col)
	{
		if(_col.CompareTag("WaterMachine"))
		{
			GrowMyPlants();
		}
	}
	
	private void OnEnable()
	{
		if(Application.isPlaying == true)
		{
			if(activated == true)
			{
				for(int i = 0; i < plant_list.Count; i++)
				{
					if(plant_list[i] != null)
					{
						plant_list[i].ForceGrowDelayed(UnityEngine.Random.Range(0f,2f));
					}
				}
			}
		}
	}
}
