/*
 * Completes a flower-watering side mission once the watering plant groups found at start-up have
 * reported that their plants are done, then plays a camera sequence toward the island's watering
 * object while player control is locked. Start gathers the groups and subscribes
 * CheckIfMissionComplete to each group's completion event. That handler counts reports and calls
 * CompleteMission when the count reaches the group total. CompleteMission first takes the
 * character out of inventory, photo, guitar or pull-aim modes and sets the input, movement and
 * camera locks. It then hands BackToNormal to the camera move, so the locks are released when the
 * move returns. LoadElement restores a completed mission by marking watering finished and
 * regrowing the plants.
 */
using UnityEngine;
using System.Collections.Generic;

public class SSideMissionFlowers : SSideMissionBase
{
    /// <summary>
    /// Root whose children are searched for plant groups; when it is unset, this object's own
    /// children are searched instead.
    /// </summary>
    [SerializeField]
    private GameObject plant_group_transform;

    /// <summary>
    /// Counts completion reports, not distinct groups, so a group that reports twice is counted
    /// twice. CheckIfMissionComplete compares it against the list size.
    /// </summary>
    private int plant_group_completed_counter = 0;

    private List<SWateringPlantGroup> plants_groups_to_water_list = new List<SWateringPlantGroup>();

    /// <summary>
    /// When false, the mission still completes but skips the mode exits, locks, sound and camera
    /// sequence.
    /// </summary>
    [SerializeField]
    private bool do_cam_behaviour_on_complete = true;
	void Start () 
	{
        if (plant_group_transform != null)
        {
            // Unity's GetComponentsInChildren also returns a group on the root object itself, and
            // by default it includes only active objects.
            plants_groups_to_water_list.AddRange(plant_group_transform.GetComponentsInChildren<SWateringPlantGroup>());
        }
        else 
        {
            plants_groups_to_water_list.AddRange(GetComponentsInChildren<SWateringPlantGroup>());
        }

        for (int i = 0; i < plants_groups_to_water_list.Count; i++)
        {
            plants_groups_to_water_list[i].OnAllMyPlantsComplete.AddListener(CheckIfMissionComplete);
        }
	}

