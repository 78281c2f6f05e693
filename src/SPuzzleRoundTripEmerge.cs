/*
 * Makes each DoPuzzleBehaviour alternate the emerge target between the inspector's pos_to_move,
 * cached in Start, and initial_pos, toggling in_initial each time.
 */
using UnityEngine;

public class SPuzzleRoundTripEmerge : SPuzzleEmerge {
    Vector3 cache_pos_to_move;
    public bool in_initial = true;

    public override void Start()
    {
        cache_pos_to_move = pos_to_move;
        base.Start();
    }

    public override void DoPuzzleBehaviour()
    {
        if (in_initial)
        {
            pos_to_move = cache_pos_to_move;
        }
        else
        {
            pos_to_move = initial_pos;
        }
        in_initial = !in_initial;
        base.DoPuzzleBehaviour();
    }
}
