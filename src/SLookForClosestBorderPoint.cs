/*
 * Finds a placement spot next to a terrain edge or a wall for a given point and rotation,
 * returning an SClampedPosition or null. Both public queries store the point, rotation and island
 * in fields and build eight horizontal directions from the island's axes with SetDirections. They
 * then run RayLogic, which looks for ledge edges below the point, or RayWallLogic, which looks for
 * nearby walls; each keeps the nearest hit among the eight. A candidate is kept only if a 0.8-unit
 * box above it overlaps nothing on can_box_layer_check.
 */
using UnityEngine;

public class SLookForClosestBorderPoint : MonoBehaviour
{
    /// <summary>
    /// Reused by every CastRay call instead of building a new Ray each time.
    /// </summary>
    Ray my_ray = new Ray();
    RaycastHit my_hit = new RaycastHit();
    Vector3 ground_pos;
    float ground_offset;

    /// <summary>
    /// Copy of the winning hit, needed because my_hit is overwritten by every later raycast in the
    /// loops and box checks before the winning normal is read.
    /// </summary>
    RaycastHit final_my_hit;
    int num_valid_points;

    /// <summary>
    /// Filled by SetDirections with four axis and four diagonal unit vectors in the island's frame.
    /// </summary>
    Vector3[] directions = new Vector3[8];

    /////////////////////
    // ATTRIBUTES
    /////////////////////
    [SerializeField] LayerMask collision_layer;
    [SerializeField] LayerMask can_box_layer_check; //LayerMask used to check if the position is correct when we clamp it

    [SerializeField] bool find_pos;
    /// <summary>
    /// How far RayLogic probes outward from the ground point when looking for an edge.
    /// </summary>
    [SerializeField] float edge_range = 3.0f;
    /// <summary>
    /// Maximum horizontal distance RayWallLogic searches for a wall.
    /// </summary>
    [SerializeField] float wall_range = 3.0f;

    /// <summary>
    /// Query state written by the public Get methods and read by the ray logic; each call
    /// overwrites the previous call's values.
    /// </summary>
    Transform current_island;
    Vector3 initial_point;
    Quaternion initial_rot;

    [SerializeField] Transform test_transform;
    SClampedPosition test_clamp;

    GameObject temp_obj;

    /// <summary>
    /// Set only by GetClosestPointOnWall and read only by RayWallLogic.
    /// </summary>
    bool clamp_height;

    // *** TEST *** //
    [SerializeField] bool test_bool = false;

    /////////////////////
    // LIFE CYCLE
    /////////////////////
    void Awake()
    {
        // Makes this instance reachable through the Singleton; an Awake on another instance would
        // replace the reference.
        Singleton.Instance.LookForClosestBorderPoint = this;
    }

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    /////////////////////
    // LOGIC
    /////////////////////
    public SClampedPosition GetClosestPoint(Transform _t)
    {
        return GetClosestPoint(_t.position, _t.rotation);
    }

    /// <summary>
    /// With no island given, the character's current island supplies the axes for the probe
    /// directions. Returns null when no edge is found or when the spot is blocked.
    /// </summary>
    public SClampedPosition GetClosestPoint(Vector3 _t, Quaternion _rot, Transform _island_transform = null)
    {
        initial_point = _t;
        initial_rot = _rot;
        if (_island_transform == null)
        {
            current_island = Singleton.Instance.CharacterManager.CurrentIsland;
        }
        else
        {
            current_island = _island_transform;
        }

        SetDirections(current_island);
        return RayLogic();
    }

    /// <summary>
    /// When _clamp_height is true, the result's height is snapped to the island's half-unit grid
    /// through CalculateCorrectHeight.
    /// </summary>
    public SClampedPosition GetClosestPointOnWall(Vector3 _t, Quaternion _rot, bool _clamp_height = false, Transform _island_transform = null)
    {
        clamp_height = _clamp_height;
        initial_point = _t;
        initial_rot = _rot;
        if (_island_transform == null)
        {
            current_island = Singleton.Instance.CharacterManager.CurrentIsland;
        }
        else
        {
            current_island = _island_transform;
        }

        SetDirections(current_island);
        return RayWallLogic();
    }

