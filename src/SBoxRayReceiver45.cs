/*
 * A receiver that sends its first outgoing ray on from its own position, tilted 45 degrees about
 * its local right axis. Origin and direction are recomputed every frame.
 */
using UnityEngine;


public class SBoxRayReceiver45 : SRayReceiverObject
{
    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        {

            list_rays_object[0].Origin = transform.position;

            // Rotating forward by -45 degrees about right tilts it upward: with an unrotated
            // transform, (0,0,1) becomes about (0,0.71,0.71).
            list_rays_object[0].Direction = Quaternion.AngleAxis(-45.0f, transform.right) * transform.forward;
            list_rays_object[0].UpdateRayLogic();
            
        }

    }

    void LateUpdate()
    {
        if (ray_colliding != null)
        {
           Vector3 ray_col = ray_colliding.Direction;
           ray_col.y =0;
           
        }
    }

    public override void ReceiveRay(SIRayEmitter _ray_emitter, Vector3 _dir, Vector3 _col_point)
    {

        base.ReceiveRay(_ray_emitter, _dir, _col_point);

        // ray_colliding must be non-null here, or this line throws.
        list_rays_object[0].SetRay(new Ray(transform.position, Quaternion.AngleAxis(45.0f, Vector3.right) * ray_colliding.Direction));
    }

    public override void LostRay(SIRayEmitter _ray_emitter)
    {
        base.LostRay(_ray_emitter);

    }
}
