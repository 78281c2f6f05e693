/*
 * Runs a photo side mission that completes once the player holds a Polaroid for each required
 * content set. DoMissionLogic registers the mission with the photo manager, resets the count and
 * scans the stored shots. CheckForPolaroids counts shots that match a requirement not yet matched,
 * and completes the mission when the count reaches the number required. The photo manager also
 * calls CheckIfPolaroidMatches for single shots to mark them as special. The save data records
 * whether the mission was accepted, so loading can register it again.
 */
using UnityEngine;
using System.Collections.Generic;

public class SSideMissionPhoto : SSideMissionBase
{

    /// <summary>
    /// Copied from polaroids_needed in Start, so the list is counted as it was at that moment.
    /// </summary>
    int polaroids_needed_count = 0;
    /// <summary>
    /// Reset to zero on each scan and on leaving range, so it reflects only the latest scan.
    /// </summary>
    int polaroids_player_has = 0;

    [SerializeField]
    List<SPolaroidScriptableObject> polaroids_needed = new List<SPolaroidScriptableObject>();

    SMissionPhotoSaveData mission_photo_save_data = new SMissionPhotoSaveData();

    public override SBaseSaveData DataToSave
    {
        get
        {
            return mission_photo_save_data;
        }
    }

    void Start()
    {
        polaroids_needed_count = polaroids_needed.Count;
    }

    public void CheckIfComplete()
    {
        if (polaroids_needed_count == polaroids_player_has)
        {
            CompleteMission();

            Singleton.Instance.AnalyticsManager.SendCustomEventWithIslandInfo("SideMissionCompleted", transform, new Dictionary<string, object>()    
            { { "TypeMission", "PolaroidPhoto" } }   );
        }
    }

    public override void DoMissionLogic()
    {
        AcceptMission();
        polaroids_player_has = 0;
        List<PolaroidShotMissionContainer> _temp = Singleton.Instance.SideMissionPhotoManager.ListOfMissionPartsInOnePhoto;

        CheckForPolaroids(_temp);
    }

    public void CheckForPolaroids(List<PolaroidShotMissionContainer> _temp_polaroid_list)
    {
        // With no stored shots nothing is checked, and CheckIfComplete is not reached either.
        if (_temp_polaroid_list.Count == 0)
            return;

        // Each required Polaroid is counted once, however many photos match it.
        HashSet<int> _matched = new HashSet<int>();
        for (int i = 0; i < _temp_polaroid_list.Count; i++)
        {
            if (CheckIfPolaroidMatches(_temp_polaroid_list[i], _matched))
            {
                polaroids_player_has++;
                // Stops once every requirement is met; later shots are not examined.
                if (polaroids_needed_count == polaroids_player_has)
                    break;
            }
        }

        CheckIfComplete();
    }

    public bool CheckIfPolaroidMatches(PolaroidShotMissionContainer _tmp, HashSet<int> _matched = null)
    {
        // Empty shots never match, which also keeps index 0 below valid.
        if (_tmp.mission_parts.Count == 0)
            return false;

        List<string> _mission_part_type = new List<string>();
        for (int i = 0; i < _tmp.mission_parts.Count; i++)
        {
            _mission_part_type.Add(_tmp.mission_parts[i].mission_part_name);
        }

        // Example: for a requirement with content {A, B}, shot [B, A] matches; [A] is too small;
        // [A, A] matches because duplicates count; [A, C] returns false at once without trying
        // later requirements.
        for (int i = 0; i < polaroids_needed.Count; i++)
        {
            if (_matched != null && _matched.Contains(i))
                continue;
            // A photo matches the first requirement not yet in _matched that contains its first part name, and every
            // name in the photo has to be in that requirement's content. Only that one requirement
            // is tested, and duplicate names count toward the size check.
            if (_mission_part_type.Count >= polaroids_needed[i].polaroid_content.Count)
            {
                if (polaroids_needed[i].polaroid_content.Contains(_mission_part_type[0]))
                {
                    bool _is_ok = true;
                    for (int k = 0; k < _mission_part_type.Count; k++)
                    {
                        if (!polaroids_needed[i].polaroid_content.Contains(_mission_part_type[k]))
                        {
                            _is_ok = false;
                            break;
                        }
                    }
                    if (_is_ok)
                    {
                        // With _matched passed from CheckForPolaroids, the requirement is taken,
                        // so a second shot of the same content can't count it again. Calls from
                        // the manager pass no set.
                        if (_matched != null)
                            _matched.Add(i);
                        Singleton.Instance.SideMissionPhotoManager.AddPolaroidToSpecialList(_tmp);
                    }
                    return _is_ok;
                }
            }
        }
        return false;
    }

    public void AcceptMission()
    {
        Singleton.Instance.SideMissionPhotoManager.AddMissionToActiveMissions(this);
        // Saved so that LoadElement can register the mission again.
        mission_photo_save_data.mission_accepted = true;
        
    }

    public override void DoSomethingOnExitRange()
    {
        polaroids_player_has = 0;
    }

    public override void SaveElement()
    {
        base.SaveElement();
    }
    public override void LoadElement()
    {
        base.LoadElement();
        mission_photo_save_data = (SMissionPhotoSaveData)mission_save_data;

        switch (current_mission_state)
        {
            case MISSIONSTATE.NOT_STARTED:
                break;
            case MISSIONSTATE.COMPLETE:
                // Registering again lets the manager keep marking matching shots as special after
                // a reload.
                if (mission_photo_save_data.mission_accepted)
                {
                    AcceptMission();
                }
                mission_complete_event.Invoke();
                break;
            case MISSIONSTATE.FAILED:
                mission_failed_event.Invoke();
                break;
            case MISSIONSTATE.STARTED:
                if (mission_photo_save_data.mission_accepted)
                {
                    AcceptMission();
                }
                break;
            default:
                break;
        }

    }
}

[System.Serializable]
public class SMissionPhotoSaveData : SMissionSaveData
{
    public bool mission_accepted;
}