    SClampedPosition RayWallLogic()
    {

        bool _has_found_valid_point = false;

        Vector3 _final_pos = Vector3.zero;
        float _actual_best_distance = Mathf.Infinity;
        SClampedPosition _actual_clamped = null;
        int _len = directions.Length;

        for (int i = 0; i < _len; i++)
        {            
            // Rays start at the query point itself, and the nearest hit within wall_range wins;
            // the strict comparison means a tie keeps the earlier direction.
            if (CastRay(initial_point, directions[i], wall_range, ref my_hit))
            {
                float _actual_dist = Vector3.Distance(my_hit.point, initial_point);
                if (_actual_dist < _actual_best_distance)
                {
                    _actual_best_distance = _actual_dist;
                    _final_pos = my_hit.point;
                    final_my_hit = my_hit;
                    _has_found_valid_point = true;
                }
            }
        }


        if (_has_found_valid_point)
        {
            Vector3 _corrected_pos = _final_pos;
            if(clamp_height)
            {
                _corrected_pos = CalculateCorrectHeight(_final_pos);
            }
            Vector3 _normal = final_my_hit.normal;
            _normal.Normalize();
            // Moves the spot 0.51 units off the wall face along its normal; for example, a hit at
            // x = 5 with normal (-1, 0, 0) gives x = 4.49.
            _corrected_pos += _normal * 0.51f;

            bool _has_changed_pos = false;

            // Here I check collisions to adjust better pos in case of having boxes with same height neary
            Vector3 _cross = Vector3.Cross(Vector3.up, _normal);
            // _cross runs along the wall face, so the two downward rays test 0.165 units to each
            // side of the spot. A hit on an SBaseBox replaces x and z with the box's Center while
            // keeping the height.
            if (Physics.Raycast(_corrected_pos + _cross * 0.165f, Vector3.down, out my_hit, 10.0f, (int)can_box_layer_check))
            {
                if (my_hit.transform.GetComponent<SBaseBox>() != null)
                {
                    Vector3 _center_based_pos = my_hit.transform.GetComponent<SBaseBox>().Center;
                    _center_based_pos.y = _corrected_pos.y;
                    _corrected_pos = _center_based_pos;
                    _has_changed_pos = true;
                }
            }
            // This side can move the position only when the first side did not already do so.
            if (Physics.Raycast(_corrected_pos + -_cross * 0.165f, Vector3.down, out my_hit, 10.0f, (int)can_box_layer_check) && !_has_changed_pos)
            {
                if (my_hit.transform.GetComponent<SBaseBox>() != null)
                {
                    Vector3 _center_based_pos = my_hit.transform.GetComponent<SBaseBox>().Center;
                    _center_based_pos.y = _corrected_pos.y;
                    _corrected_pos = _center_based_pos;
                    _has_changed_pos = true;
                }
            }

            Quaternion _final_rotation = TGScriptUtils.GetAlignedRotationWithVector(initial_rot, _normal, false);

            // A box with half-extent 0.4, centred half a unit above the spot and ignoring
            // triggers; any overlap discards the candidate, leaving null.
            if (!Physics.CheckBox(_corrected_pos + (Vector3.up * 0.5f), (Vector3.one * 0.4f), _final_rotation, (int)can_box_layer_check, QueryTriggerInteraction.Ignore))
            {
                // Wall results carry priority 10 and a flag telling whether the position was
                // snapped to a box centre.
                _actual_clamped = new SClampedPosition(_corrected_pos, _final_rotation, 10, _has_changed_pos);
            }
        }

        return _actual_clamped;
    }

    /// <summary>
    /// Snaps the query height to half-unit steps measured from the island's y; both sign branches
    /// compute initial_point.y minus the island's y. Example: island y 2 and query y 3.3 give 1.3,
    /// which doubles to 2.6. Its fraction 0.6 is over 0.5, so Ceil gives 3, which halves to 1.5 and
    /// adds 2 for 3.5. In caves the Floor branch is always taken, giving 3.0. Only y changes; x and
    /// z come from _point.
    /// </summary>
    Vector3 CalculateCorrectHeight(Vector3 _point)
    {
        float _island_height_diff = 0.0f;
        Vector3 _temp_pos = current_island.transform.position;
        _island_height_diff = _temp_pos.y;
        float _point_height = initial_point.y;

        float _corrected_height = 0.0f;
        float _pos_to_round = 0.0f;
        float _sign = 0.0f;

        Vector3 tempPos = _point;

        _sign = Mathf.Sign(_island_height_diff);        
        if (_sign < 0.0f)
        {
            _pos_to_round = _point_height + Mathf.Abs(_island_height_diff);
        }
        else
        {
            _pos_to_round = _point_height - Mathf.Abs(_island_height_diff);
        }
        float _final_round = _pos_to_round * 2.0f;

        if(Singleton.Instance.EnviroChanges.ActualEnviro == TYPE_ENVIRO.CAVES)
        {
            _corrected_height = Mathf.Floor(_final_round) * 0.5f;
        }
        else if ((_final_round) - Mathf.Floor(_final_round) <= 0.5f)
        {
            _corrected_height = Mathf.Floor(_final_round) * 0.5f;
        }
        else
        {
            _corrected_height = Mathf.Ceil(_final_round) * 0.5f;
        }

        _corrected_height += _island_height_diff;

        tempPos.y = _corrected_height;

        return tempPos;
    }

