/*
 * Idle state: plays the idle animation while active. Each time the animation manager reports an
 * idle cycle finished, it either switches to patrol or picks another idle animation.
 */
using Pathfinding;
using UnityEngine;

public class SAIBasicIdle : SAiBaseState
{
    float current_time_idle;
    float max_time_idle = 1.0f;

    Vector3 last_pos;

    public override SAiBaseState.AI_STATE MyState
    {
        get
        {
            return SAiBaseState.AI_STATE.IDLE;
        }
    }

	void Start()
    {
        basic_logic.AnimManager.OnFinishIdle.AddListener(Evaluate);

        color_test = Color.black;
	}

    public override void EnterState()
    {
        base.EnterState();
		basic_logic.AnimManager.IdleAnim(true);
		basic_logic.BaseMovement.StopMoving();
    }

    public override void StateUpdate()
    {
    }

    public override void Evaluate()
    {
		// The listener stays registered in every state, so it acts only while idle.
		if (basic_logic.CurrentState.MyState == SAiBaseState.AI_STATE.IDLE)
        {
            // Random.Range(0, 100) yields 0 to 99, so a probability_patrol_after_idle of 30
            // switches to patrol for 30 of the 100 values.
            if (Random.Range(0, 100) < animal_data.probability_patrol_after_idle)
            {
                basic_logic.ChangeAiState(SAiBaseState.AI_STATE.PATROL);
            }
            else
            {
                basic_logic.AnimManager.ChangeIdleAnim(true);
            }
        }
    }

    void DelayEvaluation()
    {
        current_time_idle += Time.deltaTime;
        if(current_time_idle > max_time_idle)
        {
            current_time_idle = 0;
            Evaluate();
        }
    }

    public override void ExitState()
    {
        basic_logic.AnimManager.IdleAnim(false);
        base.ExitState();
    }
}
