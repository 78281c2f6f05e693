/*
 * Wind ghost logic that hides its additional ghost from Start, shows it while the special
 * behaviour runs, and also starts that behaviour on entering a water ray area.
 */
using UnityEngine;

public class SGhostBoxWindLogic : SGhostSpecialLogicBase
{
    void Start()
    {
        StopGhostSpecialBehaviour();
    }

    public override void DoGhostSpecialBehaviour()
    {
        base.DoGhostSpecialBehaviour();
        SetActiveAdditionalGhost(true);
    }

    public override void StopGhostSpecialBehaviour()
    {
        base.StopGhostSpecialBehaviour();
        SetActiveAdditionalGhost(false);
    }

    public override void OnWaterRayArea()
    {
        base.OnWaterRayArea();
        DoGhostSpecialBehaviour();
    }
}