    SClampedPosition RayLogic()
    {

        bool _has_found_valid_point = false;

        Vector3 _final_pos = Vector3.zero;
        float _actual_best_distance = Mathf.Infinity;
        SClampedPosition _actual_clamped = null;
        int _len = directions.Length;

        // Looks for ground at most 0.6 units below the query point; if there is none, null is
        // returned.
        if (CastRay(initial_point, Vector3.down, 0.6f, ref my_hit))
        {
            ground_pos = my_hit.point;

            ground_offset = my_hit.distance;

            for (int i = 0; i < _len; i++)
            {
                // A direction qualifies only if all three tests pass. Nothing blocks it for
                // edge_range along the ground. There is no ground within 0.3 units under the point
                // one unit out. A ray cast back from edge_range out, 0.3 units down, hits the edge
                // face.
                if (!CastRay(ground_pos, directions[i], edge_range, ref my_hit))
                {
                    if (!CastRay(ground_pos + directions[i], Vector3.down, 0.3f, ref my_hit))
                    {
                        if (CastRay(ground_pos + directions[i] * edge_range + (Vector3.down * 0.3f), -directions[i], edge_range, ref my_hit))
                        {
                            // Distance is measured from the ground point, and the nearest edge hit
                            // wins.
                            float _actual_dist = Vector3.Distance(my_hit.point, ground_pos);
                            if (_actual_dist < _actual_best_distance)
                            {
                                _actual_best_distance = _actual_dist;
                                _final_pos = my_hit.point;
                                final_my_hit = my_hit;
                                _has_found_valid_point = true;
                            }
                        }
                    }
                }
            }


            if (_has_found_valid_point)
            {
                // Keeps the query's height and moves half a unit against the face normal, into the
                // terrain behind the hit face.
                _final_pos.y = initial_point.y;
                Vector3 _normal = final_my_hit.normal;
                _normal.Normalize();
                _final_pos += -_normal * 0.5f;

                Quaternion _final_rotation = TGScriptUtils.GetAlignedRotationWithVector(initial_rot, _normal, false);

                if (!Physics.CheckBox(_final_pos + (Vector3.up * 0.5f), (Vector3.one * 0.4f), _final_rotation, (int)can_box_layer_check, QueryTriggerInteraction.Ignore))
                {
                    // Uses the constructor without priority or snap flag, unlike the wall result.
                    _actual_clamped = new SClampedPosition(_final_pos, _final_rotation);
                }
            }
        }

        return _actual_clamped;
    }

    /// <summary>
    /// Returns whether anything on collision_layer lies within _dist along _dir; the hit is written
    /// into _raycast.
    /// </summary>
    bool CastRay(Vector3 _origin, Vector3 _dir, float _dist, ref RaycastHit _raycast)
    {
        my_ray.origin = _origin;
        my_ray.direction = _dir;
        if (Physics.Raycast(my_ray, out _raycast, _dist, collision_layer))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Order is right, forward, right+forward, left, back, left+back, left+forward, right+back; the
    /// diagonals are normalized so every entry has unit length.
    /// </summary>
    void SetDirections(Transform _t)
    {
        directions[0] = _t.right;
        directions[1] = _t.forward;
        directions[2] = (_t.right + _t.forward).normalized;
        directions[3] = -_t.right;
        directions[4] = -_t.forward;
        directions[5] = (-_t.right + -_t.forward).normalized;
        directions[6] = (-_t.right + _t.forward).normalized;
        directions[7] = (_t.right + -_t.forward).normalized;
    }
}
