/*
 * Tracks the water ladders and, while checking is on, re-evaluates every 0.5 s which eligible
 * ladder is closest to the character, moving the indicator UI to it. The same tick watches for the
 * character falling below y = -5 or drifting more than max_dist_reset away from the nearest
 * ladder. In either case it fades to black, puts the character in the water beside the nearest
 * ladder, and restarts checking. Ladders are registered with AddLadder, and at least one must be
 * registered before StartCheckingNearestLadder, because the tick uses NearestLadder without a null
 * check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Marked serializable so listeners taking an IOWaterLadder can be assigned in the Inspector.
/// </summary>
[System.Serializable]
public class ClimbLadderEvent : UnityEvent<IOWaterLadder> { }

public class SWaterLadderManager : MonoBehaviour
{
    // -------------- VARIABLES -----------------
    
    public float vertical_offset = -0.7f;
    public float horizontal_offset = 0.5f;
    public float lerp_time = 0.5f;

    // ATTEMPT TO RESET CHARACTER POS WHEN IT DROWNS!
    public static float max_dist_reset = 100;
    float time_drowning = 0f;
    /// <summary>
    /// Compared against time accumulated in steps of tick_time, so 4 consecutive ticks below the
    /// threshold trigger a reset.
    /// </summary>
    float max_time_drowning = 2f;
    bool is_drowning = false;

    public List<IOWaterLadder> ladder_list = new List<IOWaterLadder>();
    float tick_time = 0.5f;
    bool checking_nearest_ladder;
    public IOWaterLadder NearestLadder;
    public SUINearestLadder nearest_UI;
    public SUIDirectionLadder direction_UI;
    SCharacterController character_controller;
    SCameraController camera_controller;
    [SerializeField] GameObject blocker_ladders;

    public ClimbLadderEvent ClimbLadder = new ClimbLadderEvent();

    // -------------- GETTERS -------------------
    public bool CheckingNearestLadder
    {
        get { return checking_nearest_ladder; }
    }

    public GameObject BlockerLadder
    {
        get { return blocker_ladders; }
    }

    // ------------- CALLBACKS ------------------

    private void Awake()
    {
        Singleton.Instance.WaterLadderManager = this;
    }

    void Start()
    {
        character_controller = Singleton.Instance.CharacterController;
        camera_controller = Singleton.Instance.CameraController;
    }

    void Update()
    {
        if (checking_nearest_ladder && direction_UI != null)
        {
            // Requires nearest_UI to be set whenever direction_UI is, since its follow target
            // drives the arrow.
            direction_UI.SetRotation(nearest_UI.follow_target.GetProjectionPointAngle());
            direction_UI.SetPosition(nearest_UI.follow_target.GetClampedPos());
        }
    }

    // -------- METHODS ---------
    public void AddLadder(IOWaterLadder _ladder)
    {
        ladder_list.Add(_ladder);
        // After any add, the nearest ladder resets to the first one registered. The next tick then
        // picks the closest again.
        if(ladder_list.Count > 0)
            NearestLadder = ladder_list[0];
    }

    public void ResetLadderList()
    {
        // Leaves NearestLadder pointing at its last value.
        ladder_list.Clear();
    }

    public void LaunchLadderEvent(IOWaterLadder _io_water_ladder)
    {
        if(ClimbLadder != null) ClimbLadder.Invoke(_io_water_ladder);
    }

    public void StartCheckingNearestLadder()
    {
        checking_nearest_ladder = true;
        // Ticks before setting up the UI, so the UI follows the ladder chosen by this first pass.
        TickCheckNearestLadder();
        if (nearest_UI != null && NearestLadder != null)
        {
            nearest_UI.SetUI(true);
            nearest_UI.SetUIFollowTarget(NearestLadder.gameObject);
        }
        if (direction_UI != null)
        {
            direction_UI.SetUI(true);
        }
    }

    public void StopCheckingNearestLadder()
    {
        if (nearest_UI != null)
        {
            nearest_UI.SetUI(false);
        }
        if (direction_UI != null) 
        {
            direction_UI.SetUI(false); 
        }
        checking_nearest_ladder = false;
    }

    void TickCheckNearestLadder()
    {
        if (checking_nearest_ladder)
        {
            for (int i = 0; i < ladder_list.Count; ++i)
            {
                
                // Ladders without a checkpoint are always candidates. Ladders with one are skipped
                // while it is still blocked or while it reports ISLAND.
                if (ladder_list[i].CheckPoint != null && (!ladder_list[i].CheckPoint.IsUnblocked || ladder_list[i].CheckPoint.TypeElevator == SCheckpointElevator.TYPE_ELEVATOR.ISLAND)) continue; // IF has a checkpoint is this OR islandlock
                // The previous NearestLadder is the baseline, and it stays selected unless a
                // closer candidate beats it, without being re-filtered itself.
                if (NearestLadder != null && ladder_list[i].GetInstanceID() != NearestLadder.GetInstanceID())
                {
                    // Only ladders at y >= 0 are considered.
                    if (ladder_list[i].transform.position.y >= 0) // Not an island or not flooded
                    {
                        float dis_a = (NearestLadder.transform.position - character_controller.transform.position).magnitude;
                        float dis_b = (ladder_list[i].transform.position - character_controller.transform.position).magnitude;
                        if (dis_b < dis_a)
                        {
                            NearestLadder = ladder_list[i];
                            if (nearest_UI != null)
                                nearest_UI.SetUIFollowTarget(NearestLadder.gameObject);
                        }
                    }
                }

            }

            // For example, a character 150 units from the nearest ladder triggers a reset.
            // Resetting turns checking off, so the reschedule below does not continue the chain
            // until the reset callback restarts it.
            if ((NearestLadder.transform.position - character_controller.transform.position).magnitude > max_dist_reset)
                ResetCharacterPositionBesideWaterLadder();

            CheckIfIsDrowning();

            Invoke("TickCheckNearestLadder", tick_time);
        }
    }

    public void CheckIfIsDrowning()
    {
        if (character_controller.transform.position.y < -5) // Check if fall through the world
        {
            if (!is_drowning)
            {
                is_drowning = true;
                time_drowning = 0;
            }
            // Counts ticks rather than real time. This is called once per 0.5 s tick, so 2 s of
            // drowning means 4 ticks.
            time_drowning += tick_time;
            if (time_drowning >= max_time_drowning)
            {
                ResetCharacterPositionBesideWaterLadder();
            }
        }
        else if(is_drowning)
        {
            is_drowning = false;
        }
    }

    void ResetCharacterPositionBesideWaterLadder()
    {
        // Stops checking first, so no further resets are queued while the fade runs.
        // ResetCharacterPositionCallback is handed to the fade.
        Singleton.Instance.UIFadeManager.FadeOut(0, 2f, ResetCharacterPositionCallback, BASIC_COLORS.BLACK);
        checking_nearest_ladder = false;
    }

    void ResetCharacterPositionCallback()
    {
        // Force position
        Vector3 target_pos = NearestLadder.transform.position + NearestLadder.transform.up * 2;
        character_controller.transform.position = new Vector3(target_pos.x, -0.35f, target_pos.z);

        // Restarts the tick chain that the reset stopped, then fades back in.
        StartCheckingNearestLadder();
        Singleton.Instance.UIFadeManager.FadeIn(0, 2f, null, BASIC_COLORS.BLACK);
    }

}
