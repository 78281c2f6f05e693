/*
 * Makes a rigidbody float on one water object by adding upward impulses each physics step while it
 * is marked as in water. Start finds the water, gathers colliders and builds sample points from
 * the box or capsule collider, or from all eight box corners plus custom points. The non-player
 * buoyancy path averages these points to choose where to push. The player takes a separate path:
 * it pushes up until upward velocity appears, then eases the height to the water line over a set
 * time, and shows shared swim particles at the stage chosen by when_show_particles. IsInWater
 * switches the component on and off.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class SFloatingObject : MonoBehaviour {

    /// <summary>
    /// Stage of the player's float at which PlayerFloat first shows the swim particles: on the
    /// first step in water, when upward motion begins, or when the emerge ease finishes.
    /// </summary>
    public enum WHENTOSHOWPARTICLES { ONENTERWATER = 0, ONEMERGING = 1, ONEMERGED =2 }

    Texture2D height_map;

    [SerializeField] private bool apply_force_to_each_point;
    [SerializeField, Tooltip("Water gameobject")] private GameObject water = null;
    [SerializeField] private float water_level_offset;
    [SerializeField, Tooltip("Use four corners of the collider.")] private bool set_corners = false;
    [SerializeField, Tooltip("Check if object is in water.")] private bool in_water;
    LayerMask water_layer;

    private Rigidbody my_rigidbody;
    BoxCollider my_box_collider;
    /// <summary>
    /// Serialized so an inspector value is kept; Start fills it from this object only when it is
    /// left empty.
    /// </summary>
    [SerializeField] CapsuleCollider my_capsule_collider;

    Vector3 force = Vector3.zero;
    [SerializeField]private float force_strength = 20f;
    /// <summary>
    /// Scales the impulse that cancels vertical velocity. Start replaces it with 100 on every
    /// object without an SCharacterController, so the inspector value only matters for the player.
    /// </summary>
    [SerializeField] float viscosity = 1f;

    //World space orientation + Position
    Vector3 boat_frontleft_tpos = Vector3.zero;
    Vector3 boat_frontright_tpos = Vector3.zero;
    Vector3 boat_backleft_tpos = Vector3.zero;
    Vector3 boat_backright_tpos = Vector3.zero;
    
    //World space orientation + Position
    Vector3 boat_frontleft_bpos = Vector3.zero;
    Vector3 boat_frontright_bpos = Vector3.zero;
    Vector3 boat_backleft_bpos = Vector3.zero;
    Vector3 boat_backright_bpos = Vector3.zero;

    Vector3 boat_center_bpos = Vector3.zero;

    /// <summary>
    /// World positions of the sample points, computed once; the force code reads
    /// boat_transform_points instead, which are transforms under this object.
    /// </summary>
    List<Vector3> boat_points = new List<Vector3>();
    List<Transform> boat_transform_points = new List<Transform>();

    Ray my_ray;
    RaycastHit my_hit;

    bool is_player;
    bool is_show_swim_particles;

    /// <summary>
    /// Player emerge state: emerging starts the timed ease, and stable ends it until IsInWater
    /// clears both.
    /// </summary>
    bool stable;
    bool emerging;
    float time_rising;

    float texture_tiling = 1f;
    [SerializeField, Tooltip("Add extra custom points to the floating behaviour.")]
    List<Transform> custom_points = new List<Transform>();
    [SerializeField] private bool DebugMode = true;
    [SerializeField] float player_emerge_time = 5f;

    /// <summary>
    /// Start height of the ease. It is set in the same step that sets emerging, so the initial
    /// value is never read by the ease.
    /// </summary>
    float emerge_initial_y_pos = -99f;

    GameObject swim_particles;
    [SerializeField] Transform swim_particles_follow;
    [SerializeField] float swim_particle_offset;
    [SerializeField] float swim_particle_z_offset;

        
    Vector3 swim_particle_final_pos = Vector3.zero;

    [SerializeField] WHENTOSHOWPARTICLES when_show_particles;

    void Awake()
    {
        //Purpose: Set water mask
        water_layer = 1 << LayerMask.NameToLayer("MyWater");
    }

    // Use this for initialization
    void Start()
    {
        // The particles belong to the character controller, so every floating object refers to the
        // same object; only the player path moves or shows it.
        swim_particles = Singleton.Instance.CharacterController.swim_particles; ;
        if (swim_particles_follow == null)
        {
            swim_particles_follow = transform;
        }

        if (GetComponent<SCharacterController>() != null)
        {
            is_player = true;
        }

        if (!is_player)
        {
            viscosity = 100f;
        }

        my_box_collider = gameObject.GetComponent<BoxCollider>();

        if (my_capsule_collider == null)
        {
            my_capsule_collider = gameObject.GetComponent<CapsuleCollider>();
        }

        my_rigidbody = GetComponent<Rigidbody>();
      
        my_ray = new Ray();
        my_hit = new RaycastHit();
        // The scene object named water_plane replaces any water set in the inspector. If none
        // exists, Start returns before building points and FixedUpdate does nothing.
        water = GameObject.Find("water_plane");

        if (water == null)
        {
            Debug.LogError("Attach Water to FloatingObject");
            return;
        }

        SetTransformPoints();
    }

    void FixedUpdate()
    {
        if (water == null)
            return;

        if (in_water)
        {
            if (is_player)
            {
                PlayerFloat();
            }
            else
            {
                ApplyForceUsingTranforms();
            }
        }
    }

    /// <summary>
    /// Enabling the component is what lets FixedUpdate run. Clearing stable and emerging makes the
    /// player repeat the push-then-ease sequence on each entry. IsInWater(false) sets drag to 1
    /// here, but the disable that follows runs OnDisable, which sets it back to 0.
    /// </summary>
    public void IsInWater(bool _b)
    {
        my_rigidbody.drag = 1f;
        in_water = _b;
        this.enabled = _b;
        stable = false;
        emerging = false;
    }

    /// <summary>
    /// Builds the transforms whose positions the non-player force reads. Without set_corners it
    /// makes four points at the collider's centre height (box) or a third of the height below the
    /// centre (capsule). Custom points are added as they are, without new objects.
    /// </summary>
    void SetTransformPoints()
    {

        GameObject holder = new GameObject();
        holder.name = "floating_points_group";
        holder.transform.parent = transform;
        boat_transform_points.Clear();

        if (!set_corners)
        {
            // Example: centre (0,0,0) and size (2,1,4) give front-left (-1,0,2) and back-right
            // (1,0,-2), all at the centre height.
            if (my_box_collider != null)
            {
                //Purpose: Set Front left top position, rotation
                boat_frontleft_tpos.x = my_box_collider.center.x - (my_box_collider.size.x/2f);
                boat_frontleft_tpos.y = my_box_collider.center.y;
                boat_frontleft_tpos.z = my_box_collider.center.z + (my_box_collider.size.z/2f);

                //Purpose: Set Front right top position, rotation
                boat_frontright_tpos.x = my_box_collider.center.x + (my_box_collider.size.x/2f);
                boat_frontright_tpos.y = my_box_collider.center.y;
                boat_frontright_tpos.z = my_box_collider.center.z + (my_box_collider.size.z/2f);

                boat_backleft_tpos.x = my_box_collider.center.x - (my_box_collider.size.x/2f);
                boat_backleft_tpos.y = my_box_collider.center.y;
                boat_backleft_tpos.z = my_box_collider.center.z - (my_box_collider.size.z/2f);

                boat_backright_tpos.x = my_box_collider.center.x + (my_box_collider.size.x/2f);
                boat_backright_tpos.y = my_box_collider.center.y;
                boat_backright_tpos.z = my_box_collider.center.z - (my_box_collider.size.z/2f);

                boat_center_bpos.x = my_box_collider.center.x;
                boat_center_bpos.y = my_box_collider.center.y - (my_box_collider.size.y / 2f);
                boat_center_bpos.z = my_box_collider.center.z;

            }

            // Corners sit one radius out on x and z and height/3 below the centre. For example,
            // radius 0.5, height 2 and centre (0,1,0) give front-left (-0.5, 0.33, 0.5). This
            // block runs after the box block, so its values win when both colliders exist.
            if (my_capsule_collider != null)
            {
                //Purpose: Set Front left top position, rotation
                boat_frontleft_tpos.x = my_capsule_collider.center.x - my_capsule_collider.radius;
                boat_frontleft_tpos.y = my_capsule_collider.center.y - my_capsule_collider.height / 3f;
                boat_frontleft_tpos.z = my_capsule_collider.center.z + my_capsule_collider.radius;

                //Purpose: Set Front right top position, rotation
                boat_frontright_tpos.x = my_capsule_collider.center.x + my_capsule_collider.radius;
                boat_frontright_tpos.y = my_capsule_collider.center.y - my_capsule_collider.height / 3f;
                boat_frontright_tpos.z = my_capsule_collider.center.z + my_capsule_collider.radius;

                boat_backleft_tpos.x = my_capsule_collider.center.x - my_capsule_collider.radius;
                boat_backleft_tpos.y = my_capsule_collider.center.y - my_capsule_collider.height / 3f;
                boat_backleft_tpos.z = my_capsule_collider.center.z - my_capsule_collider.radius;

                boat_backright_tpos.x = my_capsule_collider.center.x + my_capsule_collider.radius;
                boat_backright_tpos.y = my_capsule_collider.center.y - my_capsule_collider.height / 3f;
                boat_backright_tpos.z = my_capsule_collider.center.z - my_capsule_collider.radius;

                boat_center_bpos.x = my_capsule_collider.center.x;
                boat_center_bpos.y = my_capsule_collider.center.y - (my_capsule_collider.height/2f);
                boat_center_bpos.z = my_capsule_collider.center.z;

            }

            GameObject point1 = new GameObject();
            GameObject point2 = new GameObject();
            GameObject point3 = new GameObject();
            GameObject point4 = new GameObject();

            point1.name = "BoatFrontLeftTop";
            point2.name = "BoatFrontRightTop";
            point3.name = "BoatBackLeftTop";
            point4.name = "BoatBackRightTop";

            // These collider-space offsets are written as world positions while the holder still
            // sits where it was created. Moving and turning the holder later carries the points to
            // those offsets around the object.
            point1.transform.position = boat_frontleft_tpos;
            point2.transform.position = boat_frontright_tpos;
            point3.transform.position = boat_backleft_tpos;
            point4.transform.position = boat_backright_tpos;

            point1.transform.parent = holder.transform;
            point2.transform.parent = holder.transform;
            point3.transform.parent = holder.transform;
            point4.transform.parent = holder.transform;

            boat_transform_points.Add(point1.transform);
            boat_transform_points.Add(point2.transform);
            boat_transform_points.Add(point3.transform);
            boat_transform_points.Add(point4.transform);

            // Separately converted to world space for boat_points; these stored vectors do not
            // follow the body afterwards.
            boat_frontleft_tpos = transform.TransformPoint(boat_frontleft_tpos);
            boat_frontright_tpos = transform.TransformPoint(boat_frontright_tpos);
            boat_backleft_tpos = transform.TransformPoint(boat_backleft_tpos);
            boat_backright_tpos = transform.TransformPoint(boat_backright_tpos);

            boat_points.Add(boat_frontleft_tpos);
            boat_points.Add(boat_frontright_tpos);
            boat_points.Add(boat_backleft_tpos);
            boat_points.Add(boat_backright_tpos);

            // Custom transforms are used directly and keep whatever parent they already have.
            if (custom_points.Count > 0)
            {
                for (int i = 0; i < custom_points.Count; i++)
                {
                    boat_points.Add(custom_points[i].position);
                    boat_transform_points.Add(custom_points[i]);
                }
            }
        }else
        {
            // The eight-corner mode yields world positions, so a new point is parented straight to
            // this object for each corner and each custom position. Without a box collider
            // boat_points stays empty and no points are made.
            SetPointsPerVertex();
            foreach (Vector3 p in boat_points)
            {
                GameObject point = new GameObject("floating_point");
                point.transform.parent = transform;
                point.transform.position = p;
                boat_transform_points.Add(point.transform);
            }
        }

        // The holder is moved and turned last so its four children land around the object; in
        // set_corners mode the holder has no children.
        holder.transform.position = transform.position;
        holder.transform.localEulerAngles = Vector3.zero;
    }
    
    /// <summary>
    /// Fills boat_points with all eight box corners in world space plus each custom point's
    /// position, clearing the list first. It does nothing when there is no box collider.
    /// </summary>
    void SetPointsPerVertex()
    {
        if (my_box_collider)
        {
            //Purpose: Set Front left top position, rotation
            boat_frontleft_tpos.x = my_box_collider.center.x - (my_box_collider.size.x / 2f);
            boat_frontleft_tpos.y = my_box_collider.center.y + (my_box_collider.size.y / 2f);
            boat_frontleft_tpos.z = my_box_collider.center.z + (my_box_collider.size.z / 2f);

            //Purpose: Set Front right top position, rotation
            boat_frontright_tpos.x = my_box_collider.center.x + (my_box_collider.size.x / 2f);
            boat_frontright_tpos.y = my_box_collider.center.y + (my_box_collider.size.y / 2f);
            boat_frontright_tpos.z = my_box_collider.center.z + (my_box_collider.size.z / 2f);

            boat_backleft_tpos.x = my_box_collider.center.x - (my_box_collider.size.x / 2f);
            boat_backleft_tpos.y = my_box_collider.center.y + (my_box_collider.size.y / 2f);
            boat_backleft_tpos.z = my_box_collider.center.z - (my_box_collider.size.z / 2f);

            boat_backright_tpos.x = my_box_collider.center.x + (my_box_collider.size.x / 2f);
            boat_backright_tpos.y = my_box_collider.center.y + (my_box_collider.size.y / 2f);
            boat_backright_tpos.z = my_box_collider.center.z - (my_box_collider.size.z / 2f);

            boat_frontleft_bpos.x = my_box_collider.center.x - (my_box_collider.size.x / 2f);
            boat_frontleft_bpos.y = my_box_collider.center.y - (my_box_collider.size.y / 2f);
            boat_frontleft_bpos.z = my_box_collider.center.z + (my_box_collider.size.z / 2f);

            boat_frontright_bpos.x = my_box_collider.center.x + (my_box_collider.size.x / 2f);
            boat_frontright_bpos.y = my_box_collider.center.y - (my_box_collider.size.y / 2f);
            boat_frontright_bpos.z = my_box_collider.center.z + (my_box_collider.size.z / 2f);

            boat_backleft_bpos.x = my_box_collider.center.x - (my_box_collider.size.x / 2f);
            boat_backleft_bpos.y = my_box_collider.center.y - (my_box_collider.size.y / 2f);
            boat_backleft_bpos.z = my_box_collider.center.z - (my_box_collider.size.z / 2f);

            boat_backright_bpos.x = my_box_collider.center.x + (my_box_collider.size.x / 2f);
            boat_backright_bpos.y = my_box_collider.center.y - (my_box_collider.size.y / 2f);
            boat_backright_bpos.z = my_box_collider.center.z - (my_box_collider.size.z / 2f);

            boat_frontleft_tpos = transform.TransformPoint(boat_frontleft_tpos);
            boat_frontright_tpos = transform.TransformPoint(boat_frontright_tpos);
            boat_backleft_tpos = transform.TransformPoint(boat_backleft_tpos);
            boat_backright_tpos = transform.TransformPoint(boat_backright_tpos);

            boat_frontleft_bpos = transform.TransformPoint(boat_frontleft_bpos);
            boat_frontright_bpos = transform.TransformPoint(boat_frontright_bpos);
            boat_backleft_bpos = transform.TransformPoint(boat_backleft_bpos);
            boat_backright_bpos = transform.TransformPoint(boat_backright_bpos);

            boat_points.Clear();

            boat_points.Add(boat_frontleft_tpos);
            boat_points.Add(boat_frontright_tpos);
            boat_points.Add(boat_backleft_tpos);
            boat_points.Add(boat_backright_tpos);
            boat_points.Add(boat_frontleft_bpos);
            boat_points.Add(boat_frontright_bpos);
            boat_points.Add(boat_backleft_bpos);
            boat_points.Add(boat_backright_bpos);

            if (custom_points.Count > 0)
            {
                foreach(Transform t in custom_points)
                {
                    boat_points.Add(t.position);
                }
            }
        }
    }

    /// <summary>
    /// Non-player buoyancy. With apply_force_to_each_point, a constant impulse of force_strength is
    /// applied at the average of the points at or below the water height, so a tilted body is
    /// pushed where it is submerged. Otherwise a depth-scaled impulse goes through the centre of
    /// mass, and only while the pivot is below the water.
    /// </summary>
    void ApplyForceUsingTranforms()
    {
        Vector3 avg = Vector3.zero;
	    int num=0;
	    //get velocity and zero it out for x and z planes. we should only move on y
	    Vector3 v = my_rigidbody.velocity;
	    v.x = 0;
	    v.z = 0;

        //get water height
	    float wh = water.transform.position.y + water_level_offset;
	    force.y = force_strength;
	    
	    // Distance of the pivot from the water height. Only the whole-body branch reads it, and
	    // that branch applies it only when the pivot is below the water.
	    float depth = Mathf.Abs(wh-transform.position.y);
	    
	    if(apply_force_to_each_point)
	    {
            //add force for each boat point..
		    for(int i = 0; i < boat_transform_points.Count; i++) 
		    {
			    if(boat_transform_points[i].position.y <= wh) 
			    {
				    avg += boat_transform_points[i].position;
				    num ++;
			    }
		    }

		    //get the average of the force
		    avg /= num;
            //apply force if average is greater than zero
		    if(num>0){
			    //apply forces
			    my_rigidbody.AddForceAtPosition(force, avg, ForceMode.Impulse);
			    // The damping impulse is the vertical velocity negated and scaled. For example, a
			    // y velocity of -2 with viscosity 100 gives an impulse of +200.
			    my_rigidbody.AddForceAtPosition(v*-1*viscosity, avg, ForceMode.Impulse);
		    }
	    }else{

            //if boat object's altitude is lower than water plane...
		    if(transform.position.y <= wh)
            {
                // Example: a pivot 0.5 below the water with force_strength 20 gives an upward
                // impulse of 10, so deeper bodies are pushed harder.
                force.y = depth * force_strength;
			    my_rigidbody.AddForce(force, ForceMode.Impulse);
			    my_rigidbody.AddForce(v * -1 * viscosity, ForceMode.Impulse);
		    }
	    }
    }

    //Purpose: To float the player, and not let the player rotate.
    void PlayerFloat()
    {
        // Only vertical velocity is damped, so horizontal swimming speed is kept.
        Vector3 v = my_rigidbody.velocity;
        v.x = 0;
        v.z = 0;

        force.y = force_strength;

        //get water height
        float actual_height = water.transform.position.y + water_level_offset;

        // is_show_swim_particles stops each mode from showing the particles twice until OnDisable
        // clears it.
        if (when_show_particles == WHENTOSHOWPARTICLES.ONENTERWATER && !is_show_swim_particles)
        {
            is_show_swim_particles = true;
            Singleton.Instance.CharacterController.ShowSwimParticles(true);
        }

        // Three phases while below the water line. First the body is pushed up until it stops
        // sinking. Then it is eased to the line over player_emerge_time. Once stable, only the
        // plain push in the last branch keeps it up.
        if (transform.position.y < actual_height && !stable)
        {
            if (!emerging)
            {
                my_rigidbody.AddForce(force, ForceMode.Impulse);
                my_rigidbody.AddForce(v * -1 * viscosity, ForceMode.Impulse);

                // Velocity reads zero or more once the push overcomes sinking, and the height at
                // that moment becomes the start of the ease.
                if(my_rigidbody.velocity.y >= 0f)
                {
                    emerging = true;
                    time_rising = 0f;
                    emerge_initial_y_pos = my_rigidbody.position.y;

                    if (when_show_particles == WHENTOSHOWPARTICLES.ONEMERGING && !is_show_swim_particles)
                    {
                        is_show_swim_particles = true;
                        Singleton.Instance.CharacterController.ShowSwimParticles(true);
                    }
                }
            }
            else
            {
                time_rising += Time.deltaTime;

                // Example: player_emerge_time 5 with 2.5 s elapsed gives t 0.5, and sin(0.25π) ≈
                // 0.71, so the body is about 71% of the way up. The sine curve makes it rise fast
                // at first and slowly near the line.
                float t = (time_rising / player_emerge_time);

                t = Mathf.Sin(t * (Mathf.PI * 0.5f));

                Vector3 pos = my_rigidbody.position;
                // Writing the rigidbody position replaces whatever height physics produced during
                // the step.
                pos.y = Mathf.Lerp(emerge_initial_y_pos, actual_height, t);
                my_rigidbody.position = pos;

                if (time_rising >= player_emerge_time)
                {
                    stable = true;
                    // Zeroing velocity at the end stops the body from carrying momentum past the
                    // water line.
                    my_rigidbody.velocity = Vector3.zero;
                    if (when_show_particles == WHENTOSHOWPARTICLES.ONEMERGED && !is_show_swim_particles)
                    {
                        is_show_swim_particles = true;
                        Singleton.Instance.CharacterController.ShowSwimParticles(true);
                    }
                }
            }
        }
        else if (transform.position.y < actual_height)
        {
            my_rigidbody.AddForce(force, ForceMode.Impulse);
            my_rigidbody.AddForce(v * -1 * viscosity, ForceMode.Impulse);
        }

        #region Handle_Swim_Particle
        // Particles are placed at the follow transform, moved along their own forward by the z
        // offset, with height pinned to the water line plus offset, so they stay on the surface as
        // the player bobs.
        if (swim_particles != null && swim_particles.activeInHierarchy)
        {
            swim_particle_final_pos = swim_particles_follow.position + (swim_particles.transform.forward * swim_particle_z_offset);
            swim_particle_final_pos.y = actual_height + swim_particle_offset;
            swim_particles.transform.position = swim_particle_final_pos;
        }
        #endregion
    }

    /// <summary>
    /// Runs when IsInWater(false) disables the component as well as on any other disable. Drag
    /// returns to 0, and the player's flag is cleared so the particles can show again on the next
    /// entry.
    /// </summary>
    public void OnDisable()
    {
        //disable viscosity when script is off...
        if (my_rigidbody != null)
        {
            my_rigidbody.drag = 0;
        }

        if (is_player)
        {
            Singleton.Instance.CharacterController.ShowSwimParticles(false);
            is_show_swim_particles = false;
        }
    }
}
