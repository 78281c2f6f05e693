/*
 * Mirrors an incoming beam: Start aims the first outgoing ray along forward, and Update, only
 * while energized and hit, moves that ray to its child's position and reflects the incoming
 * direction about the child's forward axis.
 */
using UnityEngine;

public class SBoxRReceiver90 : SRayReceiverObject
{
    private Vector3 vector_same_height;

    public override void Start()
    {
        base.Start();

        list_rays_object[0].SetRay(new Ray(transform.position, transform.forward));
    }

    public override void Update()
    {
        if (HasEnergy)
        {
            if (ray_colliding != null)
            {
                list_rays_object[0].Origin = list_rays_object[0].transform.position;

                Vector3 ray_col = ray_colliding.Direction;

                vector_same_height = ray_col;

                // The child's forward acts as the mirror's normal: with forward (1,0,0) and
                // incoming (1,0,1), the result is (-1,0,1).
                list_rays_object[0].Direction = Vector3.Reflect(vector_same_height, list_rays_object[0].transform.forward);

                list_rays_object[0].UpdateRayLogic();
            }
        }

    }

    public override void ReceiveRay(SIRayEmitter _ray_emitter, Vector3 _dir, Vector3 _col_point)
    {
        base.ReceiveRay(_ray_emitter, _dir, _col_point);
       
        
    }

    public override void LostRay(SIRayEmitter _ray_emitter)
    {

        base.LostRay(_ray_emitter);

    }
}