    [ContextMenu("Complete Mission")]
    public override void CompleteMission()
    {
        // Stops a second completion, for example one started from the context menu after the last
        // group has already reported.
        if (current_mission_state == MISSIONSTATE.COMPLETE)
            return;
        
        Singleton.Instance.AnalyticsManager.SendCustomEventWithIslandInfo("SideMissionCompleted", transform, new Dictionary<string, object>()
            { { "TypeMission", "WaterFlowers" } });

        SCameraTemplePuzzleBehaviour camera_temple_puzzle_behaviour = GetComponent<SCameraTemplePuzzleBehaviour>();

        base.CompleteMission();

        if (camera_temple_puzzle_behaviour != null && do_cam_behaviour_on_complete)
        {
            // Each active mode is left before locking, so the camera sequence starts from the
            // normal character state.
            if (Singleton.Instance.StateMachine.actual_state == GAME_STATE.INVENTORY)
            {
                Singleton.Instance.StateMachine.ChangeState(GAME_STATE.NORMAL);

            }

            if (Singleton.Instance.CharacterManager.ActualState is SCharacterStatePolaroid)
            {
                Singleton.Instance.CharacterManager.ActualState.ButtonB();
            }

            if (Singleton.Instance.CharacterManager.ActualState is SCharacterStateGuitar)
            {
                Singleton.Instance.CharacterManager.ActualState.ButtonB();
            }

            // Aim-pull mode is left in steps. An active push aim is ended first, then the state's
            // callback runs, the staff is put away and the character is set back to normal.
            if (Singleton.Instance.CharacterManager.ActualState is SCharacterStateAimPullObjects)
            {
                if (Singleton.Instance.PullManager.ActualState == SPullManager.PULL_STATE.AIM_TO_PUSH)
                {
                    if (Singleton.Instance.CharacterManager.ActualState is SCharacterStateAimPullObjects)
                    {
                        SCharacterStateAimPullObjects state = (SCharacterStateAimPullObjects)Singleton.Instance.CharacterManager.ActualState;
                        state.ExitPullState();
                    }
                }
                Singleton.Instance.CharacterManager.ActualState.CallBack();
                Singleton.Instance.CharacterController.DeactivateStaff();
                Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
            }

            // A blocked character returns before any lock is set or the sound is posted, so
            // BackToNormal has nothing to undo on this path.
            if (Singleton.Instance.CharacterManager.ActualState is SCharacterStateBlocked)
            {
                return;
            }
            // These five locks stay set until BackToNormal clears the same five flags.
            Singleton.Instance.InputManager.BlockInput = true;
            Singleton.Instance.CharacterManager.IsMovementBlocked = true;
            Singleton.Instance.CharacterManager.IsInputBlocked = true;
            Singleton.Instance.CameraController.BlockOrbit = true;
            Singleton.Instance.CameraController.BlockCharMovement = true;

            AkSoundEngine.PostEvent("EPuzzleWaterComplete", this.gameObject);
            if (camera_temple_puzzle_behaviour != null)
            {
                // If the island has no watering system or watering object, no camera move starts
                // and BackToNormal is called right away to release the locks set above.
                SIslandLogic island_logic = transform.GetComponentInParent<SIslandLogic>();
                SWateringSystemLogic watering_system = island_logic != null ? island_logic.GetComponentInChildren<SWateringSystemLogic>() : null;
                if (watering_system == null || watering_system.WateringGO == null)
                    BackToNormal();
                // Only this branch starts a camera move, and it passes BackToNormal as the return
                // callback that lifts the locks.
                if (transform.GetComponentInParent<SIslandLogic>() != null)
                    if (transform.GetComponentInParent<SIslandLogic>().GetComponentInChildren<SWateringSystemLogic>() != null)
                        if (transform.GetComponentInParent<SIslandLogic>().GetComponentInChildren<SWateringSystemLogic>().WateringGO != null)
                        {
                            Debug.Log("Start camera movement in water puzzle.");
                            if (Singleton.Instance.EnviroChanges.ActualEnviro == TYPE_ENVIRO.CAVES)
                            {
                                Debug.Log("Cave Enviro when doing camera movement.");
                            }
                            else if (Singleton.Instance.EnviroChanges.ActualEnviro == TYPE_ENVIRO.ISLAND)
                            {
                                Debug.Log("Island Enviro when doing camera movement.");
                            }

                            camera_temple_puzzle_behaviour.CalculateCameraPosSimpleAndReturn(
                                transform.GetComponentInParent<SIslandLogic>().GetComponentInChildren<SWateringSystemLogic>().WateringGO,
                                null, false, BackToNormal);
                        }
            }
        }
    }

    private void BackToNormal()
    {
        Singleton.Instance.InputManager.BlockInput = false;
        Singleton.Instance.CharacterManager.IsMovementBlocked = false;
        Singleton.Instance.CharacterManager.IsInputBlocked = false;
        Singleton.Instance.CameraController.BlockOrbit = false;
        Singleton.Instance.CameraController.BlockCharMovement = false;
    }

    private void CheckIfMissionComplete()
    {
        // Example: with three groups, the third report raises the counter to 3 and completes the
        // mission. When no groups were found, no report arrives and this never runs.
        plant_group_completed_counter++;
        if (plants_groups_to_water_list.Count == plant_group_completed_counter)
        {
            CompleteMission();
        }
    }

    private void GrowPlants()
    {
        for (int i = 0; i < plants_groups_to_water_list.Count; i++)
        {
            if (plants_groups_to_water_list[i] != null)
            {
                for (int k = 0; k < plants_groups_to_water_list[i].PlantList.Count; k++)
                {
                    // Each plant gets its own random delay between 0 and 5, so the plants on a
                    // reloaded island grow one after another instead of all at once.
                    plants_groups_to_water_list[i].PlantList[k].ForceGrowDelayed(Random.Range(0f, 5f));
                }
            }
        }
    }
    
    public override void LoadElement()
    {
        base.LoadElement();
        switch (current_mission_state)
        {

            case MISSIONSTATE.NOT_STARTED:
                break;

            // Restores the visible result of a finished mission without replaying the camera
            // sequence, the sound or the analytics event.
            case MISSIONSTATE.COMPLETE:

                SIslandLogic loaded_island_logic = transform.GetComponentInParent<SIslandLogic>();
                SWateringSystemLogic loaded_watering_system = loaded_island_logic != null ? loaded_island_logic.GetComponentInChildren<SWateringSystemLogic>() : null;
                if (loaded_watering_system != null)
                    loaded_watering_system.FinishedWatering = true;

				GrowPlants();
				break;

			case MISSIONSTATE.FAILED:
				break;

			case MISSIONSTATE.STARTED:
                break;

            default:
                break;
        }
    }

        
}
