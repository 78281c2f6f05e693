/*
 * Flee state. On entry the animal stops, raises the fear flag, and heads for a point away from the
 * player. On each arrival it flees again if still closer than distance_to_keep_flee, and otherwise
 * moves to POST_FLEE. StateUpdate drops the animal to IDLE once it has moved less than 0.01 units
 * for more than 0.1 seconds.
 */
using UnityEngine;
using System.Collections.Generic;
public class SAiBasicFlee : SAiBaseState {
    Vector3 pos_to_flee;
    Vector3 last_pos;
    float time_same_pos;
    public SAiBasicFlee ()
    {
    }
    public override SAiBaseState.AI_STATE MyState
    {
        get
        {
            return SAiBaseState.AI_STATE.FLEE;
        }
    }
    void Start ()
    {
        color_test = Color.red;
    }
	public override void StateUpdate()
	{
		base.StateUpdate();
		// StateUpdate is driven from FixedUpdate, so Time.deltaTime here is the fixed step. With a
		// 0.02 s step, roughly six stalled steps trigger the switch to IDLE.
		if(Vector3.Distance(last_pos,transform.position) < 0.01f)
		{
			time_same_pos+= Time.deltaTime;
			if(time_same_pos > 0.1f)
			{

				basic_logic.ChangeAiState(AI_STATE.IDLE);
				return;
			}
		}
		else
		{
			// Any real movement resets the stall timer and moves the reference position.
			last_pos = transform.position;
			time_same_pos = 0;
		}
	}
    public override void EnterState()
    {
		time_same_pos = 0;
		basic_logic.BaseMovement.StopMoving();
        basic_logic.AnimManager.SetFearBool(true);
        GoToFleePosition();
        base.EnterState();
    }
	void GoToFleePosition()
    {
        Vector3 player_pos = Singleton.Instance.CharacterManager.PlayerFollow.transform.position;
        Vector3 my_pos = transform.position;
        player_pos.y = my_pos.y;
        // The direction points away from the player, with 2 added to y before normalising. With
        // the player 4 units behind and a distance of 10, the offset is about (8.9,4.5,0) before
        // snapping to a valid position.
        Vector3 flee_direction = transform.position - player_pos;
        flee_direction.y += 2;
        flee_direction.Normalize();
        // The float Range includes both ends, so the flee distance lies between 6 and 15 units.
        float flee_distance = UnityEngine.Random.Range(6f, 15f);
        pos_to_flee = basic_logic.BaseMovement.GetNearestPosFromVector(transform.position + (flee_direction * flee_distance));

        // Vector3.zero is the marker for no position being found, which triggers the fallback
        // search around the animal.
        if (pos_to_flee != Vector3.zero)
        {
            basic_logic.BaseMovement.GoToPosition(pos_to_flee, FleeFinished);
        }
        else
        {
            List<Vector3> list_pos_ok = new List<Vector3>();
            basic_logic.BaseMovement.GetValidPositionsAround(transform.position, flee_distance, 4, out list_pos_ok,6f);
            
            if (list_pos_ok.Count > 0)
            {
                basic_logic.BaseMovement.GoToPosition(list_pos_ok[UnityEngine.Random.Range(0, list_pos_ok.Count)], FleeFinished);
            }
            else
            {
                // The animal gives up and idles only if it is still in FLEE.
                if (basic_logic.CurrentState.MyState == AI_STATE.FLEE)
                {
                    Debug.LogError("Position flee not found");
                    basic_logic.ChangeAiState(AI_STATE.IDLE);
                }
            }
        }
    }
    public override void ExitState()
    {
        
        base.ExitState();
    
    }
    void FleeFinished()
    {
		// Arrival callbacks from an earlier flee are ignored once the animal has left this state.
		if(basic_logic.CurrentState.MyState == AI_STATE.FLEE)
		{
			if (Vector3.Distance(transform.position, Singleton.Instance.CharacterManager.PlayerFollow.transform.position) < animal_data.distance_to_keep_flee)
			{
				GoToFleePosition();
			}
			else
			{

				basic_logic.ChangeAiState(AI_STATE.POST_FLEE);
			}
		}
    }

}
