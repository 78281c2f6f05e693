/*
 * Splits one beam into two: every frame, both outgoing rays start at this object's position and
 * point 45 degrees to either side of its forward, rotated about world up.
 */
using UnityEngine;

public class SBoxRayReceiverDivide : SRayReceiverObject
{

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        {
            list_rays_object[0].Origin = transform.position;
            list_rays_object[1].Origin = transform.position;

            // Ray 0 turns left and ray 1 turns right. With forward (0,0,1), -45 about up gives
            // about (-0.71,0,0.71), and +45 gives (0.71,0,0.71).
            list_rays_object[0].Direction = Quaternion.AngleAxis(-45.0f, Vector3.up) * transform.forward;
            list_rays_object[0].UpdateRayLogic();

            list_rays_object[1].Direction = Quaternion.AngleAxis(45.0f, Vector3.up) * transform.forward;
            list_rays_object[1].UpdateRayLogic();
        }

    }

    void LateUpdate()
    {
        if (ray_colliding != null)
        {
           Vector3 ray_col = ray_colliding.Direction;
           ray_col.y =0;

           if (ray_col != Vector3.zero)
           {
           }
        }
    }

    public override void LogicEnergyReceived()
    {
        base.LogicEnergyReceived();
        // Reads ray_colliding without a null check, so it must already be set when energy arrives.
        list_rays_object[0].SetRay(new Ray(transform.position, Quaternion.AngleAxis(45.0f, Vector3.up) * ray_colliding.Direction));
        list_rays_object[1].SetRay(new Ray(transform.position, Quaternion.AngleAxis(-45.0f, Vector3.up) * ray_colliding.Direction));
    }

    public override void LogicEnergyLost()
    {
        
        base.LogicEnergyLost();
    
    }
}
