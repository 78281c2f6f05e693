/*
 * Drives one island's runtime state: it saves and loads its SIslandData, places the player on it,
 * settles its boxes after a load and recolors it once completed. LoadElement restores the data and
 * raises flags. The deferred work runs when IsEmerging is set back to false, which places the
 * player again and reports the emerge to the islands manager. Start hooks chunk optimisation onto
 * the islands manager's all-loaded event and adjusts child layers and static batching. Completion
 * goes through the island generator's color change, whose callback hands the island to the
 * completed-islands optimisation.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public class SIslandLogic : MonoBehaviour, SISaveElement
{
    private SArchipelago island_archipelago = null;

    private bool is_emerging = false;
    /// <summary>
    /// These flags are set by LoadElement and consumed once when emerging ends.
    /// </summary>
    private bool has_to_set_position_in_island = false, has_to_do_logic_emerge_load = false;
    private bool can_be_modified = true;

    /// <summary>
    /// LoadElement replaces this object wholesale when saved data exists, and DataToSave exposes
    /// this same object.
    /// </summary>
    private SIslandData island_data = new SIslandData();

    public UnityEngine.Events.UnityEvent OnIslandEmerged = new UnityEngine.Events.UnityEvent();

    public bool CanBeModified { get { return can_be_modified; } set { can_be_modified = value; } }
    public SBaseSaveData DataToSave { get { return island_data; } }
    public bool IsActualIsland { get { return island_data.is_actual_island; } 
        set 
        {
            island_data.is_actual_island = value;
            if (island_data.is_actual_island)
            {
            }
        } 
    }

    public bool IsEmerging
    {
        get { return is_emerging; }
        // Only the change to false does any work. The pending placement and load logic run then,
        // and each flag is cleared so its work happens once per load.
        set 
        { 
            is_emerging = value;
            if (!is_emerging)
            {
                if (has_to_set_position_in_island)
                {
                    has_to_set_position_in_island = false;
                    PlacePlayerInIsland();
                    Singleton.Instance.CameraController.CustomCameraAngleAfterFramEnd(78);
                }

                if (has_to_do_logic_emerge_load)
                {
                    // Boxes vanish again only on islands the player is not on.
                    if (!IsActualIsland && GetComponent<SIslandBoxesVanish>() != null)
                    {
                        GetComponent<SIslandBoxesVanish>().VanishBoxes();
                    }

                    Singleton.Instance.IslandsManager.IslandEmerged();
                    has_to_do_logic_emerge_load = false;
                }
            }
        }
    }
    public bool HasBeenVisited { get { return island_data.has_been_visited; } set { island_data.has_been_visited = value; } }
    /// <summary>
    /// Relies on SCompletedData's conversion to bool, and is false when no data object exists.
    /// </summary>
    public bool IsCompleted { get { return (island_data != null) && (bool)island_data.data_completed; } }

    void Start()
    {
        island_archipelago = GetComponentInParent<SArchipelago>();
        // Chunk optimisation waits until every island has loaded. The 10 is the priority argument
        // that the islands manager's event takes.
        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(DeleteChunksNotNeeded, 10);
        SetCulledIfNotIsland();
        SetStaticBatchFolders();
    }

    private void DeleteChunksNotNeeded()
    {
        if (GetComponent<IslandGenerator>() != null)
        {
            GetComponent<IslandGenerator>().OptimizeGeneratedIsland();
        }
    }

    private void SetStaticBatchFolders()
    {
        // Adds SIgnoreStaticBatch to the child named non_static_objects, if one exists.
        Transform grass_editor = TGScriptUtils.GetFirstTransformInChildsByName(transform, "non_static_objects");
        if (grass_editor != null)
        {
            grass_editor.gameObject.AddComponent<SIgnoreStaticBatch>();
        }
    }

    private void SetCulledIfNotIsland()
    {
        Transform particles = TGScriptUtils.GetFirstTransformInChildsByName(transform, "particles");
        if (particles != null)
        {
            TGScriptUtils.ChangeLayerRecursiveIfDeafult(particles.gameObject, LayerMask.NameToLayer("Particles"));
        }
    }

    /// <summary>
    /// _custom_place_prioritary picks whether the custom spot or the bench is tried first. With
    /// neither present, the player is dropped 10 units above the world-space centre of the island's
    /// SIslandBounds. The bench path does not call ResetPlayerFully.
    /// </summary>
    public void PlacePlayerInIsland(bool _inmediatly = false, bool _custom_place_prioritary = true)
    {
        SBasicBench bench = GetComponentInChildren<SBasicBench>();
        // Passing true also finds inactive placement markers, while the bench search sees only
        // active ones.
        SCustomIslandPlacementPlayer custom_placement_player = GetComponentInChildren<SCustomIslandPlacementPlayer>(true);
        if (_custom_place_prioritary)
        {
            if (custom_placement_player != null)
            {
                custom_placement_player.PlaceAtCustomPos();
                Singleton.Instance.CharacterManager.ResetPlayerFully(false);
                return;
            }
            else if (bench != null)
            {
                bench.ForcePlayerToBeSit(_inmediatly);
                return;
            }
        }
        else
        {
            if(bench != null)
            {
                bench.ForcePlayerToBeSit(_inmediatly);
                return;
            }
            else if(custom_placement_player != null)
            {
                custom_placement_player.PlaceAtCustomPos();
                Singleton.Instance.CharacterManager.ResetPlayerFully(false);
                return;
            }
        }

        Singleton.Instance.CharacterController.SetPosition(transform.TransformPoint(GetComponent<SIslandBounds>().IslandBounds.center) + Vector3.up * 10);
        Singleton.Instance.CharacterManager.ResetPlayerFully(false);
    }

    public void PlaceAllBoxexInPlace()
    {
        // Runs in two passes: every modifiable box, inactive ones included, is placed before any
        // box runs its after-load logic, so that logic sees every box's final position.
        SBaseBox[] boxes = GetComponentsInChildren<SBaseBox>(true);
        for (int i = 0; i < boxes.Length; i++)
        {
            if(boxes[i].CanBeModified)
            {
                boxes[i].PlaceAsLoaded(false);
            }
        }

        for (int i = 0; i < boxes.Length; i++)
        {
            if (boxes[i].CanBeModified)
            {
                boxes[i].CustomLogicAfterLoadAndBoxPlaced();
            }
        }
    }

    public void ForceBoxesToLooseSpecificRoot(SBaseBox _box_to_unroot)
    {
        // Scans only active boxes, and any box rooted to _box_to_unroot loses that root.
        SBaseBox[] boxes = GetComponentsInChildren<SBaseBox>();
        for (int i = 0; i < boxes.Length; i++)
        {
            if(boxes[i].RootedBox != null && boxes[i].RootedBox == _box_to_unroot)
            {
                boxes[i].RootedBox = null;
            }
        }
    }

    /// <summary>
    /// When called from a load, the recolor runs without a callback, so AfterLerpCompleted is not
    /// called from here. The completed flag is set even when there is no archipelago or generator.
    /// </summary>
    public virtual void CompleteIsland(bool _from_load = false)
    {
        if (island_archipelago != null && GetComponent<IslandGenerator>() != null)
        {
            if (!_from_load)
            {
                GetComponent<IslandGenerator>().ChangeColor(island_archipelago.ArchipelagoPalette, AfterLerpCompleted);
            }
            else
            {
                GetComponent<IslandGenerator>().ChangeColor(island_archipelago.ArchipelagoPalette);
            }
        }
        island_data.data_completed.is_completed = true;
    }

    void AfterLerpCompleted()
    {
        Singleton.Instance.CompletedIslandsOptimization.AddIslandAsCompleted(transform);
    }

    private void PlayerEntersIsland()
    {
    }

    public void SaveElement()
    {
        // Writes transform state through PrepareToSave, then copies the starfall flag so that
        // stars already launched are not launched again after a reload.
        DataToSave.PrepareToSave(transform);
        if (GetComponent<SStarfallIslandBehaviour>() != null)
        {
            island_data.star_fall_not_launch = GetComponent<SStarfallIslandBehaviour>().DoNotLaunch;
        }
    }

    public void LoadElement()
    {
        SGUID guid = GetComponent<SGUID>();
        if (guid != null)
        {
            // The ?? keeps the current data when the save manager has nothing for this GUID.
            island_data = (SIslandData)Singleton.Instance.SaveManager.GetSaveDataFromGUID(GetComponent<SGUID>().GUID) ?? island_data;
            if ((bool)island_data.data_completed)
            {
                // Passing _from_load as true skips the completion callback.
                CompleteIsland(true);
            }

            if(island_data.is_actual_island)
            {
                // The player is placed now and, through this flag, placed again once emerging
                // ends.
                has_to_set_position_in_island = true;
                PlacePlayerInIsland();
                Singleton.Instance.CameraController.CustomCameraAngleAfterFramEnd(78);
            }

            if (GetComponent<SStarfallIslandBehaviour>() != null)
            {
                GetComponent<SStarfallIslandBehaviour>().DoNotLaunch = island_data.star_fall_not_launch;
                if(island_data.star_fall_not_launch)
                {
                    GetComponent<SStarfallIslandBehaviour>().ForceShowBoxesFromLoad();
                }
            }

            // The IsEmerging setter consumes this flag and reports the emerge to the islands
            // manager. Boxes vanish here on every island, and again on emerge for islands the
            // player is not on.
            has_to_do_logic_emerge_load = true;
            if (GetComponent<SIslandBoxesVanish>() != null)
            {
                GetComponent<SIslandBoxesVanish>().VanishBoxes();
            }
        }
    }
}

/// <summary>
/// Each island's data is stored through the save data that LoadElement fetches by GUID.
/// </summary>
[Serializable]
public class SIslandData : SBaseSaveData
{
    public bool is_actual_island = false;
    public bool star_fall_not_launch = false;
    public bool has_been_visited = false;
    public SCompletedData data_completed = new SCompletedData();
}
