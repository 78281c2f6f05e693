/*
 * Owns the save folder under the persistent data path and coordinates saving and loading across
 * managers reached through Singleton.Instance. Loading takes two passes. DoLoadFromMenu fades out,
 * LoadAfterFade sets HasToLoad and reloads this scene, and Start on the reloaded instance reads
 * the general data and opens the saved scene. It then waits for all islands before LoadGame
 * restores each manager and raises OnLoadFinished. Saving writes the general record with
 * BinaryFormatter and asks each manager to save itself.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


public class SSaveManager : MonoBehaviour {
	[SerializeField] private bool debug_block_save_after_intro = false;
	private string path_general_data;
	private GeneralSaveData general_save_data = new GeneralSaveData();
	private string savedata_path;
	[SerializeField] private bool delete_on_play = false;

	[SerializeField] private bool is_autosave_allowed = true;
	private bool is_loading_game = false;

	public UnityEvent OnLoadFinished = new UnityEvent();

	public bool DebugBlockSaveAfterIntro {
		get {
			return debug_block_save_after_intro;
		}
	}

	public GeneralSaveData GeneralSaveData {
		get {
			return general_save_data;
		}
	}

	public string SavedataPath
	{
		get
		{
			return savedata_path;
		}
	}

    #region Unity callback
    void Awake () 
	{
		Singleton.Instance.SaveManager = this;

		// Example: with a persistent path of /data, the folder is /data/SaveData/ and the general
		// record is /data/SaveData/GeneralData.savegame.
		savedata_path = Application.persistentDataPath + "/SaveData/";
		Debug.Log("Persistent data path is " + savedata_path);
		path_general_data = savedata_path + "GeneralData.savegame";

		// With delete_on_play, every existing save is wiped before the folder is recreated below.
		if(delete_on_play)
		{
			if (Directory.Exists(Application.persistentDataPath + "/SaveData"))
			{
				Directory.Delete(Application.persistentDataPath + "/SaveData", true);
			}
		}

		if (!Directory.Exists(Application.persistentDataPath + "/SaveData"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/SaveData");
		}
	}

    void Start () 
	{
		if(Singleton.Instance.HasToLoad)
		{
			// Clearing the flag here means only the reload started by LoadAfterFade restores a
			// save.
			Singleton.Instance.HasToLoad = false;
			LoadGeneralData();

			Singleton.Instance.SceneLoader.LoadScene( general_save_data.scene_name_to_load );

			// LoadGame needs the islands of the saved scene, so it waits for OnAllIslandsLoaded;
			// LoadAfterISlandsCreated unsubscribes so the load runs once.
			Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(LoadAfterISlandsCreated);
		}
	}

	private void LoadAfterISlandsCreated()
	{
		LoadGame();
		Singleton.Instance.IslandsManager.OnAllIslandsLoaded.RemoveListener(LoadAfterISlandsCreated);
	}
	#endregion


	public void Update () 
	{
	}

	public SBaseSaveData GetSaveDataFromGUID( string _guid )
	{
		// Searches the current archipelago when on the sea surface, otherwise the current cave.
		if(Singleton.Instance.EnviroChanges.ActualEnviro == TYPE_ENVIRO.SURFACE_SEA )
		{
			return Singleton.Instance.ActualArchipelago.GetSaveDataFromGUID( _guid );
		}

		return Singleton.Instance.CavesManager.ActualCave.GetSaveDataFromGUID(_guid);
	}

	#region Loading
	public void DoLoadFromMenu()
	{
		// Input receivers are reset at once while the fade runs; the reload itself happens in
		// LoadAfterFade when the fade ends.
		Singleton.Instance.UIFadeManager.FadeOut(0, 1f,LoadAfterFade, BASIC_COLORS.BLACK);
		Singleton.Instance.InputManager.ResetAllReceivers();
	}

	private void LoadAfterFade()
	{
		// HasToLoad must be set before the reload, because Start on the reloaded instance reads
		// it.
		Singleton.Instance.HasToLoad = true;
		Singleton.Instance.SoundIsMutedWhileLoading = true;
		AkSoundEngine.SetRTPCValue("Master_Vol_Slide", 0f, null, 2500, AkCurveInterpolation.AkCurveInterpolation_Exp1);
		// Time escale to avoid crazy behaviours at loading scene
		Time.timeScale = 1f;

		Application.backgroundLoadingPriority = ThreadPriority.Low;
		// Reloads this object's own scene in single mode, discarding the running scene state.
		SceneManager.LoadScene(gameObject.scene.name);
		// Stop all audio cause if we dont do this the load will start in a few seconds and we dont have enough time to stop all from SAudioManager
		// so Main Music Wwise Event will starts from the start
		AkSoundEngine.StopAll();
	}
	#endregion

	#region Saving
	public void Autosave(bool _show_ui = true)
	{
		// When autosave is disabled, nothing is written and no UI is shown.
		if(is_autosave_allowed)
		{
			if(_show_ui)
			{
				DoAutosaveUI();
			}

			SaveGame();
		}
		else
		{
			Debug.Log("Autosave is disabled");
		}
	}

	public void DoAutosaveUI()
	{
		Singleton.Instance.UISave.ShowAutosaveUI();
	}

	public void SaveGame()
	{
        Singleton.Instance.ActualArchipelago.SaveElement();
		SaveGeneralData();
		Singleton.Instance.InventoryManager.SaveElement();
		Singleton.Instance.NarrativeSaveManager.SaveElement();
		Singleton.Instance.SideMissionPhotoManager.SavePolaroids();
		Singleton.Instance.BoatManager.SaveElement();
		Singleton.Instance.AudioManager.SaveElement();
		Singleton.Instance.SteamStatsSaveManager.SaveElement();
	}
		

	private void SaveGeneralData()
	{
		// The scene stored here is the one Start later reopens through the scene loader.
		general_save_data.scene_name_to_load = Singleton.Instance.ActualArchipelago.gameObject.scene.name;

		BinaryFormatter bf2 = new BinaryFormatter();
		// The old file is removed and a new one created; File.Delete does nothing when the file is
		// missing.
		File.Delete(path_general_data);
		FileStream file_2 = File.Create(path_general_data);
		bf2.Serialize(file_2, general_save_data);
		file_2.Close();
	}

	public void LoadGame()
	{
		// General data is read again here, replacing the copy read in Start.
		Singleton.Instance.NarrativeSaveManager.LoadElement();
		Singleton.Instance.ActualArchipelago.LoadElement();
		LoadGeneralData();
		Singleton.Instance.SideMissionPhotoManager.LoadPolaroidsInDisk();
		Singleton.Instance.InventoryManager.LoadElement();
		Singleton.Instance.BoatManager.LoadElement();
		Singleton.Instance.AudioManager.LoadElement();
		Singleton.Instance.SteamStatsSaveManager.LoadElement();

		// At the end of all load call the event
		if (OnLoadFinished != null)
		{
			OnLoadFinished.Invoke() ;
		}
	}

	private void LoadGeneralData()
	{
		// With no file, general_save_data is left unchanged.
		if (File.Exists(path_general_data))
		{
			BinaryFormatter bf = new BinaryFormatter();
			// The binder limits the stream to GeneralSaveData; any other type name ends
			// deserialization with a SerializationException.
			bf.Binder = new GeneralDataBinder();
			FileStream file = File.Open(path_general_data, FileMode.Open);
			SBaseSaveData sd = (SBaseSaveData)bf.Deserialize(file);
			file.Close();

			general_save_data = (GeneralSaveData)sd;
		}
	}

	// Only the general data type may be read back from the general save file
	private sealed class GeneralDataBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// Only the full type name is compared; the assembly name in the stream is ignored.
			if (typeName == typeof(GeneralSaveData).FullName)
			{
				return typeof(GeneralSaveData);
			}
			throw new SerializationException("Unexpected type in general save data: " + typeName);
		}
	}
	#endregion
}
