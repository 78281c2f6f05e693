/*
 * Base mission component. It holds the mission state, exposes virtual hooks for subclasses, and
 * saves that state by GUID through the archipelago. CompleteMission marks the parent island
 * complete when configured, sets COMPLETE, raises the completion event, unlocks any attached
 * achievement and then autosaves.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// Base class for all the missions
/// </summary>
public class SSideMissionBase : MonoBehaviour, SISaveElement
{
	[SerializeField] protected MISSIONSTATE current_mission_state;
	[SerializeField] protected MISSION_TYPES my_mission_type;

	public bool gives_object = false;
	public bool give_object_done = false;

	bool can_be_modified = true;

	[SerializeField] protected SMissionSaveData mission_save_data = new SMissionSaveData();

	bool is_mission_started = false;
	public bool IsMissionStarted
	{
		get
		{
			return is_mission_started;
		}
	}

	public enum MISSIONSTATE
	{
		NOT_STARTED,
		COMPLETE,
		FAILED,
		STARTED
	}

	[SerializeField] protected float mission_complete_love_meter_value = 5;
	[SerializeField] protected float mission_failed_love_meter_value = -8;
	public string mission_name = "default";
	public string key_word = string.Empty;

	[SerializeField] bool completes_island = true;

	public UnityEvent mission_complete_event = new UnityEvent();
	public UnityEvent mission_failed_event = new UnityEvent();

	#region GettersSetters
	public MISSIONSTATE CurrentMissionState
	{
		get
		{
			return current_mission_state;
		}
	}

	public virtual SBaseSaveData DataToSave
	{
		get
		{
			return mission_save_data;
		}
	}

	public bool CanBeModified
	{
		get
		{
			return can_be_modified;
		}

		set
		{
			can_be_modified = value;
		}
	}
	#endregion

	public virtual void AddMissionPart(SSideMissionPart _mission_part, GameObject _go)
	{

	}

	public virtual void UpdateMissionPart(SSideMissionPart _mission_part, bool _is_succesful, string _guid)
	{

	}

	public virtual void DoMissionLogic()
	{

	}

	public virtual void DoSomethingOnExitRange()
	{
		
	}

	public virtual void CompleteMission()
	{
		// Island completion is skipped when completes_island is off or when no SIslandLogic exists
		// above this object.
		if(completes_island)
		{
			if( GetComponentInParent<SIslandLogic>() != null )
			{
				GetComponentInParent<SIslandLogic>().CompleteIsland(false);
			}
		}

		// The state becomes COMPLETE before the event and the autosave, so listeners and saved
		// data already see it.
		ChangeMissionState(MISSIONSTATE.COMPLETE);
		mission_complete_event.Invoke();

		// Unlock achievement associated to this mission
		if(GetComponent<SUnlockAchievementBase>() != null)
		{
			GetComponent<SUnlockAchievementBase>().UnlockAchievement();
		}

		// Mission Autosave
		Singleton.Instance.SaveManager.Autosave();
	}

	public void ChangeMissionState(MISSIONSTATE _mission_state)
	{
		current_mission_state = _mission_state;

		switch(_mission_state)
		{
            case MISSIONSTATE.NOT_STARTED:
                break;
            case MISSIONSTATE.COMPLETE:
                break;
            case MISSIONSTATE.FAILED:
                break;
            case MISSIONSTATE.STARTED:
                // is_mission_started is only ever set, never cleared, and it is not part of the
                // saved data.
                is_mission_started = true;
                break;
        }

	}

	#region SaveElements
	public virtual void SaveElement()
	{
		// DataToSave must return an SMissionSaveData or a subclass, otherwise this cast throws;
		// PrepareToSave then adds this object's GUID and name.
		SMissionSaveData save_data = (SMissionSaveData)DataToSave;
		save_data.mission_state = current_mission_state;
		
		save_data.PrepareToSave(transform);
	}

	public virtual void LoadElement()
	{
		// Check the mission is assigned to any GUID
		if (GetComponent<SGUID>() != null)
		{
			// A missing record comes back as null, and ?? keeps the current mission_save_data. The
			// state it last held then becomes the current state.
			mission_save_data = (SMissionSaveData)(Singleton.Instance.ActualArchipelago.GetSaveDataFromGUID(GetComponent<SGUID>().GUID)) ?? mission_save_data;
			current_mission_state = mission_save_data.mission_state;
		}
	}
	#endregion

	#region Reward

	public virtual void GiveObjectCallback()
	{

	}

	public virtual void GiveObject( GameObject _give_obj, ObjectAsset _reward_asset, bool _show_object_over_player )
	{
		// Reward display is delegated to the shared reward manager, anchored at this transform.
		Singleton.Instance.RewardObjectManager.ShowGivenItem( _give_obj, _reward_asset, transform, _show_object_over_player);
	}

	#endregion

}

/// <summary>
/// Save record for a mission, adding its state to the base id and name.
/// </summary>
[Serializable]
public class SMissionSaveData : SBaseSaveData
{
	public SSideMissionBase.MISSIONSTATE mission_state;
}
