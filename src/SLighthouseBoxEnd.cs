/*
 * End box: powers up like any other box, then logs that energy arrived.
 */
using UnityEngine;

public class SLighthouseBoxEnd : SLighthouseBox
{
    public override void EnergyReceived()
    {
        base.EnergyReceived();
        Debug.Log("Energy reached End");
    }
}
