/*
 * A cave teleport group that hides its child water ladders on Awake. Once the cave is completed,
 * it completes the parent island and re-enables the ladders. Completion is stored in object_data,
 * which is saved and loaded through SISaveElement by GUID. A live completion waits about two
 * seconds: one from Invoke and one inside the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class STeleportGroupCaves : STeleportGroup, SISaveElement
{
    private bool can_be_modified = true;
    private List<IOWaterLadder> list_ladders_to_unlock = new List<IOWaterLadder>();

    private SBasicObjectData object_data = new SBasicObjectData();

    public bool CanBeModified { get { return can_be_modified; } set { can_be_modified = value; } }
    public SBaseSaveData DataToSave { get { return object_data; } }

    //游戏初始化时跑
    private void Awake()
    {
        // GetComponentsInChildren skips inactive objects by default, so only ladders active at
        // Awake are collected and hidden.
        IOWaterLadder[] ladders = GetComponentsInChildren<IOWaterLadder>();
        for (int i = 0; i < ladders.Length; i++)
        {
            list_ladders_to_unlock.Add(ladders[i]);
            ladders[i].gameObject.SetActive(false);
        }
    }

    public void CompleteCaveLogic()
    {
        object_data.is_completed_data.is_completed = true;

        // Invoke finds the method by its string name, so renaming LaunchCompleteLogic requires
        // updating this string.
        Invoke("LaunchCompleteLogic", 1);
    }

    private void LaunchCompleteLogic()
    {
        StartCoroutine(RutineDoCompleteAfterDelay());
    }

    private IEnumerator RutineDoCompleteAfterDelay()
    {
        yield return new WaitForSeconds(1);

        SIslandLogic island_logic = GetComponentInParent<SIslandLogic>();
        if (island_logic != null)
        {
            island_logic.CompleteIsland(false);
        }

        for (int i = 0; i < list_ladders_to_unlock.Count; i++)
        {
            list_ladders_to_unlock[i].gameObject.SetActive(true);
        }
    }

    public void SaveElement()
    {
        DataToSave.PrepareToSave(transform);
    }

    public void LoadElement()
    {
        SGUID guid = GetComponent<SGUID>();
        if (guid != null)
        {
            // With no saved record, fresh data is created with interaction enabled. Objects
            // without an SGUID keep their current data.
            object_data = (SBasicObjectData)Singleton.Instance.SaveManager.GetSaveDataFromGUID(GetComponent<SGUID>().GUID);
            if (object_data == null)
            {
                object_data = new SBasicObjectData();
                object_data.can_interact_data.can_interact = true;
            }

            if (object_data.is_completed_data)
            {
                // On load this skips the extra one-second Invoke delay, so the ladders appear
                // after about one second.
                LaunchCompleteLogic();
            }
        }
    }
}
