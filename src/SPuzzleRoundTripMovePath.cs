/*
 * Replaces input-driven movement with stepping: each DoPuzzleBehaviour moves index_to_go one
 * waypoint, bouncing at the ends, and queues GoToIndex. At most max_movements may be queued at
 * once, and items_added drops as each one finishes.
 */
using UnityEngine;

public class SPuzzleRoundTripMovePath : SPuzzleMovePath {
    public int index_to_go;
    public bool in_initial = true;
    int items_added = 0;
    int dir_index = 1;
    public int max_movements = 2;

    public override void Start()
    {
        base.Start();
        OnGoToIndexFinished.AddListener(GoToIndexFinished);
    }

    protected override void FixedUpdate()
    {
    }

	private void GoToIndexFinished () {
		items_added--;
	}

    public override void DoPuzzleBehaviour()
    {
        if (items_added < max_movements)
        {
            ModifyIndex();
            GoToIndex(index_to_go);
            items_added++;
            base.DoPuzzleBehaviour();

        }
    }

    /// <summary>
    /// With 3 waypoints, going past index 2 turns back to index 1 and reverses; going below 0 turns
    /// to 1 and goes forward.
    /// </summary>
    private void ModifyIndex() {
        index_to_go += dir_index;

        if (index_to_go >= list_of_positions.Count) {  
            index_to_go = list_of_positions.Count - 2;
            dir_index = -1;
        }
        else if (index_to_go < 0)
        {
            index_to_go = 1;
            dir_index = 1;
        }
    }

    

    
}
