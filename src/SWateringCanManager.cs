/*
 * Holds watering settings shared by the plants, namely the speed that destroys a plant and the
 * watering range, along with a flag for whether the player is using the can. It registers itself
 * on the singleton in Awake so plants can read it in their Start.
 */
using UnityEngine;

public class SWateringCanManager : MonoBehaviour {

	
	[SerializeField]
	private GameObject water_can_prefab;
	private SCharacterController character_controller;
	
	[SerializeField]
	private float player_speed_to_destroy_plant = 5f, min_distance_to_water_plant = 2,love_meter_water_plant = 1,love_meter_destroy_plant = -2;
	
	public GameObject WaterCanPrefab
	{
		get { return water_can_prefab; }
	}
	
	public bool PlayerIsUsingWaterCan
	{
		get;
		set;
	}
	
	public float PlayerSpeedToDestroyPlant
	{
		get { return player_speed_to_destroy_plant; }
		set { player_speed_to_destroy_plant = value; }
	}
	public float MinDistToWaterPlant
	{
		get { return min_distance_to_water_plant; }
	}

    void Awake()
    {
        Singleton.Instance.WateringCanManager = this;
    }

	void Start () 
	{
		character_controller = Singleton.Instance.CharacterController;
	}

	public void AffectLoveMeter(bool _is_good_action)
	{
	}
	
	public void WaterPlantMissionCompleteSound()
	{
		// Posts the sound event on the character's GameObject, so it plays from the player.
		AkSoundEngine.PostEvent("EHealthyPlants",Singleton.Instance.CharacterController.gameObject);
	
	}
}
