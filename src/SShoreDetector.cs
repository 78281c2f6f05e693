/*
 * Estimates how far the object is from the nearest shore and sends a smoothed distance to Wwise as
 * the ShoreShortestDistance RTPC. Eight rays, spread around the vertical axis and tilted down, are
 * re-aimed every 0.1 s by TickCheckNearShore. Each one keeps the last point where its look-ahead
 * ray hit layers 8 or 25. Every frame, Update moves all ray origins to 1.6 units above the object
 * and takes the closest stored point as the hard distance. SoftNearest then eases the sent value
 * toward it. The arrays all share the same index, so the count of eight must agree across them.
 */
using UnityEngine;

public class SShoreDetector : MonoBehaviour
{
    [SerializeField] private bool debug_mode;

    Vector3 rays_origin;
    float tick_time = 0.1f;
    /// <summary>
    /// Each tick, the look-ahead ray is turned this many degrees further down than its main ray.
    /// </summary>
    int tick_degrees = 5;
    float rays_length = 20;
    int num_raycast = 8;
    /// <summary>
    /// Raycasts only consider physics layers 8 and 25.
    /// </summary>
    int layer_mask = (1 << 8) | (1 << 25);
    Ray[] rays = new Ray[8];
    Ray[] prediction_rays = new Ray[8];
    Vector3[] sticky_points = new Vector3[8];
    bool[] sticky_found = new bool[8];
    Vector3[] rot_vector = new Vector3[8];
    Color[] ray_colors = new Color[8];

    Vector3 nearest_point = Vector3.zero;
    float hard_nearest;
    float soft_nearest;
    bool checking_nearest_shore;
    float current_vel;

    void Start()
    {
        rays_origin = transform.position + new Vector3(0, 1.6f, 0);

        for (int i = 0; i < rays.Length; ++i)
        {
            // Integer angle steps of 360/8 give headings 0, 45, 90 … 315 degrees around the
            // vertical axis.
            Vector3 direction = Quaternion.AngleAxis(i * 360 / num_raycast, Vector3.up) * Vector3.forward;
            rays[i] = new Ray(transform.position, direction);
            // Cross(up, heading) is horizontal and perpendicular to the heading, so rotating about
            // it tilts the ray up or down in its own vertical plane. The 50-degree rotation starts
            // each ray 50 degrees below horizontal.
            rot_vector[i] = Vector3.Cross(Vector3.up, direction);
            rays[i].direction = Quaternion.AngleAxis(50, rot_vector[i]) * rays[i].direction;
            ray_colors[i] = Color.green;
        }

        // Turning checking on starts the self-rescheduling tick chain immediately.
        SwitchCheckingNearShore(true);
    }

    void Update()
    {
        if (checking_nearest_shore)
        {
            UpdatePosition();
            SoftNearest();
            // Sends the smoothed distance rather than the raw one, so the audio parameter does not
            // jump when a different ray becomes nearest.
            AkSoundEngine.SetRTPCValue("ShoreShortestDistance", soft_nearest);
        }
    }

    void SwitchCheckingNearShore(bool _value)
    {
        checking_nearest_shore = _value;
        if (_value)
            TickCheckNearShore();
    }

    void UpdatePosition()
    {
        rays_origin = transform.position + new Vector3(0, 1.6f, 0);
        for (int i = 0; i < rays.Length; ++i)
        {
            rays[i].origin = rays_origin;
            prediction_rays[i].origin = rays_origin;

            if (debug_mode)
                Debug.DrawRay(prediction_rays[i].origin, prediction_rays[i].direction * rays_length, Color.red);
        }

        nearest_point = NearestPoint();
        if (debug_mode)
            Debug.DrawLine(rays_origin, nearest_point, Color.black);
    }       

    Vector3 NearestPoint()
    {
        // Starts from point 0 without the height filter, so ray 0's point, once found, is always a
        // candidate even if it is not below the origin.
        Vector3 nearest_point = sticky_points[0];
        bool found = sticky_found[0];
        for (int i = 1; i < sticky_points.Length; ++i)
        {
            // Points must lie more than 0.8 below the ray origin, which is 0.8 above the object's
            // base, to count as shore.
            if (sticky_found[i] && sticky_points[i].y < rays_origin.y - 0.8f)
            {
                if (!found || (nearest_point - rays_origin).magnitude > (rays_origin - sticky_points[i]).magnitude)
                {
                    nearest_point = sticky_points[i];
                    found = true;
                }
            }
        }
        // While no ray has hit yet, no point is a candidate and the distance is the full ray length.
        if (!found)
            nearest_point = rays_origin;
        // With the 20-unit ray length, a sweep that has found nothing reports 20 as the distance.
        hard_nearest = found ? (nearest_point - rays_origin).magnitude : rays_length;

        if (debug_mode)
            DebugGraph.Log("Distance", hard_nearest);

        return nearest_point;
    }

    void TickCheckNearShore()
    {
        if (checking_nearest_shore)
        {        
            RaycastHit hit;
            for (int i = 0; i < rays.Length; ++i)
            {
                // Each tick, the look-ahead copies the main ray and is rotated 5 degrees further.
                prediction_rays[i] = rays[i];
                prediction_rays[i].direction = Quaternion.AngleAxis(tick_degrees, rot_vector[i]) * prediction_rays[i].direction;
                // If the look-ahead finds nothing within 10, the main ray advances 5 degrees, so
                // rays keep sweeping until geometry comes into range.
                if (!Physics.Raycast(prediction_rays[i], out hit, 10, layer_mask))
                {
                    rays[i].direction = Quaternion.AngleAxis(tick_degrees, rot_vector[i]) * rays[i].direction;
                    ray_colors[i] = Color.green;
                }
                else
                    ray_colors[i] = Color.red;

                if (Physics.Raycast(rays[i], out hit, 10, layer_mask))
                {
                    // If the main ray already hits within 10 and the look-ahead hits within 20,
                    // the main ray steps back 5 degrees to stay at the edge of the geometry.
                    if (Physics.Raycast(prediction_rays[i], out hit, rays_length, layer_mask))
                    {
                        rays[i].direction = Quaternion.AngleAxis(-tick_degrees, rot_vector[i]) * rays[i].direction;
                        ray_colors[i] = Color.blue;
                    }
                }

                // A point is stored only when the main ray misses within 10 but the look-ahead
                // hits within 20. The stored point then stays until that ray records a new one.
                if (!Physics.Raycast(rays[i], out hit, 10, layer_mask))
                {
                    if (Physics.Raycast(prediction_rays[i], out hit, rays_length, layer_mask))
                    {
                        sticky_points[i] = hit.point;
                        sticky_found[i] = true;
                    }
                }


            }

            // Reschedules itself every 0.1 s. The chain stops once checking_nearest_shore is
            // false.
            Invoke("TickCheckNearShore", tick_time);
        }
    }

    void SoftNearest()
    {
        // Smooth time is 0.25 s. soft_nearest starts at 0, so right after start the value ramps up
        // toward the hard distance rather than starting at it.
        soft_nearest = Mathf.SmoothDamp(soft_nearest, // ACTUAL
                                        hard_nearest, // TARGET
                                        ref current_vel,
                                        0.25f);
        if (debug_mode)
        {
            DebugGraph.Log("Hard distance", hard_nearest);
            DebugGraph.Log("Soft distance", soft_nearest);
        }
    }

}
