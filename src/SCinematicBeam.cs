/*
 * Slows the player as they approach a beam and fires an event when they reach it. Start subscribes
 * to a child SBasicTrigger's enter event. The first entry starts a coroutine that sets the
 * character's speed from distance each frame and steers the camera-relative direction toward the
 * beam. Within dist_limit_to_optimal_pos it invokes OnPlayerStopAtBeam and marks the beam
 * complete. SaveElement stores that flag, and LoadElement deactivates a beam already completed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class SCinematicBeam : MonoBehaviour, SISaveElement
{
    [SerializeField]
    ParticleSystem beam;
    [SerializeField]
    ParticleSystem burst_beam;
    [SerializeField]
    ParticleSystem burst_end;

    Transform player_transform;

    /// <summary>
    /// Other code subscribes through OnPlayerStopAtBeam; it is invoked when the approach loop ends.
    /// </summary>
    UnityEvent on_player_stop_at_beam = new UnityEvent();

    [SerializeField]
    bool player_is_inside = false;
    [SerializeField]
    bool event_invoked = false;
    bool is_slowing_player = false;

    SBasicTrigger trigger;
    [SerializeField]
    float player_distance_limit_to_activate = 1.0f;
    float current_dist_to_opt_pos;
    [SerializeField]
    float dist_limit_to_optimal_pos = 0.2f;

    float start_dist;
    #region Getters
    public ParticleSystem BeamParticles { get { return beam; } }
    public ParticleSystem BeamBurst { get { return burst_beam; } }
    public ParticleSystem BeamEnd { get { return burst_end; } }

    public UnityEvent OnPlayerStopAtBeam { get { return on_player_stop_at_beam; } }
    #endregion


    #region  IsGettingReadyToSave
    [SerializeField]
    protected SCinematicBeamSaveData beam_save_data = new SCinematicBeamSaveData();

    public SBaseSaveData DataToSave
    {
        get { return beam_save_data; }
    }
    private bool can_be_modified = true;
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


    // Use this for initialization
    void Start()
    {
        trigger = GetComponentInChildren<SBasicTrigger>();
        if (trigger != null)
        {
            trigger.OnTriggerEnterEvent.AddListener(PlayerEntersTrigger);
        }
        player_transform = Singleton.Instance.CharacterController.transform;
       
    }

    public void SetAsInitial() {
        BeamParticles.gameObject.SetActive(true);
        BeamParticles.Play();
        BeamBurst.gameObject.SetActive(false);
    }
    public void PlayerEntersTrigger()
    {
        // Makes repeated trigger entries, or a completed state restored by loading, start no
        // second slowdown.
        if (player_is_inside) return;

        player_is_inside = true;
        SlowDownPlayer();
        Debug.Log("Player Enters Trigger.");
       
    }

    void SlowDownPlayer()
    {
        StartCoroutine(SlowDownCharacterSpeed());
    }

    IEnumerator SlowDownCharacterSpeed()
    {
        InputManager input_manager = Singleton.Instance.InputManager;
        // The distance at the moment of entry anchors the speed calculation in the loop.
        start_dist = Vector3.Distance(player_transform.position, transform.position);
        Vector3 stick_dir = Vector3.zero;
        // stick_dir is still zero here, so this initial direction is the zero vector.
        Vector3 override_cam_rel_Dir = (transform.position - player_transform.position).normalized * stick_dir.sqrMagnitude;
        override_cam_rel_Dir = TGScriptUtils.TruncateVector(override_cam_rel_Dir, 1);
        float original_speed = Singleton.Instance.CharacterController.Speed;
        float current_speed = original_speed;

        Singleton.Instance.CameraController.BackSeekingEnabled = false;
        while (true)
        {
            // Dead zone: an axis value whose magnitude is under 0.15 counts as zero.
            if (Mathf.Abs(input_manager.GetAxisValue("HorizontalLeft")) >= 0.15f) {
                stick_dir.x = input_manager.GetAxisValue("HorizontalLeft");
            }
            else stick_dir.x = 0;
            if (Mathf.Abs(input_manager.GetAxisValue("VerticalLeft")) >= 0.15f) {
                stick_dir.z = input_manager.GetAxisValue("VerticalLeft");
            }
            else stick_dir.z = 0;

            current_dist_to_opt_pos = Vector3.Distance(player_transform.position, transform.position);
            // Speed is recomputed each frame from the current distance, with
            // start_dist/original_speed and dist_limit_to_optimal_pos/0.4 passed to LinearFormula
            // as the reference pairs.
            current_speed = (TGScriptUtils.LinearFormula(start_dist, original_speed, dist_limit_to_optimal_pos, 0.4f, current_dist_to_opt_pos));

            Singleton.Instance.CharacterController.Speed = current_speed;

            // The direction to the beam is scaled by the stick's squared magnitude, so with no
            // stick input the override is zero. It is then truncated with a limit of 1.
            override_cam_rel_Dir = (transform.position - player_transform.position).normalized * stick_dir.sqrMagnitude;
            override_cam_rel_Dir = TGScriptUtils.TruncateVector(override_cam_rel_Dir, 1);
            
            Singleton.Instance.CameraController.CamRelDir = override_cam_rel_Dir;
            yield return null;
            // The check comes after the yield, so the body runs at least once even if the player
            // enters already inside the limit.
            if (current_dist_to_opt_pos <= dist_limit_to_optimal_pos)
            {
                break;
            }
        }
        if (OnPlayerStopAtBeam != null) OnPlayerStopAtBeam.Invoke();
        // Camera direction override is turned off on arrival; event_invoked is what SaveElement
        // persists.
        Singleton.Instance.CameraController.OverrideCamRelDir = false;
        is_slowing_player = false;
        event_invoked = true;
        
    }

    #region 
    public void SaveElement()
    {
        SCinematicBeamSaveData data = (SCinematicBeamSaveData)this.DataToSave;

        // Only completion is stored in the record; PrepareToSave also receives the transform.
        data.complete = event_invoked;
        data.PrepareToSave(this.transform);
        
    }

    public void LoadElement()
    {
        if (GetComponent<SGUID>() != null)
        {
            // A missing entry falls back to a fresh record whose complete is false, so nothing
            // changes.
            beam_save_data = (SCinematicBeamSaveData)Singleton.Instance.SaveManager.GetSaveDataFromGUID(GetComponent<SGUID>().GUID) ?? new SCinematicBeamSaveData();
            if (beam_save_data != null)
            {
                if (beam_save_data.complete == true)
                {
                    // A completed beam is hidden at load, and player_is_inside stops any further
                    // slowdown from starting.
                    event_invoked = true;
                    player_is_inside = true;
                    gameObject.SetActive(false);
                }
               
            }
        }

    }
    #endregion
}

/// <summary>
/// Serializable record of whether the player has already reached the beam.
/// </summary>
[System.Serializable]
public class SCinematicBeamSaveData : SBaseSaveData
{
    public bool complete = false;

}
