/*
 * Static helpers for a Unity scene: depth-first walks over GameObject hierarchies that set layers,
 * shader flags and colours or find transforms and components by tag, name or type; vector, angle,
 * line and projectile math; snapping raycast hits to island tile coordinates; and snapping a
 * physics box onto a nearby lighthouse or magnetic box. The class derives from MonoBehaviour, yet
 * every field and method is static, so no instance is needed. Several methods reuse static scratch
 * storage that each call overwrites, and ActivateScene reads the states stored by the latest
 * DeactivateScene. Box sticking runs StickToOtherBox, then LookForBoxToStick, then StickToBox,
 * which relies on GetClosestTransformVector and GetAlignedRotationWithVector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;


public class TGScriptUtils : MonoBehaviour
{
    /// <summary>
    /// Scratch copies for the Y-ignoring helpers below; each call overwrites them, so they hold no
    /// meaning between calls.
    /// </summary>
    private static Vector3 v_a;
    private static Vector3 v_b;

	/// <summary>
	/// Sets the layer on the object itself and then, depth-first, on every descendant, whatever
	/// layer each had before.
	/// </summary>
	public static void ChangeLayerRecursive(GameObject _obj, int _layer)
	{
		_obj.layer = _layer;

		for(int i = 0; i < _obj.transform.childCount; i++)
		{
			ChangeLayerRecursive(_obj.transform.GetChild(i).gameObject, _layer);
		}
	}

	/// <summary>
	/// Only objects currently on "Default" are changed, but the walk still descends through
	/// children on other layers, so a Default grandchild under a non-Default child is moved too.
	/// </summary>
	public static void ChangeLayerRecursiveIfDeafult(GameObject _obj, int _layer)
	{
        if(_obj.layer == LayerMask.NameToLayer("Default"))
        {
            _obj.layer = _layer;
        }
		
		for(int i = 0; i < _obj.transform.childCount; i++)
		{
			ChangeLayerRecursiveIfDeafult(_obj.transform.GetChild(i).gameObject, _layer);
		}
	}

	/// <summary>
	/// Example: (3,4,0) with 5 adds (0.6,0.8,0)*5 and gives (6,8,0). A negative magnitude shortens
	/// the vector and can reverse it; a zero vector stays zero because Normalize returns zero for
	/// it.
	/// </summary>
	public static Vector3 AddVectorMagnitude(Vector3 _vector, float _magnitude)
	{
		_vector += Vector3.Normalize(_vector) * _magnitude;
		return _vector;
	}

	public static void ChangeOver(GameObject _obj, bool _value)
	{
		// true becomes 1f and false 0f, the value written to both shader floats.
		float value_float = Convert.ToSingle(_value);

		if(_obj == null)
		{
			return;
		}

		if(_obj.GetComponent<Renderer>() != null)
		{
            // Renderer.materials returns per-renderer instances, so only this renderer is
            // affected, unlike the sharedMaterials edited by ChangeColorMaterialRecursively.
            Material[] mats = _obj.GetComponent<Renderer>().materials;

            for (int i = 0; i < mats.Length; i++)
            {
                mats[i].SetFloat("_EnableOver", value_float);
                mats[i].SetFloat("_EnableOverOutline", value_float);
            }
        }

		for(int i = 0; i < _obj.transform.childCount; i++)
		{
			ChangeOver(_obj.transform.GetChild(i).gameObject, _value);
		}
	}

	/// <summary>
	/// Adds a new component of the original's runtime type and copies its public fields by
	/// assignment; reference-type fields end up pointing at the same objects, and properties are
	/// not copied.
	/// </summary>
	public static Component CopyComponent(Component original, GameObject destination)
	{
		System.Type type = original.GetType();
		Component copy = destination.AddComponent(type);
		// Copied fields can be restricted with BindingFlags
		FieldInfo[] fields = type.GetFields(); 
		foreach (FieldInfo field in fields) 
		{
			field.SetValue(copy, field.GetValue(original));
		}
		return copy;
	}

	public static Transform GetFirstTransformInChildsByTag(Transform _trans, string _tag, bool _allow_deactivated = true)
	{
		// GetComponentsInChildren includes _trans itself, so the root can be the match;
		// _allow_deactivated decides whether inactive objects are searched.
		Transform[] transforms = _trans.GetComponentsInChildren<Transform>(_allow_deactivated);

		for(int i = 0; i < transforms.Length; i++)
		{
			if(transforms[i].CompareTag(_tag))
			{
				return transforms[i];
			}
		}

		return null;
	}

	public static Transform[] GetAllTransformInChildsByTag(Transform _trans, string _tag)
	{
		// No includeInactive argument here, so inactive descendants are skipped, unlike the
		// default of GetFirstTransformInChildsByTag.
		Transform[] transforms = _trans.GetComponentsInChildren<Transform>();
		List<Transform> correct_transforms = new System.Collections.Generic.List<Transform>();

		for(int i = 0; i < transforms.Length; i++)
		{
			if(transforms[i].CompareTag(_tag))
			{
				correct_transforms.Add(transforms[i]);
			}
		}

		return correct_transforms.ToArray();
	}

	public static void DestroyChildren(GameObject _go)
	{
        List<GameObject> list_gos = new List<GameObject>();

		// Children are collected first and destroyed in a second pass because DestroyImmediate
		// removes each child at once, which would shrink childCount and shift GetChild indices
		// during a single loop.
		for(int i = 0; i < _go.transform.childCount; i++)
		{
            list_gos.Add(_go.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < list_gos.Count; i++)
        {
            GameObject.DestroyImmediate(list_gos[i]);
        }
    }

    /// <summary>
    /// Mathf.RoundToInt rounds .5 to the even neighbour, so (1.5,-0.5,2.7) becomes (2,0,3);
    /// GetRoundedPos below gives the same values as floats.
    /// </summary>
    public static WorldPos GetBlockPos(Vector3 pos)
    {
        return new WorldPos(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), Mathf.RoundToInt(pos.z));
    }

    public static Vector3 GetRoundedPos(Vector3 pos)
    {
        return new Vector3(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), Mathf.RoundToInt(pos.z));
    }

    /// <summary>
    /// Floors toward negative infinity: (1.5,-0.5,2.7) becomes (1,-1,2).
    /// </summary>
    public static Vector3 GetFloorPos(Vector3 pos)
    {
        return new Vector3(Mathf.FloorToInt(pos.x), Mathf.FloorToInt(pos.y), Mathf.FloorToInt(pos.z));
    }

    public static void ModifyHeightObjectsAtLevel(Vector3 _position, DIRECTIONS _dir, Transform _parent_objects)
    {
        List<Vector3> _list_positions = new List<Vector3>();
        _list_positions.Add(_position);
        ModifyHeightObjectsAtLevel(_list_positions, _dir, _parent_objects);
    }

    /// <summary>
    /// Collects every topmost EvolvePrefab transform under _parent_objects, keeps those inside a
    /// 3×1×3 box around any shifted position, then moves only those within 0.2 of the search height
    /// by half a unit: up for UP, down for every other direction. An empty list returns before any
    /// search.
    /// </summary>
    public static void ModifyHeightObjectsAtLevel(List<Vector3> _list_positions, DIRECTIONS _dir, Transform _parent_objects)
    {
        if (_list_positions.Count == 0)
            return;

        List<Transform> _list_all_transforms = new List<Transform>();

        AddPrefabsToList(ref _list_all_transforms, _parent_objects);

        Vector3 _increment;

        // DOWN searches at the given height; every other direction searches half a unit lower.
        if (_dir == DIRECTIONS.DOWN)
        {
            _increment = Vector3.zero;
        }
        else
        {
            _increment = Vector3.down * 0.5f;
        }

        // The first position alone sets the height used for the final 0.2 filter.
        float _height_at_which_to_search = _list_positions[0].y + _increment.y;

        for (int i = 0; i < _list_positions.Count; i++)
        {
            // Shifts the caller's list elements in place.
            _list_positions[i] += _increment;
        }

        Bounds _bounds_detection = new Bounds();

        List<Transform> _list_transforms_to_move = new List<Transform>();

        for (int j = 0; j < _list_positions.Count; j++)
        {
            for (int k = 0; k < _list_all_transforms.Count; k++)
            {
                _bounds_detection.center = (_list_positions[j]);
                // The box reaches 1.5 either side horizontally and 0.5 above and below each
                // position; a transform found from several positions is kept once.
                _bounds_detection.size = new Vector3(3f, 1, 3f);

                if (_bounds_detection.Contains(_list_all_transforms[k].position) && _list_transforms_to_move.Contains(_list_all_transforms[k].transform) == false)
                {
                    _list_transforms_to_move.Add(_list_all_transforms[k].transform);
                }
            }
        }

        for (int j = 0; j < _list_transforms_to_move.Count; j++)
        {
            // Example: position y=2 with UP moves the search to 1.5 and the box to y 1..2; a
            // prefab at 1.6 passes and rises to 2.1. With DOWN the search stays at 2 and a prefab
            // at 2.1 drops to 1.6.
            if (Mathf.Abs(_list_transforms_to_move[j].transform.position.y - _height_at_which_to_search) <= 0.2f)
            {
                if (_dir == DIRECTIONS.UP)
                    _list_transforms_to_move[j].transform.position += _increment * -1;
                else
                    _list_transforms_to_move[j].transform.position += Vector3.down * 0.5f;
            }
        }
    }

    /// <summary>
    /// Stops descending at the first transform carrying EvolvePrefab, so prefabs nested inside
    /// another are not collected on their own.
    /// </summary>
    static void AddPrefabsToList(ref List<Transform> _list_all_transforms, Transform _trans)
    {
        if (_trans.GetComponent<PrefabEvolution.EvolvePrefab>())
        {
            _list_all_transforms.Add(_trans);
        }
        else
        {
            for (int i = 0; i < _trans.childCount; i++)
            {
                AddPrefabsToList(ref _list_all_transforms, _trans.GetChild(i));
            }
        }
    }

    /// <summary>
    /// Converts a hit on an "IslandChunk"-tagged object into integer tile coordinates of its
    /// island; any other hit, or a chunk whose grandparent lacks IslandGenerator, returns
    /// (-1,-1,-1) with _island_gen null.
    /// </summary>
    public static Vector3 RayHitToTilePos(RaycastHit _hit, bool _adjacent, out IslandGenerator _island_gen)
    {
        float _box_side = 0;

        if (_hit.transform.tag == "IslandChunk")
        {
            _island_gen = _hit.transform.parent.parent.GetComponent<IslandGenerator>();
            // Tile width comes from the chunk's x scale and is used for x and z; tile height is
            // fixed at 0.5.
            _box_side = _hit.transform.localScale.x;
        }
        else
        {
            _island_gen = null;
        }

        if (_island_gen == null)
        {
            GameObject _island_view = GameObject.FindGameObjectWithTag("IslandGenerator");

            if (_island_view != null)
            {
            }
            else
            {
                return new Vector3(-1, -1, -1);
            }

            if (_island_gen == null)
            {
                return new Vector3(-1, -1, -1);
            }
        }

        // Point and normal are expressed in the local space of the island generator's first child
        // before snapping.
        Vector3 point_aux = _island_gen.transform.GetChild(0).InverseTransformPoint(_hit.point);
        Vector3 dir_aux = _island_gen.transform.GetChild(0).InverseTransformDirection(_hit.normal);

        // With _adjacent, upward-facing hits move half a unit along the world normal; other faces
        // move a tenth of the tile width along the local normal, pushing the point outward before
        // rounding.
        if (_adjacent)
        {
            if(_hit.normal.y > 0)
            {
                point_aux += _hit.normal * 0.5f;
            }
            else
            {
                point_aux += dir_aux.normalized * ((_box_side / 10));
            }
        }

        // Example: tile width 2 and local point (5.1,1.2,3.9) give (2.55,2.4,1.95), which
        // GetRoundedPos turns into (3,2,2).
        point_aux.x = (point_aux.x / (_box_side));
        point_aux.y = (point_aux.y / 0.5f);
        point_aux.z = (point_aux.z / (_box_side));

        point_aux = GetRoundedPos(point_aux);

        return point_aux;
    }

    /// <summary>
    /// Maps value linearly from [from1,to1] to [from2,to2]; Remap(5,0,10,0,100) is 50. Values
    /// outside the source range extrapolate, and from1 equal to to1 gives Infinity or NaN in float
    /// math.
    /// </summary>
    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    public static void ChangeColorMaterialRecursively(GameObject _go, Color _R, Color _G)
    {
        if (_go.GetComponent<Renderer>())
        {
            // sharedMaterials are edited directly, so every renderer using these materials shows
            // the new colours.
            Material[] mats = _go.GetComponent<Renderer>().sharedMaterials;

            for(int i = 0; i < mats.Length; i++)
            {
                mats[i].SetColor("_R", _R);
                mats[i].SetColor("_G", _G);
            }
        }

        for(int i = 0; i < _go.transform.childCount; i++)
        {
            ChangeColorMaterialRecursively(_go.transform.GetChild(i).gameObject, _R, _G);
        }
    }

    /// <summary>
    /// Evaluates the straight line through _point_a and _point_b at _x_value as slope·(x − a.x) +
    /// a.y. Example: a=(0,1), b=(2,5), x=1 gives slope 2 and result 3. Equal x coordinates make the
    /// slope Infinity or NaN.
    /// </summary>
    public static float LinearFormula(Vector2 _point_a, Vector2 _point_b, float _x_value)
    {
        float _offset = _point_a.x;
        float _init_height = _point_a.y;
        float _final_horizontal_pos = _point_b.x;
        float _final_height = _point_b.y;
        float _coeficiente_lineal = (_final_height - _init_height) / (_final_horizontal_pos - _offset);

        float _resultado = _coeficiente_lineal * _x_value - _coeficiente_lineal * _offset + _init_height;

        return _resultado;
    }

    /// <summary>
    /// Same computation as the Vector2 overload, with the coordinates passed as separate floats.
    /// </summary>
    public static float LinearFormula(float _point_a_x, float _point_a_y, float _point_b_x, float _point_b_y, float _x_value)
    {
        float _offset = _point_a_x;
        float _init_height = _point_a_y;
        float _final_horizontal_pos = _point_b_x;
        float _final_height = _point_b_y;
        float _coeficiente_lineal = (_final_height - _init_height) / (_final_horizontal_pos - _offset);

        float _resultado = _coeficiente_lineal * _x_value - _coeficiente_lineal * _offset + _init_height;

        return _resultado;
    }

    /// <summary>
    /// 0.75 seconds plus one second per 18.5 characters: 37 characters give 2.75, an empty string
    /// 0.75.
    /// </summary>
    public static float LengthToSeconds(string _str)
    {
        float result = _str.Length;
        return 0.75f + (result / 18.5f );
    }

    public static IslandGenerator GetParentIsland(GameObject _go)
    {
        return GetParentIsland(_go.transform);
    }
    
    public static IslandGenerator GetParentIsland(Transform _transform)
    {
        return RecursiveSearch(_transform);
    }

    /// <summary>
    /// Checks the transform itself first, then each parent in turn; returns null once the root is
    /// passed without a match.
    /// </summary>
    private static IslandGenerator RecursiveSearch(Transform _transform)
    {
        if(_transform.GetComponent<IslandGenerator>())
        {
            return _transform.GetComponent<IslandGenerator>();
        }
        else
        {
            if(_transform.parent != null)
            {
                return RecursiveSearch(_transform.parent);
            }
            else
            {
                return null;
            }
        }
    }

    public static T GetComponentParent<T>(Transform _transform)
    {
        return RecursiveSearch<T>(_transform);
    }

    /// <summary>
    /// Same upward walk for any component type T, returning default(T), null for reference types,
    /// when nothing matches.
    /// </summary>
    private static T RecursiveSearch<T>(Transform _transform)
    {
        if (_transform.GetComponent<T>() != null)
        {
            return _transform.GetComponent<T>();
        }
        else
        {
            if (_transform.parent != null)
            {
                return RecursiveSearch<T>(_transform.parent);
            }
            else
            {
                return default(T);
            }
        }
    }


    /// <summary>
    /// By default the primitive is invisible and its collider disabled; _scale is applied uniformly
    /// on all three axes.
    /// </summary>
    public static GameObject CreatDebugPrimitive(PrimitiveType _t, Vector3 _pos, float _scale = 1, bool _disable_collider = true, bool _enable_renderer = false)
    {
        GameObject _go = GameObject.CreatePrimitive(_t);
        _go.GetComponent<Renderer>().enabled = _enable_renderer;
        _go.name = "DebugPrimitive";
        _go.transform.position = _pos;
        _go.transform.localScale = Vector3.one * _scale;
        if (_disable_collider)
        {
            _go.GetComponent<Collider>().enabled = false;
        }

        return _go;
    }

    /// <summary>
    /// Example: (0,5,0) and (3,-2,4) flatten to (0,0,0) and (3,0,4), distance 5.
    /// </summary>
    public static float DistanceIgnoringYValue(Vector3 _a, Vector3 _b)
    {
        v_a = _a; v_b = _b;


        v_a.y = 0;
        v_b.y = 0;

        return Vector3.Distance(v_a, v_b);
    }

    /// <summary>
    /// Only drops the vertical component; the result is not normalized.
    /// </summary>
    public static Vector3 DirVectorIgnoringYValue(Vector3 _a)
    {
        v_a = _a;
        v_a.y = 0;
            
        return v_a;
    }

    /// <summary>
    /// Flattened vector pointing from _a toward _b.
    /// </summary>
    public static Vector3 DirVectorIgnoringYValue(Vector3 _a, Vector3 _b)
    {
        v_a = _a; v_b = _b;

        v_a.y = 0;
        v_b.y = 0;

        return v_b - v_a;
    }

    /// <summary>
    /// Candidate list reused by every call and cleared at its start.
    /// </summary>
    static List<Quaternion> list_quaternions_check = new List<Quaternion>();

    public static Quaternion GetAlignedRotationWithVector(Quaternion _from_rotation, Vector3 _vector_to_align, bool _add_diagonals = false)
    {
        return GetAlignedRotationWithVector(_from_rotation, _vector_to_align, Vector3.up, _add_diagonals);

    }

    /// <summary>
    /// Builds 24 LookRotation candidates: forward along ±_vector_to_align or its ±90° turns about
    /// _vector_up with up ±_vector_up, forward along ±_vector_up with those vectors as up, plus
    /// mixed pairs. Returns the candidate with the smallest Quaternion.Angle to _from_rotation;
    /// strict comparison keeps the earliest one on ties.
    /// </summary>
    public static Quaternion GetAlignedRotationWithVector(Quaternion _from_rotation, Vector3 _vector_to_align, Vector3 _vector_up, bool _add_diagonals = false)
    {
        list_quaternions_check.Clear();

        //Normal look rotations
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_to_align, _vector_up));
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_to_align * -1, _vector_up));
        list_quaternions_check.Add(Quaternion.LookRotation(Quaternion.AngleAxis(90, _vector_up) * _vector_to_align, _vector_up));
        list_quaternions_check.Add(Quaternion.LookRotation(Quaternion.AngleAxis(-90, _vector_up) * _vector_to_align, _vector_up));

        list_quaternions_check.Add(Quaternion.LookRotation(_vector_to_align, _vector_up * -1));
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_to_align * -1, _vector_up * -1));
        list_quaternions_check.Add(Quaternion.LookRotation(Quaternion.AngleAxis(90, _vector_up) * _vector_to_align, _vector_up * -1));
        list_quaternions_check.Add(Quaternion.LookRotation(Quaternion.AngleAxis(-90, _vector_up) * _vector_to_align, _vector_up * -1));


        //Inverted look rotations
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_up, _vector_to_align));
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_up, _vector_to_align * -1));
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_up, Quaternion.AngleAxis(90, _vector_up) * _vector_to_align));
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_up, Quaternion.AngleAxis(-90, _vector_up) * _vector_to_align));

        list_quaternions_check.Add(Quaternion.LookRotation(_vector_up * -1, _vector_to_align));
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_up * -1, _vector_to_align * -1));
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_up * -1, Quaternion.AngleAxis(90, _vector_up) * _vector_to_align));
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_up * -1, Quaternion.AngleAxis(-90, _vector_up) * _vector_to_align));

        //Weird thing
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_to_align, Quaternion.AngleAxis(90, _vector_up) * _vector_to_align));
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_to_align, Quaternion.AngleAxis(-90, _vector_up) * _vector_to_align));

        //Weird thing
        list_quaternions_check.Add(Quaternion.LookRotation(Quaternion.AngleAxis(90, _vector_up) * _vector_to_align, _vector_to_align));
        list_quaternions_check.Add(Quaternion.LookRotation(Quaternion.AngleAxis(-90, _vector_up) * _vector_to_align, _vector_to_align * -1));

        list_quaternions_check.Add(Quaternion.LookRotation(Quaternion.AngleAxis(90, _vector_up) * _vector_to_align * -1, _vector_to_align));
        list_quaternions_check.Add(Quaternion.LookRotation(Quaternion.AngleAxis(-90, _vector_up) * _vector_to_align * -1, _vector_to_align * -1));

        //Weird thing
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_to_align * -1, Quaternion.AngleAxis(90, _vector_up) * _vector_to_align));
        list_quaternions_check.Add(Quaternion.LookRotation(_vector_to_align * -1, Quaternion.AngleAxis(-90, _vector_up) * _vector_to_align));

        if (_add_diagonals)
        {
            int _count = list_quaternions_check.Count;
            for (int i = 0; i < _count; i++)
            {
                // Each base candidate is turned 45° about world Vector3.up, not _vector_up, and
                // appended, giving 48; looping to the saved _count keeps the new entries from
                // being turned again.
                list_quaternions_check.Add(Quaternion.AngleAxis(45, Vector3.up) * list_quaternions_check[i]);
            }
        }

        // 5000 exceeds any Quaternion.Angle result, which is at most 180, so the first candidate
        // always replaces it.
        float _min_angle = 5000;
        float _dif_angle_i;
        Quaternion _closest_rotation = Quaternion.identity;

        for (int i = 0; i < list_quaternions_check.Count; i++)
        {
            _dif_angle_i = Quaternion.Angle(_from_rotation, list_quaternions_check[i]);
            if (_dif_angle_i < _min_angle)
            {
                _min_angle = _dif_angle_i;
                _closest_rotation = list_quaternions_check[i];
            }
        }

        return _closest_rotation;
    }

	public static void StickToOtherBox(SBaseBox _box_to_stick)
    {
		SBaseBox _box_towards_to_stick = LookForBoxToStick(_box_to_stick);
		if(_box_towards_to_stick != null)
        {
            StickToBox(_box_towards_to_stick, _box_to_stick);
		}
    }

    /// <summary>
    /// Among colliders on "WalkableCantPlaceObjects" within 1.5 of the box centre, picks the
    /// nearest other SLighthouseBox or SMagneticBox whose centre is under 1.25 away, or returns
    /// null.
    /// </summary>
    private static SBaseBox LookForBoxToStick(SBaseBox _box_to_stick)
    {
        SBaseBox _final_box = null;

        Collider[] colliders = Physics.OverlapSphere(_box_to_stick.Center, 1.5f, 1 << LayerMask.NameToLayer("WalkableCantPlaceObjects"));

        float _dist_test = 5000;
        float _dist = 5000;

        for(int i = 0; i < colliders.Length;i++)
        {
			SBaseBox _box_coll = colliders[i].transform.GetComponent<SBaseBox>();

            if(_box_coll != null && _box_coll != _box_to_stick)
            {
				if(_box_coll is SLighthouseBox || _box_coll is SMagneticBox)
				{
					_dist = Vector3.Distance(_box_coll.Center, _box_to_stick.Center);
					
                    if(_dist < _dist_test)
                    {
                        if (_dist < 1.25f)
                        {
                            _dist_test = _dist;
                            _final_box = _box_coll;
                        }
                    }
				}
            }
        }

        return _final_box;
    }

    /// <summary>
    /// Moves _box_to_stick flush against one face of _box_placed_to_stick and freezes it there as a
    /// kinematic body.
    /// </summary>
    private static void StickToBox(SBaseBox _box_placed_to_stick, SBaseBox _box_to_stick)
    {
        if (_box_to_stick != null)
        {
            // Direction from the anchor to the moving box, snapped to the nearest of the anchor's
            // six local axes.
            Vector3 _vec_up = _box_to_stick.Center - _box_placed_to_stick.Center;

            Vector3 _vec_up_closest = GetClosestTransformVector(_box_placed_to_stick.transform, _vec_up);

            // Example: anchor at the origin with world-aligned axes and the other box centred at
            // (0.2,0.9,0.1): the direction snaps to up, and if the moving box's up is world up the
            // target is (0,0.5,0).
            Vector3 _pos_to_move = _box_placed_to_stick.Center + _vec_up_closest.normalized * 1f - _box_to_stick.transform.up * .5f;

            Debug.DrawRay(_box_placed_to_stick.Center, _vec_up_closest * 10, Color.green, 3);

            // Gravity is turned off, velocities zeroed and the body put to sleep before it becomes
            // kinematic, so it is at rest when MovePosition and MoveRotation place it.
            _box_to_stick.MyRigidbody.useGravity = false;

            _box_to_stick.MyRigidbody.velocity = Vector3.zero;
            _box_to_stick.MyRigidbody.angularVelocity = Vector3.zero;
            _box_to_stick.MyRigidbody.Sleep();

            _box_to_stick.EnableKinematic();

            Vector3 _dir_closest = GetClosestTransformVector(_box_placed_to_stick.transform, Vector3.forward);
            Vector3 _vec_up_closest_to_align = GetClosestTransformVector(_box_placed_to_stick.transform, Vector3.up);

            // The anchor axes nearest world forward and world up become the targets, and the
            // moving box takes the candidate orientation closest to its current rotation.
            _box_to_stick.MyRigidbody.MoveRotation(GetAlignedRotationWithVector(_box_to_stick.MyRigidbody.rotation, _dir_closest, _vec_up_closest_to_align));
            _box_to_stick.MyRigidbody.MovePosition(_pos_to_move);
        }
    }

    /// <summary>
    /// Six-slot list filled once on the first call and overwritten with the transform's axes on
    /// every call.
    /// </summary>
    static List<Vector3> list_vectors_closest = new List<Vector3>(6);
    static Vector3 vec_closest = Vector3.zero;

    public static Vector3 GetClosestTransformVector(Transform _transform, Vector3 _vector_to_compare)
    {
        if(list_vectors_closest.Count == 0)
        {
            for (int i = 0; i < 6; i++)
            {
                list_vectors_closest.Add(Vector3.zero);
            }
        }

        list_vectors_closest[0] = _transform.up;
        list_vectors_closest[1] = _transform.up * -1;
        list_vectors_closest[2] = _transform.right;
        list_vectors_closest[3] = _transform.right * -1;
        list_vectors_closest[4] = _transform.forward;
        list_vectors_closest[5] = _transform.forward * -1;

        float _min_angle = 5000;
        float _dif_angle_i;

        vec_closest = Vector3.zero;

        // Strict comparison keeps the earliest axis on ties, so up wins over the others at equal
        // angles.
        for (int i = 0; i < list_vectors_closest.Count; i++)
        {
            _dif_angle_i = Vector3.Angle(_vector_to_compare, list_vectors_closest[i]);
            if (_dif_angle_i < _min_angle)
            {
                _min_angle = _dif_angle_i;
                vec_closest = list_vectors_closest[i];
            }
        }

        return vec_closest;
    }

    public static Rect RectTransformToScreenSpace(RectTransform transform)
    {
        // position is treated as the centre: a 100×50 rect at lossyScale 2 and position (400,300)
        // gives Rect(300,250,200,100).
        Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        return new Rect((Vector2)transform.position - (size * 0.5f), size);
    }

    /// <summary>
    /// Active states of one scene's roots, by root index; only the latest DeactivateScene call is
    /// kept.
    /// </summary>
    static List<bool> list_bool_index_scene = new List<bool>();

    public static void DeactivateScene(Scene _scene_deactivate)
    {
        list_bool_index_scene.Clear();

        GameObject[] go_gs = _scene_deactivate.GetRootGameObjects();

        for(int i = 0; i < go_gs.Length; i++)
        {
            // Roots have no parent, so activeInHierarchy here equals each root's own active flag.
            list_bool_index_scene.Add(go_gs[i].activeInHierarchy);

            go_gs[i].SetActive(false);
        }
    }

    /// <summary>
    /// Must follow DeactivateScene on the same scene with the same root order and count; otherwise
    /// states go to the wrong roots, or indexing past the stored list throws.
    /// </summary>
    public static void ActivateScene(Scene _scene_deactivate)
    {
        GameObject[] go_gs = _scene_deactivate.GetRootGameObjects();

        for (int i = 0; i < go_gs.Length; i++)
        {
            go_gs[i].SetActive(list_bool_index_scene[i]);
        }
    }

    /// <summary>
    /// Clamps the length: (6,8,0) with 5 becomes (3,4,0); shorter vectors pass through unchanged.
    /// </summary>
    public static Vector3 TruncateVector(Vector3 _vector, float _value)
    {
        if (_vector.magnitude > _value)
        {
            _vector = Vector3.Normalize(_vector) * _value;
        }

        return _vector;
    }

    public static bool RollTheDice(int _percentage)
    {
        bool _result = false;

        // Random.Range with ints excludes the maximum, so rolls run 0..99; _percentage 30 succeeds
        // on 31 of 100 outcomes, 0 on one, 99 or more always, and negative values never.
        int _roll_percentage = UnityEngine.Random.Range(0, 100);
        if(_roll_percentage <= _percentage)
        {
            _result = true;
        }
        else
        {
            _result = false;
        }

        return _result;
    }

    /// <summary>
    /// Projectile position after _t seconds with gravity 9.8 (half is 4.9). Example: velocity 10,
    /// angle 30°, start height 1, t=1 gives horizontal 8.66 and height 1.1.
    /// </summary>
    public static Vector3 CalculatePosGivenT(Vector3 _position, Vector3 _dir, float _init_vel, float _init_height, float _angle, float _t)
    {
        float _hor_advance = (_init_vel * Mathf.Cos(Mathf.Deg2Rad * _angle)) * _t;//Distancia horizontal: d = v * cos(ángulo) * t

        //y = init_height + init_vel * sin(angle) * t - 4.9 * (t^2)
        //Get gravity position
        float _height = (_init_height) +
                        (_init_vel * Mathf.Sin(Mathf.Deg2Rad * _angle) * _t) - (4.9f * _t * _t);

        Vector3 _mid_position_pos_throw = new Vector3(0, _height, _hor_advance);

        // _position's y is discarded, so the returned y is the computed height itself; the
        // horizontal advance is applied along _dir and scales with its length.
        Vector3 _mid_position_pos_boomerang =
            _position +
            new Vector3(0, -_position.y, 0) +
            _dir * _mid_position_pos_throw.z +
            new Vector3(0, _mid_position_pos_throw.y, 0);

        return _mid_position_pos_boomerang;
    }

    /// <summary>
    /// Depth-first pre-order search that checks _trans itself first and returns the first exact
    /// name match, or null.
    /// </summary>
    public static Transform GetFirstTransformInChildsByName(Transform _trans, string _name)
    {
        if (_trans.name == _name)
        {
            return _trans;          
        }
        else
        {
            Transform _trans_aux;
            for (int i = 0; i < _trans.childCount; i++)
            {
                _trans_aux = GetFirstTransformInChildsByName(_trans.GetChild(i), _name);
                if(_trans_aux != null)
                {
                    return _trans_aux;
                }
            }

            return null;
        }        
    }

    /// <summary>
    /// Same search using String.Contains, a case-sensitive ordinal substring match.
    /// </summary>
    public static Transform GetFirstTransformInChildsContainingString(Transform _trans, string _str)
    {
        if (_trans.name.Contains(_str))
        {
            return _trans;
        }
        else
        {
            Transform _trans_aux;
            for (int i = 0; i < _trans.childCount; i++)
            {
                _trans_aux = GetFirstTransformInChildsContainingString(_trans.GetChild(i), _str);
                if (_trans_aux != null)
                {
                    return _trans_aux;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Moves _destination to _origin's height first, so the result always has y 0: (3,5,4) from
    /// (0,1,0) gives (3,0,4).
    /// </summary>
    public static Vector3 GetHorizontalVectorBetweenTwoPoints(Vector3 _destination, Vector3 _origin)
    {
        float _height_dif = _destination.y - _origin.y;
        Vector3 _destination_horizontal = _destination - new Vector3(0, _height_dif, 0);
        return _destination_horizontal - _origin;
    }

    /// <summary>
    /// Result lies in [0,360); only the cross product's z decides the sign, so the turning sense is
    /// read in the XY plane. Example: (1,0,0) to (0,1,0) gives 90, to (0,-1,0) gives -90, then 270.
    /// </summary>
    public static float Get360Angle(Vector3 _from, Vector3 _to)
    {
        int _sign;

        Vector3 _cross = Vector3.Cross(_from, _to);

        _sign = _cross.z >= 0 ? 1 : -1;

        float _angle = Vector3.Angle(_from, _to) * _sign;

        if (_angle < 0)
        {
            _angle = 360 + _angle;
        }

        return _angle;
    }

    /// <summary>
    /// Intersects the infinite lines through each point pair as a·x + b·y = c using Cramer's rule.
    /// Example: (0,0)-(2,2) and (0,2)-(2,0) give a1=2, b1=-2, c1=0, a2=2, b2=2, c2=4, delta 8,
    /// result (1,1).
    /// </summary>
    public static Vector2 GetIntersectionBetweenLines(Vector2 _line1_point1, Vector2 _line1_point2, Vector2 _line2_point1, Vector2 _line2_point2)
    {
        Vector2 _result = Vector2.zero;

        float a1 = _line1_point2.y - _line1_point1.y;
        float b1 = _line1_point1.x - _line1_point2.x;
        float c1 = a1 * _line1_point1.x + b1 * _line1_point1.y;

        float a2 = _line2_point1.y - _line2_point2.y;
        float b2 = _line2_point2.x - _line2_point1.x;
        float c2 = a2 * _line2_point2.x + b2 * _line2_point2.y;

        float delta = a1 * b2 - a2 * b1;

        //If lines are not parallel, calculate intersection
        if(delta != 0)
        {
            _result.x = (b2 * c1 - b1 * c2) / delta;
            _result.y = (a1 * c2 - a2 * c1) / delta;
        }

        // Parallel or coincident lines leave delta 0 and return (0,0), indistinguishable from a
        // real crossing at the origin.
        return _result;
    }
}
