/*
 * A mirror that latches onto the first ray that hits it. While hit, it re-emits a reflected ray
 * each frame from that ray's hit point. Other rays are ignored until the latched one is lost.
 */
using UnityEngine;

public class SPuzzleLaserReflector : SPuzzleLaserBase
{
    private Vector3 ray_dir;
    private SRay other_ray;
    private bool being_hit;
    private Vector3 normal;


    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        if (being_hit) 
        {
            EmitRay();
        }
    }

    public override void EmitRay()
    {   
        // Reflection uses the normal of the hit surface: incoming (1,0,-1) on normal (0,0,1)
        // leaves as (1,0,1).
        ManageRayReflection();
        ray_emitted.ray_direction = ray_dir;
        ray_emitted.ray_origin = other_ray.my_hit.point;

        base.EmitRay();
    }

    public override void ReceiveRay(SRay _ray)
    {
        Debug.Log("Receive ray");

        if (other_ray == null)
        {
            being_hit = true;
            other_ray = _ray;
            ray_emitted.ray_origin = _ray.my_hit.point;
        }
        else if (_ray == other_ray)
        {
            being_hit = true;
            ray_emitted.ray_origin = _ray.my_hit.point;
        }
    }

    public override void LoseRay(SRay _ray)
    {
        Debug.Log("Lose ray");

        // Losing any other ray must not stop the reflection of the latched one.
        if (other_ray != _ray)
            return;

        base.StopRay();

        being_hit = false;
        other_ray = null;
        base.LoseRay(_ray);
    }

    void ManageRayReflection()
    {
        normal = other_ray.my_hit.normal;
        ray_dir = Vector3.Reflect(other_ray.ray_direction, normal);
    }
  
}
