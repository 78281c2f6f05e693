/*
 * Patrol state: picks a few reachable points within 15 units and walks them in order with short
 * pauses, then returns to idle. Each arrival calls WayPointReached, which schedules NextWayPoint
 * after 0.2–0.5 seconds, and that issues the next GoToPosition. A hidden red capsule without a
 * collider is moved to each target as a marker.
 */
using UnityEngine;
using Pathfinding;
using System.Collections.Generic;

public class SAIBasicPatrol : SAiBaseState
{
    private int current_waypoint;

    private GameObject test_waypoint;

    List<Vector3> waypoint_list = new List<Vector3>();

    int max_waypoints = 5;

    Vector3 last_pos;
    float time_same_pos;

    void Awake()
    {
        test_waypoint = GameObject.CreatePrimitive(PrimitiveType.Capsule);
        test_waypoint.GetComponent<Collider>().enabled = false;
        test_waypoint.GetComponent<Renderer>().material.color = Color.red;
        test_waypoint.SetActive(false);

        color_test = Color.blue;
    }

    public override SAiBaseState.AI_STATE MyState
    {
        get
        {
            return SAiBaseState.AI_STATE.PATROL;
        }
    }

    public override void StateUpdate()
    {
        // Standing within 0.01 units for more than 0.1 seconds ends the patrol. This also ends it
        // when no waypoints were found, because then nothing moves.
        if (Vector3.Distance(last_pos, transform.position) < 0.01f)
        {
            time_same_pos += Time.deltaTime;
            if(time_same_pos > 0.1f)
            {
                basic_logic.ChangeAiState(SAiBaseState.AI_STATE.IDLE);
                return;
            }
        }
        else
        {
            last_pos = transform.position;
            time_same_pos = 0.0f;
        }
    }

    public override void EnterState()
    {
        time_same_pos = 0.0f;
        if (AstarPath.active == null)
        {
            Debug.LogError("[Solo] AstarPath is null");
            basic_logic.ChangeAiState(SAiBaseState.AI_STATE.IDLE);
            return;
        }

        basic_logic.BaseMovement.StopMoving();

        // Integer Random.Range excludes its upper bound, so 2 to 4 points are requested.
        int waypoint_count = Random.Range(2, max_waypoints);
        current_waypoint = 0;
        basic_logic.BaseMovement.GetValidPositionsAround(transform.position, 15.0f, waypoint_count, out waypoint_list, 2.0f);
        
        if (waypoint_list.Count > 0)
        {
            basic_logic.BaseMovement.GoToPosition(waypoint_list[0], this.WayPointReached);
            test_waypoint.transform.position = waypoint_list[0];
        }
        base.EnterState();
    }

    private void NextWayPoint()
    {
		// The delayed Invoke can fire after the state changed, so stale calls are ignored. Going
		// past the end of the list is logged and stops the chain.
		if (basic_logic.CurrentState.MyState != AI_STATE.PATROL)
        {
            return;
        }

        current_waypoint++;
        if (current_waypoint >= waypoint_list.Count)
        {
            Debug.LogError("Waypoint out of limits");
            return;
        }

        basic_logic.BaseMovement.GoToPosition(waypoint_list[current_waypoint], this.WayPointReached);
        test_waypoint.transform.position = waypoint_list[current_waypoint];
    }

    private void WayPointReached()
    {
		if (basic_logic.CurrentState.MyState != AI_STATE.PATROL)
        {
            return;
        }

        // Waypoints before the last pause and continue, and the last one sends the animal back to
        // idle.
        if (current_waypoint < waypoint_list.Count - 1)
        {
            basic_logic.BaseMovement.StopMoving();
            Invoke("NextWayPoint", Random.Range(0.2f, 0.5f));
        }
        else
        {
            basic_logic.BaseMovement.StopMoving();
            basic_logic.ChangeAiState(SAiBaseState.AI_STATE.IDLE);
        }
    }

    public override void ExitState()
    {
        base.ExitState();
    }
}
