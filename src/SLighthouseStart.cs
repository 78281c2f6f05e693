/*
 * Start box: CheckPuzzle asks each of its links to pass energy to an aligned neighbour.
 */
using UnityEngine;

public class SLighthouseStart : SLighthouseBox
{
    public void CheckPuzzle()
    {
        SLighthouseBoxLink[] links = GetComponentsInChildren<SLighthouseBoxLink>();
        for (int i = 0; i < links.Length; i++)
        {
            links[i].FollowNextBox();
        }
    }
}
