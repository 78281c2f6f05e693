/*
 * Acts as the root component of one archipelago scene: it registers itself with the shared
 * Singleton, picks its palette and names its island triggers for sound. Once the islands manager
 * reports all islands loaded, it counts islands, recolors fixed islands and places the character
 * at the start point. It also owns saving: SaveElement gathers data from every modifiable child
 * SISaveElement into archipelago_data and writes it to one binary file named after this object.
 * LoadElement reads that file back, lets the children restore themselves, then places, vanishes
 * and optimizes boxes and islands either at once or after the islands have emerged.
 * GetRandomPalette hands out palettes other than the archipelago's own without repeats until the
 * pool runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Linq;

public class SArchipelago : MonoBehaviour,SISaveElement {

	public enum INITIAL_STATE_ARCHIPELAGO {NORMAL,BOAT};

	[SerializeField]
	INITIAL_STATE_ARCHIPELAGO initial_state;
	public INITIAL_STATE_ARCHIPELAGO InitialState{get{return initial_state;}}
	[SerializeField]
	string name_palette_complete;
	/// <summary>
	/// Set in Start only if the palettes manager finds name_palette_complete; otherwise it stays
	/// null and InitializeRandom then offers every loaded palette.
	/// </summary>
	Palette archipelago_palette;
	PaletteItems loaded_palettes;

	int islands_count;
	int islands_totem_count;
	public int IslandsCount{get{return islands_count;}}
	public int IslandTotemCount{get{return islands_totem_count;}}

	[SerializeField]
	Transform initial_pos_archipelago;
	[SerializeField]
	Transform initial_pos_archipelago_boat;

	//SAVE INTERFACE
	bool can_be_modified = true;
	public bool CanBeModified{
		get{
			return can_be_modified;
		}
		set{
			can_be_modified = value;
		}
	}
	/// <summary>
	/// Child save elements, rebuilt by RefreshSaveElements before each save and load so that
	/// elements added or removed since Start are included.
	/// </summary>
	List<SISaveElement> list_save_elements = new List<SISaveElement>();
	public SArchipelagoData archipelago_data;

	/// <summary>
	/// Countdown of fixed islands whose color change has not yet called back; IslandColorChanged
	/// acts when it reaches zero.
	/// </summary>
	int islands_fixed_change_colors;
	List<SIslandLogic> list_island_fixed = new List<SIslandLogic>();
	
	public Palette ArchipelagoPalette{get{return archipelago_palette;}}

	/// <summary>
	/// Palette indices still available to GetRandomPalette; they are drawn without replacement and
	/// refilled once the list is empty.
	/// </summary>
	List<int> list_random_index = new List<int>();

	public Transform InitialPosArchipelago{get{return initial_pos_archipelago;}}
	public Transform InitialPosArchipelagoBoat{get{return initial_pos_archipelago_boat;}}

	public string DataSerialized
	{
		get{
			
			throw new System.NotImplementedException();
		}
	}
	public SBaseSaveData DataToSave
	{
		get{
			return archipelago_data;
		}
	}
	[SerializeField]
	TYPE_ARCHIPELAGO type_archipelago;
	public TYPE_ARCHIPELAGO TypeArchipelago{get{return type_archipelago;}}
	/// <summary>
	/// Registers as the current archipelago in Awake so other components can find it from their
	/// Start; the islands manager, if present, is told at the same time.
	/// </summary>
	void Awake()
	{
		Singleton.Instance.ActualArchipelago = this;
		if (Singleton.Instance.IslandsManager!=null)
		{
			Singleton.Instance.IslandsManager.ArchipelagoSet();
		}
	}
	void Start () {
		if  (Singleton.Instance.PalettesManager != null)
		{
			Palette pal = Singleton.Instance.PalettesManager.GetPaletteByName(name_palette_complete);

			if (pal != null)
			{
				archipelago_palette = pal;
			}
		}

		// Loaded from Resources whether or not the palettes manager exists; if the asset is
		// missing, list_random_index stays empty.
		loaded_palettes = Resources.Load<PaletteItems>("Palettes/ListPalettes");

		if (loaded_palettes != null)
		{
			InitializeRandom();
		}
		
		Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(IslandsCreated,10);

		//SAVE INTERFACE
		list_save_elements.AddRange(GetComponentsInChildren<SISaveElement>(true));
		// GetComponentsInChildren also returns this object's own SISaveElement, listed first on
		// the root; removing index 0 keeps SaveElement and LoadElement from calling themselves.
		list_save_elements.RemoveAt(0);

		Debug.Log(type_archipelago.ToString());
		SetIslandsNames();
		// Only the CLASSIC archipelago loads its audio bank here.
		if (TypeArchipelago == TYPE_ARCHIPELAGO.CLASSIC)
		{
			Debug.Log("Loadbank "+TypeArchipelago);
			Singleton.Instance.AudioManager.LoadBank(TypeArchipelago);
		}
	}

	/// <summary>
	/// Gives each island trigger, inactive ones included, a sound name built from the archipelago
	/// type and a two-digit running count: the third counted trigger in a CLASSIC archipelago
	/// becomes MusicIsland_CLASSIC_03. Triggers with SCustomNameIsland are skipped before the count
	/// advances, so they leave no gap. Only triggers holding a totem or portal activator also get
	/// IndexInArchipelago.
	/// </summary>
	void SetIslandsNames()
	{
		SIslandTrigger[] ists = GetComponentsInChildren<SIslandTrigger>(true);
		int counter =1;
		string name = string.Empty;
		for (int i =0; i < ists.Length ; i++)
		{
			if (ists[i].GetComponentInChildren<SCustomNameIsland>() != null)
			{
				continue;
			}
			
			if (ists[i].GetComponentInChildren<SIOTotem>() != null)
			{
				
				name = "MusicIsland_"+TypeArchipelago.ToString()+"_"+counter.ToString("00");
				SNameIslandByOrder name_by_order = ists[i].gameObject.AddComponent<SNameIslandByOrder>();
				name_by_order.NameForSound = name;
				name_by_order.IndexInArchipelago = counter;
			}
			else if (ists[i].GetComponentInChildren<SIOPortalActivator>() != null)
			{
				name = "MusicIsland_"+TypeArchipelago.ToString()+"_"+counter.ToString("00");
				SNameIslandByOrder name_by_order = ists[i].gameObject.AddComponent<SNameIslandByOrder>();
				name_by_order.NameForSound = name;
				name_by_order.IndexInArchipelago = counter;
			}
			else
			{
				name = "MusicIsland_"+TypeArchipelago.ToString()+"_"+counter.ToString("00");
				SNameIslandByOrder name_by_order = ists[i].gameObject.AddComponent<SNameIslandByOrder>();
				name_by_order.NameForSound = name;
			}

			counter ++;
		}
	}
	/// <summary>
	/// Counts generators and those holding a totem, inactive totems included. It starts the palette
	/// color change on each fixed island with IslandColorChanged as its callback, then moves the
	/// character to the archipelago start transform.
	/// </summary>
	void IslandsCreated()
	{
		IslandGenerator[] isl_generators = GetComponentsInChildren<IslandGenerator>();

		islands_count = isl_generators.Length;
		islands_totem_count = 0;
		for (int i =0; i < isl_generators.Length;i++)
		{
			if (isl_generators[i].GetComponentsInChildren<SIOTotem>(true).Length>0)
			{
				islands_totem_count++;
			}

			if (isl_generators[i].GetComponent<SIslandFixed>() != null)
			{
				isl_generators[i].ChangeColor(ArchipelagoPalette,IslandColorChanged);
				list_island_fixed.Add(isl_generators[i].GetComponent<SIslandLogic>());
				islands_fixed_change_colors++;
			}
		}

		Singleton.Instance.CharacterController.SetPosition(InitialPosArchipelago.position);
		Singleton.Instance.CharacterController.SetRotation(InitialPosArchipelago.rotation);
	}
	/// <summary>
	/// Each finished color change lowers the countdown; when the last fixed island reports, all
	/// fixed islands are registered as completed in one pass.
	/// </summary>
	void IslandColorChanged()
	{
		islands_fixed_change_colors --;

		if (islands_fixed_change_colors == 0)
		{
			for(int i =0; i< list_island_fixed.Count;i++)
			{
				Singleton.Instance.CompletedIslandsOptimization.AddIslandAsCompleted(list_island_fixed[i].transform);	
			}
		}
	}
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Only active SPuzzleEmerge children are moved, here and in SubMergeAll, because no
	/// includeInactive flag is passed.
	/// </summary>
	public void EmergeAll()
	{
		SPuzzleEmerge[] list_island = GetComponentsInChildren<SPuzzleEmerge>();

		for (int i =0 ; i < list_island.Length;i++)
		{
			list_island[i].GoToFinalPos();
		}

	}
	public void SubMergeAll()
	{
		SPuzzleEmerge[] list_island = GetComponentsInChildren<SPuzzleEmerge>();

		for (int i =0 ; i < list_island.Length;i++)
		{
			list_island[i].GoToInitialPos();
		}
	}

	/// <summary>
	/// Appends the index of every loaded palette except the archipelago's own. For example, four
	/// palettes with the archipelago palette at index 1 give 0, 2 and 3. It appends rather than
	/// replaces, so it relies on the list being empty when it is called.
	/// </summary>
	void InitializeRandom()
	{
		
		for (int i =0 ; i < loaded_palettes.list_palettes.Count ; i++)
		{
			if (archipelago_palette != null)
			{
				if (archipelago_palette == loaded_palettes.list_palettes[i])
				{
				}
				else
				{
					list_random_index.Add(i);
				}
			}
			else
			{
				list_random_index.Add(i);
			}
		}
	}
	/// <summary>
	/// Random.Range with ints excludes its upper bound, so any remaining slot can be picked. The
	/// picked index is removed and the list refilled once empty, so with three candidates each is
	/// returned once per cycle of three draws.
	/// </summary>
	public Palette GetRandomPalette()
	{
		int index = Random.Range(0,list_random_index.Count);
		int actual = list_random_index[index];
		list_random_index.RemoveAt(index);

		
		if (list_random_index.Count==0)
		{
			InitializeRandom();
		}

		return loaded_palettes.list_palettes[actual];
	}

	//SAVE INTERFACE FUNCTIONS
	void RefreshSaveElements()
	{
		list_save_elements.Clear();
		list_save_elements.AddRange(GetComponentsInChildren<SISaveElement>(true));
		list_save_elements.RemoveAt(0);
	}
	/// <summary>
	/// Linear search returning the first record whose GUID matches exactly, or null when none does.
	/// </summary>
	public SBaseSaveData GetSaveDataFromGUID(string _guid)
	{
		for (int i =0; i < archipelago_data.list_data_saved.Count; i++ )
		{
			if (string.Equals(archipelago_data.list_data_saved[i].GUID_data,_guid))
			{
				return archipelago_data.list_data_saved[i];
			}
		}

		return null;
	}
	/// <summary>
	/// Earlier records are cleared first so a repeated save does not duplicate entries. Each
	/// non-null modifiable child saves itself before its DataToSave is added, so the list follows
	/// the child order. The whole archipelago_data is then written with BinaryFormatter to
	/// SavedataPath plus this object's name plus .savegame, replacing any older file.
	/// </summary>
	public void SaveElement()
	{
		archipelago_data.list_data_saved.Clear();
		RefreshSaveElements();

		for (int i =0; i < list_save_elements.Count; i++)
		{
			if (list_save_elements[i] != null)
			{
				if (list_save_elements[i].CanBeModified == true)
				{
					list_save_elements[i].SaveElement();
					archipelago_data.list_data_saved.Add(list_save_elements[i].DataToSave);
				}
			}
		}
		string filePath = Singleton.Instance.SaveManager.SavedataPath + transform.name +".savegame";
		BinaryFormatter bf = new BinaryFormatter();
      
		File.Delete(filePath);
		FileStream file = File.Create(filePath);
		bf.Serialize(file,DataToSave);

		file.Close();
	}
	public void LoadElement()
	{
		// Uses the same path as SaveElement; when no save file exists, nothing happens.
		string filePath = Singleton.Instance.SaveManager.SavedataPath + transform.name +".savegame";
		if(File.Exists(filePath))
		{
			
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Open(filePath, FileMode.Open);

			SBaseSaveData loaded_data = (SBaseSaveData)bf.Deserialize(file);
			file.Close();

			// The cast throws if the file holds a different SBaseSaveData type.
			archipelago_data = (SArchipelagoData)loaded_data;

			// archipelago_data is replaced before the children load, so any GetSaveDataFromGUID
			// call made during their LoadElement sees the loaded records.
			RefreshSaveElements();

			for (int i =0 ; i < list_save_elements.Count;i++)
			{
				if (list_save_elements[i] != null )
				{
					if (list_save_elements[i].CanBeModified == true)
					{
						
						list_save_elements[i].LoadElement();
						
					}
				}
			}

			// With nothing left to emerge, the emerged event is raised now, then boxes are placed
			// and islands optimized immediately; unlike the deferred branch, boxes are not
			// vanished here.
			if (Singleton.Instance.IslandsManager.CountIslandsToEmerge == 0)
			{
				Debug.Log("There are no islands to emerge after load");
				Singleton.Instance.GameManager.HasToWaitForEmerge();
				Singleton.Instance.IslandsManager.OnAllIslandsEmerged.Invoke();
				FirstPlacementBoxesInIslands();
				OptimizeAllIslands();

			}
			else
			{
				Singleton.Instance.GameManager.HasToWaitForEmerge();
				// Otherwise the same steps plus vanishing are queued on OnAllIslandsEmerged, in
				// the order place, vanish, optimize.
				Singleton.Instance.IslandsManager.OnAllIslandsEmerged.AddListener(PlaceAllBoxesInArchipelago);
				Singleton.Instance.IslandsManager.OnAllIslandsEmerged.AddListener(VanishAllBoxes);
				Singleton.Instance.IslandsManager.OnAllIslandsEmerged.AddListener(OptimizeAllIslands);
			}

		}


	}
	void OptimizeAllIslands()
	{
		SIslandLogic[] list_island = GetComponentsInChildren<SIslandLogic>();
		for (int i =0;i <list_island.Length;i++)
		{
			if (list_island[i].IsCompleted == true)
			{
				Singleton.Instance.CompletedIslandsOptimization.AddIslandAsCompleted(list_island[i].transform);
			}
		}
	}

	void FirstPlacementBoxesInIslands()
	{
		PlaceAllBoxesInArchipelago();
	}

	void PlaceAllBoxesInArchipelago()
	{
		SIslandLogic[] list_islands = GetComponentsInChildren<SIslandLogic>();
		for (int i =0; i <list_islands.Length ; i++)
		{
			list_islands[i].PlaceAllBoxexInPlace();
		}
	}
	/// <summary>
	/// Only islands with an SIslandBoxesVanish component hide their boxes.
	/// </summary>
	void VanishAllBoxes()
	{
		SIslandLogic[] list_islands = GetComponentsInChildren<SIslandLogic>();
		for (int i =0; i <list_islands.Length ; i++)
		{
			if (list_islands[i].GetComponent<SIslandBoxesVanish>() != null)
			{
				list_islands[i].GetComponent<SIslandBoxesVanish>().VanishBoxes();		
			}
		}
	}

	/// <summary>
	/// Editor context-menu action that completes every active island, passing false to
	/// CompleteIsland.
	/// </summary>
	[ContextMenu("CompleteAllISlands")]
	void CompleteAllISlands()
	{
		SIslandLogic[] list_islands = GetComponentsInChildren<SIslandLogic>();
		for (int i =0; i <list_islands.Length ; i++)
		{
			list_islands[i].CompleteIsland(false);
		}
	}
}
