/*
 * Folds and unfolds a cloth sail and pushes the cloth with an acceleration scaled by the angle
 * between the sail and the boat's heading. A four-value state drives it. While folding, Update
 * moves the far sail bone toward the close bone; while unfolding, it moves the bone back to its
 * starting local position. Each ends by calling ChangeSailState, which also sets the parent
 * navigation's Sail_On flag and the cloth's external acceleration. LateUpdate recomputes the cloth
 * force every frame unless the sail is folded, and both updates do nothing while no wind manager
 * is assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class SSailWindBehaviour : MonoBehaviour {
    [SerializeField]
    SWindManager wind_manager;

    /// <summary>
    /// FOLDING and UNFOLDING animate over several frames, while FOLDED and UNFOLDED are resting
    /// states.
    /// </summary>
    public enum SAILSTATE
    {
        FOLDING,
        FOLDED,
        UNFOLDING,
        UNFOLDED
    }
    public SAILSTATE sail_state;

    [SerializeField]
    [Tooltip("Strength of wind applied to the sail.")]
    float max_strength = 5.0f;

    Vector3 wind_dir;
    Vector3 final_wind_dir;
    [SerializeField]
    public Cloth my_cloth;
    float final_strength;
    float sail_wind_angle;
    bool folding = false;
    [SerializeField]
    float folding_speed = 5.0f;

    [SerializeField]
    GameObject far_sail_bone;
    /// <summary>
    /// Local position of the far bone captured at Start, used as the unfolded target.
    /// </summary>
    Vector3 far_sail_bone_orig_position;
    [SerializeField]
    GameObject close_sail_bone;

    bool once = false;
    float last_angle;
    float current_avg = 0;
    float change_measure = 0.1f;

    /// <summary>
    /// Recent per-frame absolute changes of the sail angle; because the oldest entry is dropped
    /// once 50 are reached, it holds at most 49.
    /// </summary>
    Queue<float> dif_history = new Queue<float>();
    int history_length = 50;
    // Use this for initialization
    void Start () {
        if (Singleton.Instance.WindManager == null)
        {
            return;
        }

        // Captured before any folding has moved the bone, so it records the authored open
        // position.
        if (far_sail_bone != null)
        {
            far_sail_bone_orig_position = far_sail_bone.transform.localPosition;
        }
        wind_manager = Singleton.Instance.WindManager;
        // Whenever the wind manager reports a change, wind_dir is read again.
        wind_manager.OnWindChange.AddListener(GetWindDirection);

        if (my_cloth == null)
        {
            Debug.LogError("No Sail Cloth attached to SSailWindBehavior");
        }
        
        GetWindDirection();
        // The sail starts animating closed from its authored open pose.
        sail_state = SAILSTATE.FOLDING;
	}
	
	// Update is called once per frame
	void Update () {
        if (wind_manager == null)
        {
            return;
        }
        switch (sail_state)
        {
            case SAILSTATE.FOLDING:
                {
                    FoldSail();
                    break;
                }
            case SAILSTATE.FOLDED:
                {
                    break;
                }
            case SAILSTATE.UNFOLDING:
                {
                    UnFoldSail();
                    break;
                }
            case SAILSTATE.UNFOLDED:
                {
                    break;
                }
        }
	}

    void LateUpdate()
    {
        if (wind_manager == null)
        {
            return;
        }
        if (sail_state != SAILSTATE.FOLDED)
        {
            ApplyWindStrength();
            CheckSailWindAngle();
        }

    }
    //Changes boat and sail accordingly with the winds strength and direction
    void ApplyWindStrength()
    {
        // The force direction is the boat's forward, and it replaces any wind direction read
        // earlier.
        wind_dir = Singleton.Instance.BoatManager.GetBoatNavigation().transform.forward;

        sail_wind_angle = Vector3.Angle(transform.forward, wind_dir);

        // Strength grows with the angle: with max_strength 5, 50 degrees gives 2.5; 10 degrees
        // gives 0.5, raised to the floor of 1; 180 degrees gives 9, capped at 5, so full strength
        // is reached from 100 degrees up.
        final_strength = max_strength * (sail_wind_angle / 100.0f);
        

        final_strength = Mathf.Clamp(final_strength, max_strength / 5, max_strength);

        final_wind_dir = wind_dir * final_strength;

        WindForceApplication();
    }
    //Calculates change in history and tracks whether it is bigger than the specified change_measure.
    void CheckSailWindAngle()
    {
        // last_angle starts at 0, so the first entry is the whole current angle.
        dif_history.Enqueue(Mathf.Abs(sail_wind_angle - last_angle));
        if (dif_history.Count >= history_length)
        {
            dif_history.Dequeue();
        }
        float sum = 0;

        foreach (float dif in dif_history)
        {
            sum += dif;
        }
        

        // The queue was just added to, so Count is at least 1 and the division is never by zero.
        current_avg = sum / dif_history.Count;


        // once turns on when the average change reaches 0.1 degrees and off when it falls below,
        // so it flips only on crossings.
        if (current_avg >= change_measure && !once)
        {
            once = true;
        }
        else if (current_avg < change_measure && once)
        {
            once = false;             
        }        

        last_angle = sail_wind_angle;
    }
    void GetWindDirection()
    {
        wind_dir = wind_manager.GetWindDir();
    }

    void GetWindDirectionAgainstWind(float _v)
    {
        GetWindDirection();
        // Turns the horizontal direction by 90 degrees and scales it by _v: (1,0,0) with _v 1
        // becomes (0,0,-1), and a negative _v turns it the other way.
        wind_dir = new Vector3(wind_dir.z * _v, wind_dir.y, wind_dir.x * -_v);
        final_wind_dir = wind_dir;
    }
    void WindForceApplication()
    {
        if (my_cloth != null)
        {
            // An upward push is added and the sum doubled: a final direction of (0,0,5) becomes
            // (0,2,10).
            my_cloth.externalAcceleration = (final_wind_dir + Vector3.up) * 2.0f;
        }
        else
        {
            Debug.LogError("No Sail Cloth attached to SSailWindBehavior");
        }
        
    }
    /// <summary>
    /// From UNFOLDING, FOLDING is always accepted and other requests only once the bone has
    /// finished moving. From FOLDED, only UNFOLDING is accepted; from FOLDING, only FOLDED or
    /// UNFOLDING; from UNFOLDED, anything. The effects below run for the resulting state even when
    /// the request was refused.
    /// </summary>
    public void ChangeSailState(SAILSTATE _state)
    {
        if (sail_state == SAILSTATE.UNFOLDING)
        {
            if (_state == SAILSTATE.FOLDING)
            {
                sail_state = _state;
            }
            else
            {
                // folding is true while UnFoldSail is still moving the bone; UnFoldSail clears it
                // just before asking for UNFOLDED itself.
                if (!folding)
                    sail_state = _state;
            }
        }
        else if (sail_state == SAILSTATE.FOLDED)
        {
            if (_state == SAILSTATE.UNFOLDING)
            {
                sail_state = _state;
            }
        }
        else if (sail_state == SAILSTATE.FOLDING)
        {
            if(_state == SAILSTATE.FOLDED)
            {
                sail_state = _state;
            }
            else if(_state == SAILSTATE.UNFOLDING)
            {
                sail_state = _state;
            }
        }
        else
        {
            sail_state = _state;
        }

        my_cloth.useContinuousCollision = 1.0f;


        // The effects follow the resulting state, so repeating a call applies them again.
        switch (sail_state)
        {
            case SAILSTATE.UNFOLDED:
                {
                    GetWindDirection();
                    WindForceApplication();
                    break;
                }
            case SAILSTATE.FOLDING:
                {
                    my_cloth.useContinuousCollision = 0.0f;
                    // The navigation is told the sail is off as soon as folding begins, and on as
                    // soon as unfolding begins.
                    if (GetComponentInParent<SBoatNavigation>() != null)
                    {
                        GetComponentInParent<SBoatNavigation>().Sail_On = false;
                    }
                    GetWindDirection();
                    WindForceApplication();
                    break;
                }
            case SAILSTATE.UNFOLDING:
                {
                    my_cloth.useContinuousCollision = 0.0f;
                    if (GetComponentInParent<SBoatNavigation>() != null)
                    {
                        GetComponentInParent<SBoatNavigation>().Sail_On = true;
                    }
                    GetWindDirection();
                    WindForceApplication();
                    break;
                }
            case SAILSTATE.FOLDED:
                {
                    my_cloth.useContinuousCollision = 1.0f;
                    if (my_cloth != null)
                    {
                        // Zeroed so the folded sail hangs still; LateUpdate does not add force
                        // again while folded.
                        my_cloth.externalAcceleration = new Vector3(0, 0, 0);
                    }
                    break;
                }
        }
        
        
    }

    void FoldSail()
    {
        // Lerp with a per-frame fraction eases in: at 60 fps with speed 5, about 8 percent of the
        // remaining gap closes each frame. The bone never lands exactly, so the 0.1 threshold ends
        // the fold.
        far_sail_bone.transform.localPosition = Vector3.Lerp(far_sail_bone.transform.localPosition, close_sail_bone.transform.localPosition, Time.deltaTime * folding_speed);
        
        if(Vector3.Distance(far_sail_bone.transform.localPosition, close_sail_bone.transform.localPosition) < 0.1f)
        {
            ChangeSailState(SAILSTATE.FOLDED);
        }
    }

    void UnFoldSail()
    {

        // Same easing as folding, aimed back at the position captured at Start.
        far_sail_bone.transform.localPosition = Vector3.Lerp(far_sail_bone.transform.localPosition, far_sail_bone_orig_position, Time.deltaTime * folding_speed);

        if (Vector3.Distance(far_sail_bone.transform.localPosition, far_sail_bone_orig_position) < 0.1f)
        {
            folding = false;
            ChangeSailState(SAILSTATE.UNFOLDED);
        }
        else
        {
            // Marks the unfold as in progress, which makes ChangeSailState refuse requests other
            // than FOLDING.
            folding = true;
        }
    }
}
