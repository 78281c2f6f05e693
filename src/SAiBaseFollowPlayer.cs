/*
 * Makes an animal follow a target transform, by default the player's follow point. Beyond 2.5
 * units it moves in short pathfinding hops, each ending in MovementFinished, which replans while
 * the target is between 1.5 units and max_distance_follow_player away and returns to idle beyond
 * that. Within 2.5 units a coroutine steers straight at the target every frame, easing speed near
 * it, and hands back to pathfinding once the gap passes 2.5. StateUpdate ends following when the
 * animal stalls during pathfinding movement.
 */
using Pathfinding;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SAiBaseFollowPlayer : SAiBaseState
{
    private Vector3 last_pos;
    private float time_same_pos;
    private bool close_range_follow;

    private Transform follow_target;

    void Start()
    {
    }

    void Update()
    {
    }

    public override SAiBaseState.AI_STATE MyState
    {
        get
        {
            return SAiBaseState.AI_STATE.FOLLOW_PLAYER;
        }
    }

    public override void StateUpdate()
    {
        // Skipped in close range, where the animal may stand at speed 0 beside the target.
        // Otherwise more than 0.1 seconds within 0.01 units sends it to idle.
        if (Vector3.Distance(last_pos, transform.position) < 0.01f && !close_range_follow)
        {
            time_same_pos += Time.deltaTime;
            if (time_same_pos > 0.1f)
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

    public void SetTarget(Transform _t)
    {
        follow_target = _t;
    }

    public override void EnterState()
    {
        // With no target set, the animal joins the queue when the first queued animal is within 3
        // units, and returns without running the rest of entry. With an empty queue it becomes the
        // first queued animal. In both cases that continue, it follows the player's follow point.
        if (follow_target == null)
        {
            if (Singleton.Instance.AnimalGroupManager.animal_queue.Count > 0)
            {
                if (Vector3.Distance(Singleton.Instance.AnimalGroupManager.animal_queue[0].transform.position, transform.position) < 3.0f)
                {
                    GetComponent<SAIAnimalQueueBehaviour>().JoinQueue();
                    return;
                }
            }
            else
            {
                Singleton.Instance.AnimalGroupManager.animal_queue.Add(GetComponent<SAIBasicAnimal>());
                GetComponent<SAIAnimalQueueBehaviour>().InQueue = true;
            }
            follow_target = Singleton.Instance.CharacterManager.PlayerFollow.transform;
        }

        time_same_pos = 0.0f;
        basic_logic.BaseMovement.StopMoving();
        GoToTargetPosition();
        base.EnterState();
    }

    public override void ExitState()
    {
        if (move_transform_routine != null)
        {
            StopCoroutine(move_transform_routine);
        }
        move_transform_routine = null;

        // Only animals with a queue behaviour are told to stop following, and the target is
        // cleared so the next entry chooses again.
        if (GetComponent<SAIAnimalQueueBehaviour>() != null)
        {
            GetComponent<SAIAnimalQueueBehaviour>().StopFollowing();
        }

        follow_target = null;

        base.ExitState();
    }

    IEnumerator move_transform_routine;

    private void GoToTargetPosition()
    {
        Vector3 new_position = follow_target.position;
        new_position.y = transform.position.y;
        if (Vector3.Distance(new_position, transform.position) < 2.5f)
        {
            close_range_follow = true;
            if (move_transform_routine != null)
            {
                StopCoroutine(move_transform_routine);
            }
            move_transform_routine = null;
            move_transform_routine = MoveRoutine();
            StartCoroutine(move_transform_routine);
        }
        else
        {
            // Steps about one unit toward the target, raised 2 units before normalizing, then
            // snapped by GetNearestPosFromVector. With the target 10 units straight ahead on flat
            // ground, the direction becomes (0,2,10) normalized ≈ (0,0.196,0.981).
            // MovementFinished then plans the next hop.
            close_range_follow = false;
            Vector3 dir = new_position - transform.position;
            dir.y = dir.y + 2.0f;
            dir.Normalize();
            dir = basic_logic.BaseMovement.GetNearestPosFromVector(transform.position + dir);
            if (dir != Vector3.zero)
            {
                basic_logic.BaseMovement.GoToPosition(dir, MovementFinished);
            }
            else
            {
                // If no position is found, it falls back to a random spot among up to 4 valid
                // positions within 3 units.
                List<Vector3> new_walk_positions = new List<Vector3>();
                basic_logic.BaseMovement.GetValidPositionsAround(transform.position, 3.0f, 4, out new_walk_positions, 2.0f);
                if (new_walk_positions.Count > 0)
                {
                    basic_logic.BaseMovement.GoToPosition(new_walk_positions[Random.Range(0, new_walk_positions.Count)], MovementFinished);
                }
                else if (basic_logic.CurrentState.MyState == SAiBaseState.AI_STATE.GO_PLAYER_FRUIT)
                {
                    Debug.LogError("Position flee not found");
                    basic_logic.ChangeAiState(AI_STATE.IDLE);
                }
            }
        }
    }

    public void MovementFinished()
    {
        if (basic_logic.CurrentState.MyState == SAiBaseState.AI_STATE.FOLLOW_PLAYER)
        {
            float distance = 0.0f;
            Vector3 new_position = follow_target.position;
            distance = Vector3.Distance(transform.position, new_position);
            // Within 1.5 units it stays put with no new movement, until something else changes the
            // state.
            if (distance < 1.5f)
            {
                return;
            }
            if (distance < animal_data.max_distance_follow_player)
            {
                GoToTargetPosition();
                return;
            }
            follow_target = null;
            basic_logic.ChangeAiState(SAiBaseState.AI_STATE.IDLE);
        }
    }

    /// <summary>
    /// Compares positions at the animal's own height, so height differences between the animal and
    /// the target are ignored.
    /// </summary>
    IEnumerator MoveRoutine()
    {
        basic_logic.BaseMovement.StopMoving();
        basic_logic.BaseMovement.MyActualSpeed = 1.3f;
        Vector3 pos_player = follow_target.position;
        float distance = Vector3.Distance(transform.position, pos_player);
        pos_player.y = transform.position.y;
        Vector3 dir = pos_player - transform.position;
        dir.Normalize();
        while (true)
        {
            pos_player = follow_target.position;
            pos_player.y = transform.position.y;
            distance = Vector3.Distance(transform.position, pos_player);
            dir = pos_player - transform.position;
            basic_logic.BaseMovement.RotateMe(transform.position + dir.normalized);
            basic_logic.BaseMovement.MoveCreature(dir.normalized);
            yield return null;
            // Uses the distance measured before the move: below 1.5 the speed is 0, below 1.9 it
            // is 0.6, otherwise 1.3. Above 2.5 it switches back to pathfinding and ends the
            // coroutine.
            if (distance < 1.5f)
            {
                basic_logic.BaseMovement.MyActualSpeed = 0.0f;
            }
            else if (distance < 1.9f)
            {
                basic_logic.BaseMovement.MyActualSpeed = 0.6f;
            }
            else
            {
                basic_logic.BaseMovement.MyActualSpeed = 1.3f;
            }
            if (distance > 2.5f)
            {
                GoToTargetPosition();
                break;
            }
        }
    }
}
