/*
 * Defines the mission part record used across side missions, and a mission that counts watered and
 * destroyed flowers. Parts of the mission's own type are registered through AddMissionPart, which
 * sets how many results are needed. UpdateMissionPart then records each result, keeps the flower
 * GUIDs in the save data, and decides success or failure once enough results are in. LoadElement
 * reads the saved GUID lists back, regrows or destroys the matching plants, and rebuilds the
 * counters from the list sizes.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SSideMissionPart
{
    public MISSION_TYPES my_mission_type;
    public string mission_part_name;

    public SSideMissionPart(MISSION_TYPES _enum)
    {
        my_mission_type = _enum;
    }

    public SSideMissionPart(MISSION_TYPES _enum, string _name)
    {
        my_mission_type = _enum;
        mission_part_name = _name;
    }
}
public class SSideMissionMain : SSideMissionBase
{
    /// <summary>
    /// Reset to the registered part count each time AddMissionPart runs.
    /// </summary>
    int amount_needed;
    int counter_succesful;
    int counter_failed;

    List<SSideMissionPart> mission_parts_list = new List<SSideMissionPart>();
    List<SSideMissionPart> mission_received_parts_list = new List<SSideMissionPart>();

    List<GameObject> plant_go_list = new List<GameObject>();

    /// <summary>
    /// LoadElement replaces this with the loaded base save data cast to this type.
    /// </summary>
    SMissionMainSaveData mission_main_save_data = new SMissionMainSaveData();

    public override SBaseSaveData DataToSave
    {
        get
        {
            return mission_main_save_data;
        }
    }

    public override void AddMissionPart(SSideMissionPart _mission_part, GameObject _go)
    {
        // Parts that arrive after the mission has ended, or that belong to another mission type,
        // are ignored. A part already registered as the same instance is added once, and a null
        // _go registers the part without a plant.
        if (current_mission_state == MISSIONSTATE.COMPLETE || current_mission_state == MISSIONSTATE.FAILED)
            return;
        if (_mission_part.my_mission_type != my_mission_type)
            return;
        if (!mission_parts_list.Contains(_mission_part))
        {
            mission_parts_list.Add(_mission_part);
            if (_go != null)
                plant_go_list.Add(_go);
        }


        amount_needed = mission_parts_list.Count;
    }

    public override void UpdateMissionPart(SSideMissionPart _mission_part, bool _is_succesful, string _guid)
    {
        if (current_mission_state == MISSIONSTATE.FAILED)
            return;

        // Any result reported after completion turns the mission into a failure.
        if (current_mission_state == MISSIONSTATE.COMPLETE)
        {
            current_mission_state = MISSIONSTATE.FAILED;
            mission_failed_event.Invoke();
            return;
        }

        if (!mission_received_parts_list.Contains(_mission_part))
        {
            if (_is_succesful)
            {
                counter_succesful++;
                if (!mission_main_save_data.completed_flowers.Contains(_guid))
                {
                    mission_main_save_data.completed_flowers.Add(_guid);
                }
            }
            else
            {
                counter_failed++;
                if (!mission_main_save_data.destroyed_flowers.Contains(_guid))
                {
                    mission_main_save_data.destroyed_flowers.Add(_guid);
                }
            }

            mission_received_parts_list.Add(_mission_part);
        }
        else 
        {
            // A second report for the same part is taken as a success turning into a failure,
            // whatever _is_succesful says, and its GUID moves from the completed list to the
            // destroyed list.
            counter_succesful--;
            counter_failed++;
            if (mission_main_save_data.completed_flowers.Contains(_guid))
            {
                mission_main_save_data.completed_flowers.Remove(_guid);
                mission_main_save_data.destroyed_flowers.Add(_guid);
            }
        }

        // Example: with 5 parts the failure limit is ceil(2.5) = 3, so 3 watered and 2 destroyed
        // completes, while 2 watered and 3 destroyed fails. With 4 parts, 2 destroyed is already a
        // failure.
        if (counter_succesful + counter_failed >= amount_needed)
        {
            if (counter_failed >= Mathf.Ceil(amount_needed * 0.5f))
            {
                current_mission_state = MISSIONSTATE.FAILED;
                mission_failed_event.Invoke();
            }
            else 
            {
                current_mission_state = MISSIONSTATE.COMPLETE;
                mission_complete_event.Invoke();
                // The character is blocked for the camera sequence only, which hands it back
                // through BackToNormal.
                if (GetComponent<SCameraTemplePuzzleBehaviour>() != null)
                {
                    Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
                    GetComponent<SCameraTemplePuzzleBehaviour>().CalculateCameraPosSimpleAndReturn(gameObject, null, false, BackToNormal);
                }
            }
        }
    }

    private void BackToNormal()
    {
        Singleton.Instance.CharacterManager.ReturnToPreviousState();
    }

    public override void SaveElement()
	{
		base.SaveElement();
    }

	public override void LoadElement() 
	{
		base.LoadElement();

        mission_main_save_data = (SMissionMainSaveData)mission_save_data;

        // k indexes both saved GUID lists and stops at the number of plants, so each plant is
        // compared only against that many saved GUIDs.
        for (int i = 0; i < plant_go_list.Count; i++)
        {           
            for (int k = 0; k < plant_go_list.Count; k++)
            {
                if (k < mission_main_save_data.completed_flowers.Count)                
                    if (plant_go_list[i].GetComponent<SGUID>().GUID == mission_main_save_data.completed_flowers[k])
                    {
                        mission_received_parts_list.Add(plant_go_list[i].GetComponent<SWaterablePlantBehaviour>().MyMissionPart);
                        plant_go_list[i].GetComponent<SWaterablePlantBehaviour>().ForceGrow();
                    }

                if (k < mission_main_save_data.destroyed_flowers.Count)
                    if (plant_go_list[i].GetComponent<SGUID>().GUID == mission_main_save_data.destroyed_flowers[k])
                    {
                        mission_received_parts_list.Add(plant_go_list[i].GetComponent<SWaterablePlantBehaviour>().MyMissionPart);
                        plant_go_list[i].GetComponent<SWaterablePlantBehaviour>().ForceDestroyPlant();
                    }
            }
            
        }

        // The counters come from the sizes of the saved lists, not from the plants matched above.
        counter_succesful = mission_main_save_data.completed_flowers.Count;
        counter_failed = mission_main_save_data.destroyed_flowers.Count;
           
        switch (current_mission_state)
        {
            case MISSIONSTATE.NOT_STARTED:
                break;
            case MISSIONSTATE.COMPLETE:
				// Raises the outcome event again on load so that its listeners show the saved
				// result.
				mission_complete_event.Invoke();
                break;
            case MISSIONSTATE.FAILED:
				mission_failed_event.Invoke();
                break;
            case MISSIONSTATE.STARTED:
                break;
            default:
                break;
        }

    }
}

[System.Serializable]
public class SMissionMainSaveData : SMissionSaveData
{
    public List<string> completed_flowers = new List<string>();
    public List<string> destroyed_flowers = new List<string>();

    
}
