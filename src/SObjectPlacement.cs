/*
 * Probes for a wall in front of the character and works out where to stand and how high its top
 * is. While Active is set, Update casts a forward ray at low_height. On a hit it places a point
 * place_offset back along the wall normal, checks a box there for obstacles, then casts down from
 * above and just inside the wall to find its top. The flags are read through properties, and
 * GetCorrectPlace bundles the position, facing and height.
 */
using UnityEngine;
using System.Collections.Generic;

public class SObjectPlacement : MonoBehaviour 
{
    /// <summary>
    /// The position is the spot in front of the wall, the direction faces into the wall (the
    /// negated normal) and level_height is the top height minus that position's height.
    /// </summary>
    public struct CorrectPlace
    {
        public Vector3 position;
        public Vector3 direction;
        public float level_height;

        public CorrectPlace(Vector3 _p, Vector3 _d, float _h)
        {
            position = _p;
            direction = _d;
            level_height = _h;
        }
    }

    bool active = false;

    bool wall_found   = false;
    bool object_in_the_middle = false;
    bool too_high_wall = false;
    /// <summary>
    /// Latches after the first top hit, so the level_height field keeps its first value because
    /// nothing in this class resets it.
    /// </summary>
    bool once = false;
    float level_height;
    
    Ray low_ray, high_ray;
    Vector3 up_position, place_position, wall_normal;

    [SerializeField] [Range(0.0f, 2.0f)] float low_height   = 0.2f;
    [SerializeField] [Range(2.0f, 4.0f)] float high_height  = 3.5f;
    [SerializeField] [Range(3.0f, 6.0f)] float ray_length   = 5.0f;

    [SerializeField] [Range(0.15f, 2.0f)] float place_offset = 1.0f;

    [SerializeField] bool debug_mode = true;
    [SerializeField] LayerMask layer_mask = 1 << 8;
    [SerializeField] LayerMask filter_layer_mask = 1 << 8;

    Transform character_controller_trans;

    List<RaycastHit> low_rch_list = new List<RaycastHit>();

    public float HighHeight { get { return high_height; } set { high_height = value; } }
    public float RayLength { get { return ray_length; } set { ray_length = value; } }
    public bool Active { set { active = value; } }
    public bool WallFound{ get { return wall_found; } }
    public bool ObjectInTheMiddle { get { return object_in_the_middle; } }
    public bool TooHighWall { get { return too_high_wall; } set { too_high_wall = value; } }
    public SGhostObjectPlacement GhostPlacement { get; set; }

    void Start()
    {
        character_controller_trans = GetComponentInParent<SCharacterManager>().CharacterController.transform;

        if (GetComponent<SGhostObjectPlacement>() == null)
        {
            return;
        }

        GhostPlacement = GetComponent<SGhostObjectPlacement>();
    }

    public void Update()
    {
        if (active)
        {
            UpdateClimbPositions();
            return;
        }
    }

    public void UpdateClimbPositions()
    {        
        // Both rays point along the character controller's forward direction, but only low_ray is
        // cast; high_ray is only drawn in debug mode.
        low_ray  = new Ray(transform.position + new Vector3(0.0f, low_height, 0.0f), character_controller_trans.forward);
        high_ray = new Ray(transform.position + new Vector3(0.0f, high_height, 0.0f), character_controller_trans.forward);
        
        RaycastHit low_rch;
        if (Physics.Raycast(low_ray, out low_rch, ray_length, layer_mask))
        {
            wall_found     = true;
            wall_normal    = low_rch.normal;
            // Example: a hit at (0, 0.2, 5) with normal (0, 0, -1) and place_offset 1 gives a
            // place_position of (0, 0, 4).
            place_position = low_rch.point - new Vector3(0.0f, low_height, 0.0f) + wall_normal * place_offset;

            RaycastHit rh;
            // The check box has half extents 0.75 x 0.5 x 0.6, is raised 0.5 and faces the normal.
            // Any collider on filter_layer_mask returns early, leaving too_high_wall and
            // up_position as the previous frame left them.
            Collider[] clds = Physics.OverlapBox(place_position + new Vector3(0.0f, 0.5f, 0.0f), new Vector3(0.75f, 0.5f, 0.6f), Quaternion.LookRotation(wall_normal), filter_layer_mask);
            if(clds.Length > 0)
            {
                object_in_the_middle = true;
                return;
            }

            // With the defaults 3.5 and 0.2 the offset is 3.3. The down ray then starts 3.3 above
            // the hit, 0.5 into the wall, and reaches back down to the hit height.
            float im_offset          = (high_height - low_height);
            Vector3 up_point         = low_rch.point + new Vector3(0.0f, im_offset, 0.0f) + -low_rch.normal * 0.5f;
            Vector3 im_point         = new Vector3(0.0f, -im_offset, 0.0f);
            Ray im_ray               = new Ray(up_point, im_point);
            float im_ray_length      = im_offset;

            bool top_found = Physics.Raycast(im_ray, out rh, im_ray_length, layer_mask);
            if (top_found)
            {
                up_position = rh.point;

                if(!once) {
                    once = true;
                    level_height = up_position.y - place_position.y;    
                }
            }
            else
            {
                up_position = up_point;
            }

            // A wall whose top is not found within that span counts as too high.
            too_high_wall          = !top_found;
            object_in_the_middle   = false;

            Debug.DrawRay(im_ray.origin, im_ray.direction, Color.cyan);
        }
        else
        {
            wall_found          = false;
            too_high_wall       = false;
            object_in_the_middle= false;
        }

        if (debug_mode)
        {
            Debug.DrawRay(low_ray.origin, low_ray.direction * ray_length, Color.blue);
            Debug.DrawRay(high_ray.origin, high_ray.direction * ray_length, Color.blue);
        }

        return;
    }

    /// <summary>
    /// Returns the index of the first smallest distance. The array must not be empty, because index
    /// 0 is read first.
    /// </summary>
    int SmallerIdx(float[] _distances)
    {
        int index           = 0;
        float smaller_value = _distances[0];

        for (int i = 1; i < _distances.Length; i++)
        {
            if(smaller_value > _distances[i])
            {
                smaller_value  = _distances[i];
                index          = i;
            }
        }

        return index;
    }

    void AddListToAnother(List<RaycastHit> _new_list, List<RaycastHit> _list)
    {
        foreach(RaycastHit nrh in _new_list)
        {
            if (low_rch_list.Count == 0) _list.Add(nrh);

            foreach(RaycastHit rch in _list)
            {
                if (nrh.transform.gameObject != rch.transform.gameObject) _list.Add(nrh);
            }
        }
    }

    public CorrectPlace GetCorrectPlace()
    {
        // level_height here is computed fresh from up_position rather than read from the latched
        // field.
        return new CorrectPlace(place_position, wall_normal * -1.0f, up_position.y - place_position.y);
    }
}
