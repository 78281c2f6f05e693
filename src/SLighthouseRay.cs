/*
 * Draws and animates a lighthouse light ray as a LineRenderer arc from start_point to land_point,
 * and notifies an energy receiver on land_point when the ray arrives. Each frame Update turns
 * start_point toward the target, expresses the target in start_point's local space and resamples
 * num_divisions + 1 points along the arc, either from a height curve or from a projectile formula.
 * ActivateRay starts a coroutine that grows the line segment by segment over those points. Once it
 * ends, animation_finished makes Update draw the whole arc every frame, so the arc follows moving
 * ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SLighthouseRay : MonoBehaviour
{
	//--------------------------------------------------
	//				VARIABLES 
	//--------------------------------------------------
	#region VARIABLES

    #region PRIVATE
    private  float init_height;    //altura inicial
    /// <summary>
    /// Target position in start_point's local space: z is the forward horizontal distance, y the
    /// height difference.
    /// </summary>
    private  Vector3 ray_final_pos;

    public LineRenderer line_renderer;

    //************************
    //	Testing
    private GameObject test_obj;
    private Vector3 obj_pos;
    private float temp_t;
    //************************

    #endregion
    #region PUBLIC
    public Transform start_point;
    public Transform land_point;

    [SerializeField]
    [Range(2, 100)]
    private int num_divisions = 10;                        //num de segmentos de recta en los que se va a dividir el rayo
    /// <summary>
    /// Sample parameters shared by both modes: flight times in projectile mode, curve fractions
    /// from 0 to 1 in graph mode.
    /// </summary>
    private List<float> time_divisions = new List<float>();
    /// <summary>
    /// Sampled arc points, recomputed each frame and read by the animation coroutines.
    /// </summary>
    private List<Vector3> linerenderer_positions = new List<Vector3>();

    /// <summary>
    /// In graph mode, the number of seconds the curve fraction takes to go from 0 to 1, since the
    /// coroutine adds deltaTime / travel_time each frame.
    /// </summary>
    public float travel_time = 1.0f;

    /// <summary>
    /// Stays false until a ray animation completes; before that, Update computes points without
    /// touching the line renderer.
    /// </summary>
    private bool animation_finished;

    public float ray_angle = 60.0f;                             //angulo de la parabola del rayo de luz
    /// <summary>
    /// Overwritten by GetParabolaAngle every frame in projectile mode.
    /// </summary>
    private float init_vel = 12.0f;                             //velocidad inicial del rayo de luz
    #endregion

    public AnimationCurve my_curve;
    /// <summary>
    /// Selects graph mode in Update and ActivateRay; it starts true and this class never changes
    /// it.
    /// </summary>
    private bool using_graph = true;
    private IEnumerator coroutine;
    #endregion

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        if (land_point == null){
            return;
        }

        // Looking at a point at start_point's own height turns it only about the vertical axis, so
        // its local z axis points horizontally at the target.
        start_point.LookAt(new Vector3(land_point.position.x, start_point.position.y, land_point.position.z));
        
        // Example: start at (0,10,0) and target at (3,2,4), with unit scale, give (0,-8,5), a 5
        // unit run and an 8 unit drop.
        ray_final_pos = start_point.InverseTransformPoint(land_point.position);

        if (using_graph)
        {
            SetLinerenderPositionsUsingGraph();
        }
        else
        {
            GetParabolaAngle(ray_final_pos);
            SetLinerenderPositions();
        }
    }

    public void ActivateRay()
    {
        // Stops a running animation first, so two coroutines never write to the line renderer at
        // once.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

        if (using_graph)
        {
            coroutine = AnimateRayUsingGraph();
        }
        else
        {
            coroutine = AnimateRay();
        }
        
        StartCoroutine(coroutine);
    }


    /// <summary>
    /// Projectile-mode twin of AnimateRayUsingGraph, stepping along PointInParabolaPassingTime
    /// instead of the curve.
    /// </summary>
    IEnumerator AnimateRay() {
        
        line_renderer.SetVertexCount(2);
        line_renderer.SetPosition(0, Vector3.zero);
        line_renderer.SetPosition(1, Vector3.zero);

        float vector_magnitude = 0.0f;

        float current_point_magnitude = 0.0f;

        int current_vertex_total = 1;

        Vector3 current_point = linerenderer_positions[0];

        float time_passed = 0.0f;

        while (true)
        {

            time_passed += Time.deltaTime / travel_time;

            if (current_vertex_total > num_divisions)
            {
                break;
            }

            vector_magnitude = (linerenderer_positions[current_vertex_total] - linerenderer_positions[current_vertex_total - 1]).magnitude;

            current_point = PointInParabolaPassingTime(time_passed);

            current_point_magnitude = (current_point - linerenderer_positions[current_vertex_total - 1]).magnitude;

            if (current_point_magnitude >= vector_magnitude)
            {
                current_vertex_total++;
            }
            else
            {
                
                if (current_vertex_total > 1)
                {
                    line_renderer.SetVertexCount(current_vertex_total+1);
                }

                for (int j = 0; j < current_vertex_total; j++)
                {
                    line_renderer.SetPosition(j, linerenderer_positions[j]);
                }

                if (current_vertex_total >= 1)
                {
                    line_renderer.SetPosition(current_vertex_total, current_point);
                }

                yield return null;
            }
        }

        RayReachedEndPoint();
    }

    void RayReachedEndPoint()
    {
        animation_finished = true;
        
        if (land_point.GetComponent<SEnergyReceiverComponent>() != null)
        {
            land_point.GetComponent<SEnergyReceiverComponent>().OnEnergyReceived(TYPE_ENERGY.LIGHTHOUSE_RAY);
        }
    }
    
	Vector3 PointInParabola()
    {
        Vector3 point_world = Vector3.zero;

        point_world.z = init_vel * Mathf.Cos(ray_angle * Mathf.Deg2Rad) * temp_t;
        point_world.y = init_height + init_vel * Mathf.Sin(ray_angle * Mathf.Deg2Rad) * temp_t - (9.8f / 2.0f) * Mathf.Pow(temp_t, 2);
        point_world.x = 0.0f;

        return point_world;
    }

    /// <summary>
    /// Solves the launch speed that makes the arc hit the target at the fixed ray_angle: v =
    /// sec(angle) * sqrt(0.5 * g * z^2 / (z * tan(angle) + drop)). Example: angle 45, z 5 and drop
    /// 8 give sqrt(122.5 / 13) ≈ 3.07, times 1.414 ≈ 4.34. A negative denominator makes Sqrt return
    /// NaN.
    /// </summary>
    void GetParabolaAngle(Vector3 _pos)
    {
        float a, b, c;
        float gravity = 9.8f;   //m/s^2
        
        a = 1.0f/Mathf.Cos(ray_angle * Mathf.Deg2Rad); // = sec(ray_angle*Mathf.Deg2Rad)...
        b = 0.5f * gravity * Mathf.Pow(_pos.z, 2.0f);
        c = _pos.z * Mathf.Tan(ray_angle * Mathf.Deg2Rad) + (start_point.position.y - land_point.position.y);
        
        init_vel = a * Mathf.Sqrt(b / c);
    }

    void SetLinerenderPositions()
    {
        linerenderer_positions.Clear();
        // The time samples depend on the speed just solved, so they are recomputed before
        // sampling.
        CalculateTimeDivisions();
        // After the animation, the line is sized to all num_divisions + 1 points before they are
        // written.
        if (animation_finished){ UpdateLineRenderer();}
        for (int i=0; i < num_divisions + 1; i++)
        {
            linerenderer_positions.Add(PointInParabolaPassingTime(time_divisions[i]));
            if (animation_finished)
            {
                line_renderer.SetPosition(i, linerenderer_positions[i]);
            }
        }
    }

    void UpdateLineRenderer()
    {
        line_renderer.SetVertexCount(num_divisions + 1);
    }

    /// <summary>
    /// Splits the flight time into num_divisions equal steps, giving num_divisions + 1 samples that
    /// include 0 and the total.
    /// </summary>
    void CalculateTimeDivisions()
    {
        time_divisions.Clear();

        float total_time = CalculateTimeTotal();
        float time_part = total_time / num_divisions;

        for (int i = 0; i <= num_divisions; i++)
        {
            time_divisions.Add(time_part * i);
        }
    }

    /// <summary>
    /// Horizontal distance over horizontal speed; continuing the example, 5 / (4.34 * 0.707) ≈
    /// 1.63.
    /// </summary>
    float CalculateTimeTotal()
    {
        return (ray_final_pos.z) / (init_vel * Mathf.Cos(Mathf.Deg2Rad * ray_angle));
    }

    /// <summary>
    /// Projectile position at time _t in start_point's local frame, with 9.8 gravity and
    /// init_height as the launch height.
    /// </summary>
    Vector3 PointInParabolaPassingTime(float _t) {

        Vector3 point_world = Vector3.zero;

        point_world.z = init_vel * Mathf.Cos(ray_angle*Mathf.Deg2Rad)  * _t;
        point_world.y = init_height + (init_vel * Mathf.Sin(ray_angle * Mathf.Deg2Rad))  * _t -  (9.8f / 2.0f) * Mathf.Pow(_t, 2);
        point_world.x = 0.0f;

        return point_world;
    }

    /// <summary>
    /// Stores the current world heights of start and land as the curve's values at 0 and 1, so
    /// later height changes are not picked up until this runs again. The new keyframes have zero
    /// tangents, so the height eases in and out between the two values.
    /// </summary>
    public void InitializeCurve()
    {
        start_point.LookAt(new Vector3(land_point.position.x, start_point.position.y, land_point.position.z));
        
        Keyframe[] k = new Keyframe[2];
        k[0].time = 0.0f;
        k[0].value = start_point.position.y;
        k[1].time = 1.0f;
        k[1].value = land_point.position.y;
        my_curve.keys = k;
    }
    
    Vector3 GetPointInGraph(float _t) {

        Vector3 point_world = Vector3.zero;

        // z moves linearly with the fraction; e.g. 0.5 gives half the run.
        point_world.z = _t * ray_final_pos.z;
        // The curve gives a world height; transforming a point at that height into start_point's
        // space and keeping only y makes it relative to start_point.
        point_world.y = start_point.InverseTransformPoint(0.0f, my_curve.Evaluate(_t), 0.0f).y;
        point_world.x = 0.0f;

        return point_world;
    }

    /// <summary>
    /// Fractions 0, 1/n, ... 1; with the default 10 divisions, these are steps of 0.1.
    /// </summary>
    void CalculateXPosDivisions()
    {
        time_divisions.Clear();

        float time_max = 1.0f;
        float time_part = time_max / num_divisions;

        for (int i = 0; i <= num_divisions; i++)
        {
            time_divisions.Add(time_part * i);
        }
    }

    void SetLinerenderPositionsUsingGraph()
    {
        linerenderer_positions.Clear();

        CalculateXPosDivisions();

        if (animation_finished) { UpdateLineRenderer(); }

        for (int i = 0; i < num_divisions + 1; i++)
        {
            linerenderer_positions.Add(GetPointInGraph(time_divisions[i]));
            if (animation_finished)
            {
                line_renderer.SetPosition(i, linerenderer_positions[i]);
            }
        }
    }

    /// <summary>
    /// Needs linerenderer_positions already filled by Update, since index 0 is read before the
    /// first frame; an empty list throws.
    /// </summary>
    IEnumerator AnimateRayUsingGraph()
    {
        line_renderer.SetVertexCount(2);
        line_renderer.SetPosition(0, Vector3.zero);
        line_renderer.SetPosition(1, Vector3.zero);

        float vector_magnitude = 0.0f;

        float current_point_magnitude = 0.0f;

        int current_vertex_total = 1;

        Vector3 current_point = linerenderer_positions[0];

        float time_passed = 0.0f;

        while (true)
        {
            // The curve fraction; e.g. travel_time 2 advances it by 0.5 per second.
            time_passed += Time.deltaTime / travel_time;

            // Ends once the tip has passed all num_divisions segments.
            if (current_vertex_total > num_divisions)
            {
                break;
            }

            // Length of the segment the tip is on, from the last fixed vertex to the next sample.
            vector_magnitude = (linerenderer_positions[current_vertex_total] - linerenderer_positions[current_vertex_total - 1]).magnitude;

            current_point = GetPointInGraph(time_passed);

            current_point_magnitude = (current_point - linerenderer_positions[current_vertex_total - 1]).magnitude;

            // Once the tip is at least one segment length from the last fixed vertex, that sample
            // becomes fixed and the loop retries without yielding, so several vertices can be
            // fixed in one frame.
            if (current_point_magnitude >= vector_magnitude)
            {
                current_vertex_total++;
            }
            else
            {

                if (current_vertex_total > 1)
                {
                    // Sized to the fixed vertices plus the moving tip; the count of 2 set at the
                    // start already covers the first segment.
                    line_renderer.SetVertexCount(current_vertex_total + 1);
                }

                for (int j = 0; j < current_vertex_total; j++)
                {
                    line_renderer.SetPosition(j, linerenderer_positions[j]);
                }

                if (current_vertex_total >= 1)
                {
                    line_renderer.SetPosition(current_vertex_total, current_point);
                }

                yield return null;
            }
        }

        // Reached only through the break, after all segments are fixed.
        RayReachedEndPoint();
    }
}
