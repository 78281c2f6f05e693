/*
 * Keeps one checkpoint's saved completed state and drives its linked elevator platform. Entering
 * the trigger while not completed calls UnlockCheckpoint, which sets the completed flag, plays the
 * platform jump, starts the elevator's pre-unblock animation, brings the mole out and then
 * autosaves. LoadElement restores the saved data by GUID and replays an unlock without autosave.
 * It also registers RefreshCheckpointAfterEmergeIslandsFromLoad so the elevator is re-placed once
 * all islands have emerged. The elevator's upper position always comes from a downward raycast
 * onto the island terrain.
 */
using UnityEngine;

public class SCheckpoint : MonoBehaviour, SISaveElement
{
    /// <summary>
    /// LoadElement replaces this object with the loaded one, so DataToSave always returns whichever
    /// object is current.
    /// </summary>
    private SBasicObjectData data_object = new SBasicObjectData();

    SBasicTrigger trigger_linked;
    /// <summary>
    /// Must be assigned in the Inspector: Start, unlocking and loading use it without a null check,
    /// and only TypeElevator tolerates null.
    /// </summary>
    [SerializeField] SCheckpointElevator elevator_linked;
    Animator platform_animator;
    SIslandMoleManager island_mole_manager;


    //---------- GETTERS --------------
    public bool IsUnblocked // If cinematic is played
    {
        get { return data_object.is_completed_data; }
    }
    public SBaseSaveData DataToSave
    {
        get { return data_object; }
    }

    /// <summary>
    /// Always reports true, and the setter ignores the value it is given.
    /// </summary>
    public bool CanBeModified
    {
        get { return true; }
        set { }
    }

    public SCheckpointElevator.TYPE_ELEVATOR TypeElevator
    {
        get 
        {
            // With no elevator linked this reports ISLAND, and SWaterLadderManager skips ladders
            // whose checkpoint reports ISLAND.
            if (elevator_linked != null) return elevator_linked.TypeElevator;
            return SCheckpointElevator.TYPE_ELEVATOR.ISLAND;
        }
    }
    //--------------------------------

    void Start()
    {
        trigger_linked = GetComponent<SBasicTrigger>();
        if (trigger_linked != null)
        {
            trigger_linked.OnTriggerEnterEvent.AddListener(PlayerEntersTrigger);
            trigger_linked.CanLaunchEventIfBelow = false;
        }
        else Debug.LogError("Checkpoint - Platform not linked");

        // The Animator is searched among all children of the parent, so it can sit on a sibling
        // object rather than on this one.
        platform_animator = this.transform.parent.GetComponentInChildren<Animator>();

        SetUpPosElevator();
        // Runs after SetUpPosElevator so the initial placement uses the freshly computed PosUp.
        elevator_linked.ForcePlacePlatformAsInitial();

        island_mole_manager = GetComponentInParent<SIslandMoleManager>();
    }

    private void OnEnable()
    {
        // Re-enabling an already completed checkpoint fires the jump trigger again, so the
        // platform shows its unlocked state.
        if (data_object.is_completed_data.is_completed)
        {
            platform_animator.SetTrigger("PlatformJump");
        }
    }

    void SetUpPosElevator()
    {
        // Casts 10 units down from 0.25 above the checkpoint, against the IslandTerrain layer
        // only. For a checkpoint at y=3 over terrain at y=2, PosUp becomes y=1. If nothing is hit,
        // PosUp keeps its previous value.
        Ray ray = new Ray(transform.position + Vector3.up * 0.25f, Vector3.down);
        RaycastHit hit = new RaycastHit();
        Physics.Raycast(ray, out hit, 10, 1 << LayerMask.NameToLayer("IslandTerrain"));
        if (hit.collider != null)
        {
            elevator_linked.PosUp = hit.point + Vector3.down;
        }
    }

    // --------- METHODS -------------
    void PlayerEntersTrigger()
    {
        // Only the first entry unlocks. Later entries do nothing once the flag is set.
        if (!data_object.is_completed_data)
        {
            UnlockCheckpoint();
        }
    }

    /// <summary>
    /// Pass true when replaying a saved state, which skips the autosave that would otherwise save
    /// the data just loaded.
    /// </summary>
    public void UnlockCheckpoint(bool _from_load = false)
    {
        // ------  SAVE -------
        data_object.is_completed_data.is_completed = true;
        // ---------------------

        platform_animator.SetTrigger("PlatformJump");
        elevator_linked.PreUnblockPlatformStartAnimation();

        if (island_mole_manager != null)
        {
            // The mole manager in a parent takes over showing the mole. Without one, the elevator
            // plays its own mole-out animation.
            island_mole_manager.ShowCheckpointMole(elevator_linked.Mole);
        }
        else
        {
            elevator_linked.DoAnimMoleOut();
        }
        // ------  SAVE -------
        if (!_from_load) Singleton.Instance.SaveManager.Autosave(true);
        // ---------------------
    }

    public void LogicAfterAnimPlatform()
    {
        elevator_linked.ForcePlaceAtPosition(SCheckpointElevator.PLATFORM_STATE.UP);
        platform_animator.applyRootMotion = false;
        elevator_linked.UnblockElevator();
    }

    /// <summary>
    /// Registered from LoadElement. It re-raycasts once the islands have emerged, resets the
    /// platform, and marks the elevator completed only when the saved data is completed.
    /// </summary>
    void RefreshCheckpointAfterEmergeIslandsFromLoad()
    {
        SetUpPosElevator();
        elevator_linked.ForcePlacePlatformAsInitial();

        if(data_object.is_completed_data) elevator_linked.SetElevatorCompletedAfterLoad();
    }

    

    // ------ SAVE - LOAD ----------
    public void SaveElement()
    {
        //---------- SAVE POSITION
        data_object.PrepareToSave(this.transform);
    }

    public void LoadElement()
    {
        // Only objects carrying an SGUID load anything. If the save has no data for that GUID, the
        // current data is kept and an error is logged.
        if (this.GetComponent<SGUID>() != null)
        {
            SBaseSaveData temp_data_object = Singleton.Instance.SaveManager.GetSaveDataFromGUID(this.GetComponent<SGUID>().GUID);
            if (temp_data_object == null)
            {
                Debug.LogError("Data received from load is null");
                return;
            }
            // The loaded data is cast directly to SBasicObjectData, so it must have been saved as
            // that type.
            data_object = (SBasicObjectData)temp_data_object;

            if (data_object.is_completed_data)
            {
                UnlockCheckpoint(true);
            }

            // A listener is added on every LoadElement call.
            Singleton.Instance.IslandsManager.OnAllIslandsEmerged.AddListener(RefreshCheckpointAfterEmergeIslandsFromLoad);

        }
    }
    // --------------------------------
}
