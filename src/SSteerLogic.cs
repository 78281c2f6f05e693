/*
 * Accumulates one steering force per frame. ResetSteering zeroes it, each public behaviour (Seek,
 * Flee, Pursuit, AvoidObject, FollowLeader, Wander) adds its Do* result, and UpdateSteerMovement
 * turns the sum into velocity and position on steer_agent. Flee, Pursuit and leader following
 * reuse DoSeek on a computed point, and the desired field is shared scratch that each call
 * overwrites. steer_agent must be set before the first behaviour call, and sibling agents for
 * separation are gathered once at Start.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SSteerLogic : MonoBehaviour
{
    /// <summary>
    /// Sum of this frame's behaviour forces; read and consumed by UpdateSteerMovement.
    /// </summary>
    private Vector3 steering;
    [SerializeField]
    private SSteerData steer_data;


    //Debug
    private Vector3 desired;
    private float distance_pursuit;
    private Vector3 pos_to_pursuit;
    #region Avoid_Obstacle
    Ray ray_cast;
    RaycastHit ray_hit;
    #endregion
    #region Wander
    private Vector3 wander_steering;
    private float actual_time_wander;
    private float actual_angle;
    #endregion

    /// <summary>
    /// Agents under the same parent, excluding this one, gathered once; agents added later are not
    /// seen.
    /// </summary>
    private List<SIAgent> list_all_agents = new List<SIAgent>();
    /// <summary>
    /// Only sets where the wander debug ray is drawn.
    /// </summary>
    private float distance_radius_wander = 2;





    public SIAgent steer_agent
    {
        get;
        set;
    }


    public void Start()
    {
        // With no parent the list stays empty and separation contributes nothing.
        if(transform.parent != null)
        {
            list_all_agents.AddRange(transform.parent.GetComponentsInChildren<SIAgent>()); //It can return itself so I remove it in the next line :)
            list_all_agents.Remove(GetComponent<SIAgent>());
        }
    }

    #region Steering_Functions
    public void ResetSteering()
    {
        steering = Vector3.zero;
    }

    public void UpdateSteerMovement()
    {
        Vector3 actual_vel = steer_agent.ActualVelocity;
        Vector3 position = steer_agent.Position;

        // The force is clamped, then divided by mass, with no deltaTime. With a max force of 2 and
        // mass 50, velocity changes by at most 0.04 per frame, whatever the frame time.
        steering = Vector3.ClampMagnitude(steering, steer_data.MAX_FORCE_STEERING);
        steering = steering / steer_data.MASS;

        actual_vel = actual_vel + steering;
        actual_vel = Vector3.ClampMagnitude(actual_vel, steer_data.MAX_SPEED);

        // The agent's Position setter may still alter this, for example by clamping height.
        position += actual_vel * Time.deltaTime;

        steer_agent.ActualVelocity = actual_vel;
        steer_agent.Position = position;
    }
    #endregion
    #region Seek
    public void Seek(Vector3 _target, float _slow_radius)
    {
        steering += DoSeek(_target, _slow_radius);
    }

    private Vector3 DoSeek(Vector3 _target, float _slow_radius)
    {
        desired = _target - steer_agent.Position; //move to the point - my position - to reach it.

        Vector3 new_steering;

        float distance = desired.magnitude; //Get the distance
        desired.Normalize(); //Give it direction only

        // Arrival: with MAX_SPEED 1, a radius of 2 and 0.5 units left, the desired speed is 0.25.
        if (distance < _slow_radius)
        {
            float arrival_speed  = steer_data.MAX_SPEED * (distance / _slow_radius);
            //Use slowing radius
            desired.Scale(new Vector3(arrival_speed, arrival_speed, arrival_speed));
        }
        else
        {
            desired.Scale(new Vector3(steer_data.MAX_SPEED, steer_data.MAX_SPEED, steer_data.MAX_SPEED)); //Get velocity desired
        }
        new_steering = (desired - steer_agent.ActualVelocity); // steering = velocity desired - my velocity

        #region Debug_3
        Debug.DrawRay(steer_agent.Position, desired.normalized * 7, Color.green);
        Debug.DrawRay(steer_agent.Position, new_steering.normalized * 4, Color.black);
        Debug.DrawRay(steer_agent.Position, steer_agent.ActualVelocity.normalized * 5, Color.blue);
        #endregion
        return new_steering;
    }
    #endregion
    #region Flee
    public void Flee(Vector3 _pos_to_avoid)
    {
        steering += DoFlee(_pos_to_avoid);
    }

    private Vector3 DoFlee(Vector3 _pos_to_avoid)
    {
        desired = steer_agent.Position - _pos_to_avoid;

        Debug.DrawRay(steer_agent.Position, desired.normalized * 10, Color.red);

        // Seeks a point one unit away along the flee direction with radius 10. Since 1 < 10, the
        // speed is MAX_SPEED/10.
        return DoSeek(steer_agent.Position + desired.normalized, 10); //Reverse order
    }
    #endregion
    #region Pursuit
    public void Pursuit(SIAgent _target)
    {
        steering += DoPursuit(_target);
    }
    private Vector3 DoPursuit(SIAgent _target)
    {
        float distance = Vector3.Distance(_target.Position, steer_agent.Position);

        // The predicted offset's length equals distance/MAX_SPEED, whatever the target's speed. At
        // distance 6 and MAX_SPEED 1, the point is 6 units ahead of the target; a stationary
        // target normalizes to zero, so its current position is used.
        float move_top_prediction = distance / steer_data.MAX_SPEED;

        Vector3 move_prediction = _target.ActualVelocity;
        move_prediction.Normalize();
        move_prediction *= move_top_prediction;

        pos_to_pursuit = _target.Position + move_prediction;

        return DoSeek(pos_to_pursuit, 10); //All the steering calcularions is the same, instead it has the position predictioned :)
                                            //10 take from the sky
    }
    #endregion
    #region Avoid_Obstacle

    public void AvoidObject()
    {
        steering += DoAvoidObject();
    }

    private Vector3 DoAvoidObject()
    {
        ray_cast.origin = steer_agent.Position;

        // Sentinel larger than any ray length.
        float ray_min_dist = 5000;
        Vector3 ray_min_hit = Vector3.zero;
        Transform ray_trans = null;

        for (int i = 0; i < 3; i++)
        {
            // i=0 gives 0 degrees, i=1 gives -15 (ceil 0.5 = 1, inverted) and i=2 gives +15, so
            // there are three rays: ahead, left and right of velocity.
            float fix_inver = (i % 2 != 0) ? -1 : 1;

            ray_cast.direction = Quaternion.AngleAxis(15 * Mathf.Ceil(i / 2f) * fix_inver, Vector3.up) * steer_agent.ActualVelocity;
            
            // Rays lengthen with speed: at MAX_SPEED they reach VISION_AHEAD, and at rest they
            // have zero length.
            float ray_dist = (steer_agent.ActualVelocity.magnitude / steer_data.MAX_SPEED) * steer_data.VISION_AHEAD;

            Debug.DrawRay(ray_cast.origin, ray_cast.direction * ray_dist, Color.red);
            // Only colliders on the Default layer are tested.
            if (Physics.Raycast(ray_cast, out ray_hit, ray_dist, 1 << LayerMask.NameToLayer("Default")))
            {
                if (ray_hit.distance < ray_min_dist) //We take the closest collider
                {
                    ray_min_hit = ray_hit.point;
                    ray_trans = ray_hit.transform;
                    ray_min_dist = ray_hit.distance;
                }
            }
        }

        if (ray_trans != null)
        {
            float intensity = ray_min_dist / steer_data.VISION_AHEAD;
            float inverse_intensity = 1 - intensity;

            // Pushes from the hit collider's pivot toward the hit point.
            Vector3 dir_to_raycast = ray_min_hit - ray_trans.transform.position;
            dir_to_raycast = dir_to_raycast.normalized * inverse_intensity;
            dir_to_raycast = Vector3.ClampMagnitude(dir_to_raycast, steer_data.MAX_FORCE_AVOID);
            
            Debug.DrawRay(transform.position, dir_to_raycast * steer_data.MAX_FORCE_AVOID, Color.magenta);

            // Normalizing discards the intensity scaling, so the returned force has length
            // MAX_FORCE_AVOID. The scaled vector only sizes the magenta debug ray.
            return dir_to_raycast.normalized * steer_data.MAX_FORCE_AVOID;
        }
        return Vector3.zero;
    }

    #endregion

    #region Leader_Follow
    public void FollowLeader(SIAgent _leader)
    {
        steering += DoFollowLeader(_leader);
    }

    private Vector3 DoFollowLeader(SIAgent _leader)
    {
        // Aims at a point DISTANCE_LEADER behind the leader, opposite its velocity, with a slowing
        // radius of 2.
        Vector3 steer = DoSeek(_leader.Position + ((_leader.ActualVelocity * -1).normalized) * steer_data.DISTANCE_LEADER, 2);
        //Separation when arriving to the leader
        steer += DoSeparation();

        //Go away from leader only if the leader is going in the opposite direction

        if (HasToEvadeLeader(_leader))
        {
            steer += DoFlee(_leader.Position);
        }

        return steer;
    }

    #endregion
    #region Separation
    private Vector3 DoSeparation()
    {
        Vector3 calcule = Vector3.zero;

        int entity_count = 0;

        for (int i = 0; i < list_all_agents.Count; i++)
        {
            // The result averages the unit vectors pointing away from each neighbour inside
            // radius_separation.
            if (Vector3.Distance(list_all_agents[i].Position, steer_agent.Position) < steer_data.radius_separation)
            {
                calcule += (steer_agent.Position - list_all_agents[i].Position).normalized;
                entity_count++;
            }
        }

        if (entity_count > 0)
        {
            calcule /= ((float)entity_count);
        }
        calcule = Vector3.ClampMagnitude(calcule, steer_data.MAX_FORCE_SEPARATION);

        Debug.DrawRay(steer_agent.Position, calcule * 10, Color.yellow);

        return calcule;
    }
    #endregion

    private bool HasToEvadeLeader(SIAgent _leader)
    {
        // A dot product above 0.5 means the agent is ahead of the leader along its heading. With
        // leader velocity (1,0,0) and the agent 2 units ahead, the dot is 2, so the agent evades.
        Vector3 vec_tolead = steer_agent.Position - _leader.Position;

        //Dot product = am * bm * cos (angle)
        if (Vector3.Dot(vec_tolead, _leader.ActualVelocity) > 0.5f)
            {

            return true;
        }
        return false;
    }

    #region Wander //Personal Implementation, it may be wrong
    public void Wander()
    {
        steering += DoWander(); // Called within if xD
    }

    private Vector3 DoWander() //Much cleaner using Steering Behaviours for Autonomous Characters
    {
        
        actual_time_wander += Time.deltaTime;
        //From now, all 2D
        if(actual_time_wander > steer_data.TIME_TO_CHANGE_WANDER)
        {
            // A new wander direction is picked every TIME_TO_CHANGE_WANDER seconds and kept until
            // the next pick.
            wander_steering = GetRandomVector();
            actual_time_wander = 0;
        }

        //There comes the addition of the steering
        Vector3 new_steering = (steer_agent.Position + steer_agent.ActualVelocity * steer_data.radius_separation + wander_steering) - steer_agent.Position;
        // The positions cancel, leaving velocity times radius_separation plus the wander vector.
        // After normalizing, the clamp only bites when MAX_FORCE_WANDER is below 1.
        new_steering.Normalize();

        new_steering = Vector3.ClampMagnitude(new_steering, steer_data.MAX_FORCE_WANDER);


        #region Debug
        Debug.DrawRay(steer_agent.Position  + steer_agent.ActualVelocity * distance_radius_wander, new_steering * 10, Color.white);
        #endregion
        return new_steering; //Returned normalized
    }

    private Vector3 GetRandomVector()
    {
        // The angle accumulates, so the heading drifts rather than jumps. The y component adds
        // slight vertical noise of up to ±0.1.
        actual_angle += Random.Range(-steer_data.MAX_ANGLE_CHANGE_WANDER, steer_data.MAX_ANGLE_CHANGE_WANDER);

        Vector3 random_dir = Vector3.zero;
        random_dir.x = Mathf.Cos(actual_angle * Mathf.Deg2Rad);
        random_dir.y = Random.Range(-0.1f, 0.1f);
        random_dir.z = Mathf.Sin(actual_angle * Mathf.Deg2Rad);

        return random_dir;
    }
    #endregion

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Marks the last predicted pursuit point.
        Gizmos.DrawWireSphere(pos_to_pursuit, 1f);
    }
}
