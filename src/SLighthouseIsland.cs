/*
 * An island whose completion always passes false, so the recolor runs with its completion callback
 * even on load.
 */
using UnityEngine;

public class SLighthouseIsland : SIslandLogic
{
    public override void CompleteIsland(bool _from_load)
    {
        base.CompleteIsland(false);
    }
}
