/*
 * Owns the options data, loads and saves it with BinaryFormatter in the persistent data folder,
 * and gates when graphic settings may touch the engine. At start it waits briefly, then loads the
 * file, or builds and saves defaults if none exists, and applies every group while
 * CanApplyGraphicOptions is raised. The flag is lowered afterwards, so later graphic edits take
 * effect only through ApplyGraphicOptions. It also builds the deduplicated resolution list that
 * SGraphicOptions indexes.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using Text =  UnityEngine.UI.Text;

[System.Serializable]
public class SOptionsManager : MonoBehaviour 
{
	public bool is_changing_quality = false;
	[SerializeField] SOptionsData options_data = new SOptionsData();
	List <Resolution> list_valid_resolutions = new List<Resolution>();
	bool can_apply_graphic_options = false;

	class OptionsBinder : SerializationBinder
	{
		public override System.Type BindToType (string assemblyName, string typeName)
		{
			// Resolves names only against the assembly holding SOptionsData and rejects anything
			// else, so loading fails with SerializationException on an unknown type.
			System.Type type = typeof(SOptionsData).Assembly.GetType (typeName);
			if (type == null)
			{
				throw new SerializationException ("[SOLO/GAME OPTIONS] - Type not allowed: " + typeName);
			}
			return type;
		}
	}

	public SOptionsData OptionsData
	{
		get{return options_data;}
	}
	public bool CanApplyGraphicOptions
	{
		get{return can_apply_graphic_options;}
		set{can_apply_graphic_options = value;}
	}

	public bool IsRefreshingScreen{ set; get ; }
	public List<Resolution> ListValidResolutions
	{
		get
		{
			// The list is built lazily on first read; the 1080p fallback means it is never empty
			// afterwards, so its last index is always valid.
			if (list_valid_resolutions.Count == 0)
			{
				Resolution[] all_resolutions = Screen.resolutions;
				for (int i = 0 ; i < all_resolutions.Length; i++)
				{
					AddToValidResolutions (all_resolutions [i]);
				}
				AddFullHDResolutionIfNeeded ();
			}
			return list_valid_resolutions;
		}
	}
	void AddFullHDResolutionIfNeeded()
	{
		bool hd_resolution_added = false;
		for (int i = 0 ; i < list_valid_resolutions.Count; i++)
		{
			if (list_valid_resolutions [i].width == 1920 && list_valid_resolutions [i].height == 1080)
			{
				hd_resolution_added = true;
			}
		}
		// 1920x1080 is appended at the end when missing, so it then becomes the entry that -1
		// selects.
		if (hd_resolution_added == false)
		{
			Resolution hd = new Resolution ();
			hd.width = 1920;
			hd.height = 1080;
			list_valid_resolutions.Add (hd);
		}
	}
	void AddToValidResolutions(Resolution _resolution_to_add)
	{
		// Only width and height count, so one size reported at 60 and 75 Hz gives a single entry.
		for (int i = 0 ; i < list_valid_resolutions.Count; i++)
		{
			if (_resolution_to_add.width == list_valid_resolutions [i].width)
			{
				if (_resolution_to_add.height == list_valid_resolutions [i].height)
				{
					return;
				}
			
			}
		}
		list_valid_resolutions.Add (_resolution_to_add);
	}
	void Awake()
	{
		Singleton.Instance.OptionsManager = this;
	}
	void Start()
	{
		StartCoroutine (LateStart ());
	}
	IEnumerator LateStart()
	{
		CanApplyGraphicOptions = true;
		// Values are applied 0.2 seconds of scaled time after Start; the graphics flag is raised
		// before the wait and lowered only after applying.
		yield return new WaitForSeconds (0.2f);
		LoadOptions ();
		if (options_data != null)
		{
			OptionsData.Initialize ();
			OptionsData.SetGameAsOptions ();
		}
		else
		{
			// When there is no save file, fresh data gets the default assets, is applied and is
			// written, so the next run takes the load branch.
			options_data = new SOptionsData ();
			options_data.Initialize ();
			options_data.SetAsDefault ();
			options_data.SetGameAsOptions ();
			SaveOptions ();
		}
		CanApplyGraphicOptions = false;
	}
	public void SetGraphicsAsConfiguredQuality(QUALITY_SETTINGS _quality)
	{
		options_data.SetGraphicsAsConfiguredQuality (_quality);
		if (! Singleton.Instance.IsInMainMenu)
		{
			Singleton.Instance.PauseMenuManager.PauseMenuUI.RefreshUIActualScreen ();
		}
		else
		{
			SMainMenuSingleton.Instance.MainMenuOptions.OptionsUI.RefreshUIActualScreen ();
		}
	}
	public void ApplyGraphicOptions()
	{
		// The flag is raised only around this apply so the graphic setters reach the engine; the
		// file is written before applying.
		CanApplyGraphicOptions = true; 
		SaveOptions ();
		OptionsData.GraphicOptions.SetGameAsOption ();
		CanApplyGraphicOptions = false;
	}
	public void CancelGraphicChanges()
	{
		// Reloading replaces the whole options_data, which drops unsaved sound and game edits too,
		// then reapplies graphics with the flag as it stands.
		LoadOptions ();
		if (options_data != null)
		{
			OptionsData.GraphicOptions.SetGameAsOption ();
		} 
		else 
		{
			Debug.LogError ("[SOLO/GAME OPTIONS] - Options data == null");
		}
	}
	public void ResetGraphicOptionsAsDefault()
	{
		// Copies the default graphics asset, reapplies it, saves, and refreshes whichever options
		// UI is open.
		options_data.GraphicOptions.SetAsDefault ();
		OptionsData.GraphicOptions.SetGameAsOption ();
		SaveOptions ();
		if (!Singleton.Instance.IsInMainMenu)
		{
			Singleton.Instance.PauseMenuManager.PauseMenuUI.RefreshUIActualScreen ();
		}
		else
		{
			SMainMenuSingleton.Instance.MainMenuOptions.OptionsUI.RefreshUIActualScreen ();
		}
	}
	public void ResetGameOptionsAsDefault()
	{
		options_data.GameOptions.SetAsDefault ();
		options_data.GameOptions.SetGameAsOption ();
		SaveOptions ();
		if (!Singleton.Instance.IsInMainMenu)
		{
			Singleton.Instance.PauseMenuManager.PauseMenuUI.RefreshUIActualScreen ();
		}
		else
		{
			SMainMenuSingleton.Instance.MainMenuOptions.OptionsUI.RefreshUIActualScreen ();
		}
	}
	public void SetGameAsOptions()
	{
		options_data.SetGameAsOptions ();
	}
	public void SaveOptions()
	{
		BinaryFormatter bf = new BinaryFormatter ();
		// File.Create overwrites any previous file.
		FileStream file = File.Create (Application.persistentDataPath + "/OptionsData.solo");
		bf.Serialize (file, options_data);
		file.Close ();
	}
	public void LoadOptions()
	{
		if (File.Exists (Application.persistentDataPath + "/OptionsData.solo"))
		{
			BinaryFormatter bf = new BinaryFormatter ();
			bf.Binder = new OptionsBinder ();
			FileStream file = File.Open (Application.persistentDataPath + "/OptionsData.solo", FileMode.Open);
			options_data = (SOptionsData)bf.Deserialize (file);
			file.Close ();
		} 
		else
		{
			// Null signals a missing file; callers check for it before using options_data.
			options_data = null;
		}
	}
}
