/*
 * Steering-driven agent that moves with a sibling SSteerLogic component. Each Update runs three
 * phases in order: the force is reset, one force is added for each configured behaviour (seek
 * target, pursuit, leader, wander, obstacle avoidance, path), then SSteerLogic integrates velocity
 * and position and the agent turns toward its velocity. Subclasses override individual phases or
 * the Position setter to constrain movement.
 */
using UnityEngine;

public class SBaseAgent : MonoBehaviour, SIAgent
{

	/// <summary>
	/// Must sit on the same GameObject; Start fails on a null reference without it.
	/// </summary>
	protected SSteerLogic base_steer;


    private Vector3 actual_velocity; //Not done with Velocity because I want a setter and getter


    #region Test variables
    [SerializeField]
    private GameObject target; //Not an interface because I need the transform ref from it
    [SerializeField]
    private SBaseAgent agent_to_pursuit;
    [SerializeField]
    private SPath path_to_follow;
    private int index_to_follow;
    [SerializeField]
    private SBaseAgent leader;
    [SerializeField]
    private bool do_wander;
    #endregion
    [SerializeField]
    private bool clamp_height;
    [SerializeField]
    private float MAX_HEIGHT_ALLOWED;
    [SerializeField]
    private float speed_rotate;

    public virtual Vector3 Position
    {
        get {
            return transform.position;
        } set
        {
            // When enabled, every write through Position, including SSteerLogic's integration
            // step, keeps y between -2 and MAX_HEIGHT_ALLOWED.
            if (clamp_height)
            {
                var new_pos = value;
                new_pos.y = Mathf.Clamp(new_pos.y, -2f, MAX_HEIGHT_ALLOWED);

                transform.position = new_pos;
            } else
                transform.position = value; }
    }

    public virtual Vector3 ActualVelocity
    {
        get
        {
            return actual_velocity;
        }
        set
        {
            actual_velocity = value;
        }
    }
    
    


    public virtual void Start () {
        base_steer = GetComponent<SSteerLogic>();
        // Registers this agent with the steering logic so its behaviours read this agent's
        // Position and ActualVelocity.
        base_steer.steer_agent = this;

        // Re-assigning passes the starting position through the setter, so the height clamp
        // applies from the first frame.
        Position = transform.position;
    }

    public virtual void PreUpdateSteer()
    {
        base_steer.ResetSteering();
    }

    public virtual void UpdateSteer()
    {
        

        if (target != null)
        {
            base_steer.Seek(target.transform.position, 1f);
        }

        if(agent_to_pursuit != null)
        {
            base_steer.Pursuit(agent_to_pursuit);
        }

        if(leader != null)
        {
            base_steer.FollowLeader(leader);
        }

        if (do_wander)
        {
            base_steer.Wander();
        }

        base_steer.AvoidObject(); //Always avoid object

        // On reaching the current checkpoint, the index advances first, so the seek below already
        // targets the next checkpoint, with a slowing radius of 2.
        if (path_to_follow != null)
        {
            float dist = Vector3.Distance(Position, path_to_follow.GetPosAtIndex(index_to_follow));
            if (dist < path_to_follow.radius_path)
            {
                CheckpointReached();
            }
            base_steer.Seek(path_to_follow.GetPosAtIndex(index_to_follow), 2f);
        }
        


    }

    public virtual void PostUpdateSteer()
    {
        base_steer.UpdateSteerMovement();
        LookToVelocity();
    }

    public virtual void Update()
    {
        PreUpdateSteer();
        UpdateSteer();
        PostUpdateSteer();
    }

   

    /// <summary>
    /// Rotates at most speed_rotate degrees per second; zero velocity is skipped because
    /// LookRotation needs a non-zero direction.
    /// </summary>
    public virtual void LookToVelocity()
    {
        if (actual_velocity.magnitude > 0)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(actual_velocity, Vector3.up), Time.deltaTime * speed_rotate);
        }
    }

    public void CheckpointReached()
    {
        // Loops the path: with 3 checkpoints and index 2, 2+1 >= 3, so the index wraps to 0.
        if (index_to_follow + 1 >= path_to_follow.Count)
        {
            index_to_follow = 0;
        } else
        {
            NextCheckpoint();
        }
    }

    public void NextCheckpoint()
    {
        index_to_follow++;
    }

}
