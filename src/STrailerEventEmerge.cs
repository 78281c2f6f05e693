/*
 * Trailer event that, after the base delay, forces its emerge puzzle into its trailer state and
 * resets it when the sequence stops; both steps are skipped when no puzzle is assigned.
 */
using UnityEngine;

public class STrailerEventEmerge : STrailerEventBase
{
    [SerializeField]
    private SPuzzleEmerge puzzle_emerge;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void DoLogic()
    {
        if (puzzle_emerge != null)
            puzzle_emerge.ForcePuzzleFromTrailer();

        base.DoLogic();
    }

    public override void StopLogic()
    {
        if(puzzle_emerge != null)
            puzzle_emerge.ForceResetFromTrailer();

        base.StopLogic();
    }
}
