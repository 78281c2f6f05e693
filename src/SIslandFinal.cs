/*
 * Drives the final island: on Start it registers itself in the Singleton, blocks camera orbit and
 * back seeking, and waits for all islands to load. LogicFinalIslandIsland then fades in, places
 * the player, swaps the player and lover appearances and switches the boat and music. It returns
 * camera control after 3 seconds and starts the credits after 5. When the credits manager reports
 * the white credits finished, a flag is set and OnWhiteCreditsFinished is raised.
 */
using UnityEngine;
using UnityEngine.Events;

public class SIslandFinal : SIslandLogic {


	bool white_credits_finished;
	public bool WhiteCreditsFinished{get{return white_credits_finished;}}
	public UnityEngine.Events.UnityEvent OnWhiteCreditsFinished = new UnityEngine.Events.UnityEvent();

	// Use this for initialization
	void Start ()
	{
		Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(LogicFinalIslandIsland,10);
		Singleton.Instance.FinalIsland = this;
		Singleton.Instance.IsInFinalIsland = true;

		Singleton.Instance.CreditsManager.OnWhiteCreditsFinished.AddListener(AfterWhiteCreditsEnded);

		Singleton.Instance.CameraController.BlockOrbit = true;
		Singleton.Instance.CameraController.BackSeekingEnabled = false;
	}
	public void LogicFinalIslandIsland()
	{


		Singleton.Instance.UIFadeManager.FadeIn(
			2,
			1,
			null,
			BASIC_COLORS.BLACK);

		PlacePlayerInIsland(true,false);

		// The player's current appearance is kept before it is overwritten, so the player takes
		// the lover's gender and the lover then takes the player's former one.
		SCharacterSelection.GENDER app = Singleton.Instance.CharacterSelection.PlayerAppearence;
		
		Singleton.Instance.CharacterSelection.SetSailorGender(Singleton.Instance.CharacterSelection.LoverGender);
		Singleton.Instance.CharacterSelection.SetAppearence(Singleton.Instance.CharacterSelection.LoverGender);
		
		
		Singleton.Instance.CharacterSelection.SetMeshes();

		if (Singleton.Instance.CharacterSelection.LoverGender == app)
		{
			Singleton.Instance.CharacterSelection.ChangeMaterial(Singleton.Instance.CharacterManager, Singleton.Instance.CharacterSelection.LoverGender,false);
		}
		
		Singleton.Instance.CharacterSelection.SetLoveGender(app,true);
		
		Singleton.Instance.CameraController.AlignCameraInFrontInstantly();

		Singleton.Instance.BoatManager.ChangeBoatMatToLover();


		Singleton.Instance.AudioManager.SetActualArchipelagoState("Music_INQUISITION_FINAL_ISLAND");


		// Invoke finds its method by name string, so renaming ShowCreditsAfterDelay or
		// ReturnControlToplayer breaks these delayed calls.
		Invoke("ShowCreditsAfterDelay",5);


		Singleton.Instance.BoatManager.SetActivePimpollo(false);
		Invoke("ReturnControlToplayer",3);

		
	}
	void ReturnControlToplayer()
	{
		Singleton.Instance.CameraController.BlockOrbit = false;
		Singleton.Instance.CameraController.BackSeekingEnabled =true;
	}
	public void ShowCreditsAfterDelay()
	{
		Singleton.Instance.CreditsManager.StartInGameCredits(false);
	}

	void AfterWhiteCreditsEnded()
	{
		white_credits_finished = true;

		if (OnWhiteCreditsFinished != null)
		{
			OnWhiteCreditsFinished.Invoke();
		}
	}
	
}
