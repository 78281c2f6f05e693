/*
 * Coordinates moving between archipelagos. LoadArchipelago hides the character camera, resets
 * island, box and ladder tracking and loads the target scene. When the load completes, unused
 * assets are unloaded, and a coroutine waits for the scene to report isLoaded before swapping
 * audio banks and placing the character and boat. When the islands manager signals all islands
 * loaded, DoFadeIn restores the camera and runs per-archipelago steps. After a short wait it fades
 * in and clears IsLoadingArchipelago, and the fade's callback starts the new music and autosaves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SPortalManager : MonoBehaviour 
{
	//////////////////////////////////////////////////
	// ATRIBUTES
	//////////////////////////////////////////////////
	SSceneField archipelago_to_load;
	/// <summary>
	/// Type of the archipelago being left, read before loading so its audio bank can be unloaded
	/// later.
	/// </summary>
	TYPE_ARCHIPELAGO arch_from;
	/// <summary>
	/// True from LoadArchipelago until WaitToDoFadeIn finishes.
	/// </summary>
	public bool IsLoadingArchipelago {get; set;}
	/// <summary>
	/// When true, LaunchSoundLogicNewArchipelago skips music and autosave once, then clears the
	/// flag.
	/// </summary>
	public bool IsLoadingLastIsland {get; set;}

	//////////////////////////////////////////////////
	// PROPERTIES
	//////////////////////////////////////////////////
	public SSceneField ArchipelagoToLoad { get{ return archipelago_to_load; } set{ archipelago_to_load = value; } }

	//////////////////////////////////////////////////
	// LIFE CYCLE
	//////////////////////////////////////////////////
	void Awake()
	{
		Singleton.Instance.PortalManager = this;
	}

	//////////////////////////////////////////////////
	// LOGIC
	//////////////////////////////////////////////////
	public void LoadArchipelago(SSceneField _archipelago)
	{
		IsLoadingArchipelago = true;
		Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.CHARACTER_CAM).gameObject.SetActive(false);

		archipelago_to_load = _archipelago;
		arch_from = Singleton.Instance.ActualArchipelago.TypeArchipelago;
		Singleton.Instance.IslandsManager.ResetIslandsCreatedAndDoLogicNewArchipelago();
		Singleton.Instance.SceneLoader.LoadScene(archipelago_to_load.ActualName, ArchipelagoLoaded, UnityEngine.ThreadPriority.High);
		Singleton.Instance.RelocateBoxManager.StopTrackingBoxes();
		Singleton.Instance.CompletedIslandsOptimization.ResetOptimization();
		Singleton.Instance.WaterLadderManager.ResetLadderList();

	}

	// Once the archipelago is loaded, we have to change the logic and position
	void ArchipelagoLoaded()
	{
		Resources.UnloadUnusedAssets();
		// Registered at the last priority and removed in WaitToDoFadeIn, so DoFadeIn runs once per
		// trip.
		Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(DoFadeIn, 15);
		StartCoroutine(PlaceAfterLoadArchipelago());
	}

	IEnumerator PlaceAfterLoadArchipelago()
	{
		Scene arch_scene = Singleton.Instance.SceneLoader.LastSceneLoaded;
		// Polls each frame, re-reading LastSceneLoaded each time, until the scene reports
		// isLoaded.
		while(true)
		{
			arch_scene = Singleton.Instance.SceneLoader.LastSceneLoaded;
			if(arch_scene.isLoaded)
			{
				PlaceAtBeginNextArchipelago();
				break;
			}
			yield return null;
		}		
	}

	// Once the loaded archipelago is prepared, we fade in the rest
	void DoFadeIn()
	{
		AkSoundEngine.PostEvent("ELoadBetweenArchipelagosFinished", Singleton.Instance.CharacterController.gameObject);
		Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.CHARACTER_CAM).gameObject.SetActive(true);
		// WIND, BRIDGE and STICKY get the same camera alignment and analytics; types not listed
		// get neither here.
		switch(Singleton.Instance.ActualArchipelago.TypeArchipelago)
		{
			case TYPE_ARCHIPELAGO.WIND:
				Singleton.Instance.CameraController.AlignCameraBehindInstantly();
				Singleton.Instance.AnalyticsManager.SendCustomEventByArchipelago("StartArchipelago");
			break;
			case TYPE_ARCHIPELAGO.BRIDGE:
				Singleton.Instance.CameraController.AlignCameraBehindInstantly();
				Singleton.Instance.AnalyticsManager.SendCustomEventByArchipelago("StartArchipelago");
			break;
			case TYPE_ARCHIPELAGO.STICKY:
				Singleton.Instance.CameraController.AlignCameraBehindInstantly();
				Singleton.Instance.AnalyticsManager.SendCustomEventByArchipelago("StartArchipelago");
			break;
			case TYPE_ARCHIPELAGO.INQUISITION:
				if(Singleton.Instance.ActualArchipelago.GetComponentInChildren<SInquisitionManager>() != null)
				{
					Singleton.Instance.CameraController.CustomCameraAngleAfterFramEnd(78f);
					Singleton.Instance.ActualArchipelago.GetComponentInChildren<SInquisitionManager>().DoPlayerAstonishedAnimation();
					Singleton.Instance.AudioManager.SetState("TOTEMS_INQUISITION", "BEFORE_DOOR");
				}

				// Analytics for INQUISITION is sent only outside the final island.
				if(!Singleton.Instance.IsInFinalIsland)
				{
					Singleton.Instance.AnalyticsManager.SendCustomEventByArchipelago("StartArchipelago");
				}
				
			break;

		}
		StartCoroutine(WaitToDoFadeIn());
	}

	IEnumerator WaitToDoFadeIn()
	{
		// Waits one frame plus 0.2 seconds before hiding the between-archipelagos UI and fading
		// in.
		yield return null;
		yield return new WaitForSeconds(0.2f);
		Singleton.Instance.UIBetweenArchipelagos.Hide();
		Singleton.Instance.UIFadeManager.FadeIn(0f, 1f, LaunchSoundLogicNewArchipelago, BASIC_COLORS.BLACK);
		IsLoadingArchipelago = false;
		Singleton.Instance.IslandsManager.OnAllIslandsLoaded.RemoveListener(DoFadeIn);
	}

	void LaunchSoundLogicNewArchipelago()
	{
		if(!IsLoadingLastIsland)
		{
			AkSoundEngine.PostEvent("EStartPlaying_" + Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString(), Singleton.Instance.CharacterController.gameObject);
			Singleton.Instance.AudioManager.SetActualArchipelagoState("MusicIsland_" + Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString() + "_00");
			Singleton.Instance.SaveManager.Autosave();
		}
		IsLoadingLastIsland = false;
	}

	void PlaceAtBeginNextArchipelago()
	{
		Scene scene = Singleton.Instance.SceneLoader.LastSceneLoaded;
		GameObject[] rootObjects = scene.GetRootGameObjects();
		SArchipelago _arch = null;
	    // Takes the first SArchipelago found under any root object. If none is found, the old
	    // audio bank is still unloaded and the autosave still runs, but nothing is placed.
	    for (int i = 0; i < rootObjects.Length; i++)
	    {			
	    	_arch = rootObjects[i].GetComponentInChildren<SArchipelago>();
	    	if(_arch != null) {break;}
	    }

	    Debug.Log("Unload arch_" + arch_from);
	    Singleton.Instance.AudioManager.UnloadBank(arch_from);

		if(_arch != null)
		{
			Debug.Log("Load arch_" + _arch.TypeArchipelago);
			Singleton.Instance.AudioManager.LoadBank(_arch.TypeArchipelago);

			Singleton.Instance.HasChangeArchipelago = true;

	    	Singleton.Instance.CharacterController.SetPosition(_arch.InitialPosArchipelago.position);
	    	Singleton.Instance.CharacterController.SetRotation(_arch.InitialPosArchipelago.rotation);
			// INQUISITION and SOLO_ISLAND start without docking; other types moor the boat at the
			// first IODockObject under the archipelago.
			if(_arch.TypeArchipelago != TYPE_ARCHIPELAGO.INQUISITION && _arch.TypeArchipelago != TYPE_ARCHIPELAGO.SOLO_ISLAND)
			{
                IODockObject _island = _arch.GetComponentInChildren<IODockObject>();

				//To ensure the position is always the same
				Singleton.Instance.BoatManager.DockedState.SetDockingMooragePoint(_island.gameObject.transform);

				Singleton.Instance.BoatManager.ChangeState(Singleton.Instance.BoatManager.DockedState);
			}		
			Singleton.Instance.CharacterManager.ResetPlayerFully(false);
		}
		Singleton.Instance.SaveManager.Autosave();
	}
}
