/*
 * A source laser that keeps its ray aimed along ray_transform every frame and ignores incoming
 * rays. The ray only fires once DoPuzzleBehaviour starts it.
 */
using UnityEngine;

public class SPuzzleLaserEmitter : SPuzzleLaserBase
{
    public override void Start()
    {
        base.Start();
    }

    public override void Update() 
    {
        ray_emitted.ray_direction = ray_transform.forward;
        ray_emitted.ray_origin = ray_transform.position;
    }

    public override void LoseRay(SRay _ray) {}


    public override void DoPuzzleBehaviour()
    {
        base.DoPuzzleBehaviour();
    }
}
