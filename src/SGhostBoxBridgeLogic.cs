/*
 * Bridge ghost logic that shows its additional ghost only while the box stands upright, re-checked
 * every frame and when the special behaviour starts; stopping hides it.
 */
using UnityEngine;

public class SGhostBoxBridgeLogic : SGhostSpecialLogicBase 
{
    private void Update()
    {
        CheckIfUpRight();
    }

    public override void DoGhostSpecialBehaviour()
    {
        base.DoGhostSpecialBehaviour();
        CheckIfUpRight();
    }

    public override void StopGhostSpecialBehaviour()
    {
        base.StopGhostSpecialBehaviour();
        SetActiveAdditionalGhost(false);
    }


    void CheckIfUpRight()
    {
        // A dot product above 0.9 means the box's up axis is within about 25.8 degrees of world
        // up.
        if (Vector3.Dot(transform.up, Vector3.up) > 0.9f)
        {
            SetActiveAdditionalGhost(true);
        }
        else
        {
            SetActiveAdditionalGhost(false);
        }
    }
}
