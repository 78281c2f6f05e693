using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Parent of the get-together paths of an island. The paths are solved one at a time, in child
/// order: the active path is the first one the animals have not crossed yet, so after a load the
/// crossed paths are skipped. When the last path is walked the island is completed.
/// </summary>
public class SSideMissionTogetherController : MonoBehaviour
{
    private List<SSideMissionTogether> list_paths = new List<SSideMissionTogether>();
    private int index_active_path = 0;

    void Awake()
    {
        RefreshPaths();
    }

    private void RefreshPaths()
    {
        list_paths.Clear();
        list_paths.AddRange(GetComponentsInChildren<SSideMissionTogether>(true));
    }

    /// <summary>
    /// Null once every path has been crossed.
    /// </summary>
    public SSideMissionTogether GetActiveMissionPath()
    {
        if (list_paths.Count == 0)
        {
            RefreshPaths();
        }

        while (index_active_path < list_paths.Count && IsPathCompleted(list_paths[index_active_path]))
        {
            index_active_path++;
        }

        if (index_active_path < list_paths.Count)
        {
            return list_paths[index_active_path];
        }

        return null;
    }

    /// <summary>
    /// Called by the active path once its animal has crossed: the next path becomes the active one
    /// and starts at once if a route over it is already there.
    /// </summary>
    public void CheckOtherPaths()
    {
        index_active_path++;

        SSideMissionTogether next_path = GetActiveMissionPath();
        if (next_path != null)
        {
            next_path.CheckIfShiterCanMove();
        }
    }

    public void CompleteIsland()
    {
        SIslandLogic island_logic = GetComponentInParent<SIslandLogic>();
        if (island_logic != null)
        {
            island_logic.CompleteIsland(false);
        }

        Singleton.Instance.SaveManager.Autosave();
    }

    private bool IsPathCompleted(SSideMissionTogether _path)
    {
        SSideMissionTogetherData data = _path.DataToSave as SSideMissionTogetherData;
        return data != null && data.is_completed;
    }
}
