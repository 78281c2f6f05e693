/*
 * Animates one shader property on a set of materials whenever the decision manager broadcasts a
 * new love meter value. The first event with an empty material_list fills it from
 * meshrenderer_list or from the whole child hierarchy, keeping materials whose name contains a
 * mat_to_affect name and that have property_name. Each event stops the coroutines kept in
 * routine_list, so a new value interrupts running lerps, then picks a target by property_type and
 * starts one LerpShaderProperty coroutine per material.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SAffectShaderPropertyLoveMeter : MonoBehaviour {

	
	public enum SHADERPROPERTYTYPE
	{
		FLOAT,			// 0
		BOOL,			// 1
		VECTOR3,		// 2
		COLOR,			// 3
	};

	/// <summary>
	/// Chooses the ManageEvent branch; with VECTOR3 an event only stops running lerps and sets
	/// nothing.
	/// </summary>
	public SHADERPROPERTYTYPE	property_type;

	/// <summary>
	/// When true, materials come from FindRecursively over this transform and every descendant, and
	/// meshrenderer_list is not read.
	/// </summary>
	[Tooltip("Looks for meshrenderers in children.WARNING: Clears previouse list.")]
	public bool find_meshrenderers_recursively;

	public List<Renderer> meshrenderer_list = new List<Renderer>();

	/// <summary>
	/// Filled only while empty, so after the first event it is reused as is; Start empties it
	/// unless advanced is set, so inspector entries survive only in advanced mode.
	/// </summary>
	[SerializeField]
	private List<Material> material_list = new List<Material>();

	/// <summary>
	/// Matched by substring of the material name, so an entry named "Hull" also picks "Hull
	/// (Instance)" from Renderer.materials; a material matching two entries is added twice.
	/// </summary>
	public List<Material> mat_to_affect = new List<Material>();

	public string property_name;
	
	public float CONFUSED_value;

	public float GUILTY_value;

	public float DECIDED_value;
	
	public float lerp_time = 2f;

	private float target_value;

	public Vector3 CONFUSED_value_vector3;
	
	public Vector3 GUILTY_value_vector3;
	
	public Vector3 DECIDED_value_vector3;

	private Vector3 target_value_vector3;

	public bool advanced;

	public Material directly_affect_mat;

	public Color CONFUSED_value_color;
	
	public Color GUILTY_value_color;
	
	public Color DECIDED_value_color;

	private Color target_value_color;

	private float current_love_value;

	public enum BOOLCONDITION
	{
		GREATER_IS_TRUE,	// 0
		SMALLER_IS_TRUE,	// 1
	};

	public BOOLCONDITION bool_condition;

	public float bool_threshold = 33f;

	private float time_render;

	private List<IEnumerator> routine_list = new List<IEnumerator>();

	/// <summary>
	/// The subscription is skipped when no decision manager is registered yet, and this object's
	/// own Renderer is appended after any renderers set in the inspector.
	/// </summary>
	void Start () {
		if (Singleton.Instance.DecisionManager != null)
		{
			Singleton.Instance.DecisionManager.OnLoveMeterChange.AddListener(ManageEvent);
		}
		if (GetComponent<Renderer>() != null)
		{
			meshrenderer_list.Add( GetComponent<Renderer>());
		}

		if (!advanced)
		{
			material_list.Clear();
		}
	}

	/// <summary>
	/// Copies property and target settings from another instance; the renderer and material lists,
	/// bool_threshold, advanced and the search flag stay as they are.
	/// </summary>
	public void SetAsOther (SAffectShaderPropertyLoveMeter _other)
	{
		property_name = _other.property_name;
		property_type = _other.property_type;
		lerp_time = _other.lerp_time;
		CONFUSED_value = _other.CONFUSED_value;
		GUILTY_value = _other.GUILTY_value;
		DECIDED_value = _other.DECIDED_value;
		CONFUSED_value_vector3 = _other.CONFUSED_value_vector3;
		GUILTY_value_vector3= _other.GUILTY_value_vector3;
		DECIDED_value_vector3 = _other.DECIDED_value_vector3;
		CONFUSED_value_color = _other.CONFUSED_value_color;
		GUILTY_value_color = _other.GUILTY_value_color;
		DECIDED_value_color = _other.DECIDED_value_color;
		bool_condition = _other.bool_condition;
	}


	void ManageEvent (float _percentage)
	{
		current_love_value = _percentage;

		if (find_meshrenderers_recursively)
		{
			if (material_list.Count == 0)
			{
				FindRecursively(transform);
			}
		}
		else
		{
			if (material_list.Count == 0)
			{
				for (int i = 0; i < meshrenderer_list.Count; i++)
				{
					for (int j = 0; j < meshrenderer_list[i].materials.Length; j++)
					{
						foreach (Material frefMat in mat_to_affect) {

							if (meshrenderer_list [i].materials [j].name.Contains (frefMat.name) && meshrenderer_list [i].materials [j].HasProperty (property_name)) {
								material_list.Add (meshrenderer_list [i].materials [j]);
							}
						}
					}
				}
			}
		}

		foreach (IEnumerator routine in routine_list)
		{
			StopCoroutine(routine);
		}

		routine_list.Clear();

		switch (property_type) {
			case SHADERPROPERTYTYPE.FLOAT:
			{
				// Positive values use the segment from (0, GUILTY_value) to (100, DECIDED_value);
				// zero and negative values use the one from (-100, CONFUSED_value) to (0,
				// GUILTY_value), so exactly 0 falls in the lower segment.
				if (_percentage > 0)
				{
					target_value = TGScriptUtils.LinearFormula(new Vector2(0f, GUILTY_value), new Vector2( 100, DECIDED_value), _percentage);
				}
				if (_percentage <= 0)
				{
					target_value = TGScriptUtils.LinearFormula(new Vector2(-100f, CONFUSED_value), new Vector2( 0, GUILTY_value), _percentage);
				}

				LerpToTarget(target_value);
			}
			break;

			case SHADERPROPERTYTYPE.BOOL:
			{
				switch (bool_condition)
				{
					// The threshold is compared with the raw meter value: with 33, a meter of 50
					// gives 1 and 20 gives 0, while exactly 33 matches neither branch and keeps
					// the previous target_value. The 0 or 1 is then lerped like any float.
					case BOOLCONDITION.GREATER_IS_TRUE:
					{
						if (bool_threshold < current_love_value)
						{
							target_value = 1f;
						}
						else if (bool_threshold > current_love_value)
						{
							target_value = 0f;
						}
						break;
					}

					case BOOLCONDITION.SMALLER_IS_TRUE:
					{
						if (bool_threshold > current_love_value)
						{
							target_value = 1f;
						}
						else if (bool_threshold < current_love_value)
						{
							target_value = 0f;
						}
						break;
					}
				}

				LerpToTarget(target_value);
				break;
			}

			case SHADERPROPERTYTYPE.VECTOR3:
			{
				break;
			}

			case SHADERPROPERTYTYPE.COLOR:
			{
				// Uses the manager's love state, which DoEvent updates before broadcasting, so the
				// colour changes only in three steps rather than with the percentage.
				switch (Singleton.Instance.DecisionManager.current_love_state)
				{
					case SDecisionManager.LOVESTATE.DECIDED :
					{
						target_value_color = DECIDED_value_color;

						break;
					}
					case SDecisionManager.LOVESTATE.GUILTY:
					{
						target_value_color = GUILTY_value_color;
						break;
					}
					case SDecisionManager.LOVESTATE.CONFUSED:
					{
						target_value_color = CONFUSED_value_color;
						break;
					}
				}

				LerpToTarget (target_value_color);
			}	
				break;
		}
	}

	private void LerpToTarget(float _target)
	{
		for (int i = 0; i < material_list.Count; i++)
		{
			// A destroyed material compares equal to null in Unity, so it is logged and skipped
			// instead of failing inside the coroutine.
			if (material_list[i] == null)
			{
				Debug.LogError(" Material destroyed or null");
				continue;
			}
			IEnumerator routine = LerpShaderProperty(_target, lerp_time, property_name, material_list[i]);
			routine_list.Add(routine);
			StartCoroutine(routine);
		}
	}

	private void LerpToTarget(Color _target)	
	{
		for (int i = 0; i < material_list.Count; i++)
		{
			if (material_list[i] == null)
			{
				Debug.LogError(" Material destroyed or null");
				continue;
			}
			IEnumerator routine = LerpShaderProperty(_target, lerp_time, property_name, material_list[i]);
			routine_list.Add(routine);
			StartCoroutine(routine);
		}
	}

	/// <summary>
	/// Starts from the material's current value, so an interrupted lerp resumes from there. With
	/// lerp_time 2 at 60 frames per second each frame adds 1/120, reaching 1 after about 120
	/// frames; Mathf.Lerp clamps the factor and the final SetFloat writes the exact target.
	/// </summary>
	private IEnumerator LerpShaderProperty(float _value_to_lerp_to, float _time, string _shader_keyword, Material _mat)
	{
		float initial_value = _mat.GetFloat(_shader_keyword);
		float current_value = initial_value;
		float time_passed = 0f;
		
		while (true)
		{
			time_passed += Time.deltaTime / _time;
			current_value = Mathf.Lerp(initial_value, _value_to_lerp_to, time_passed);
			
			_mat.SetFloat(_shader_keyword, current_value);
			
			yield return null;
			
			if (time_passed >= 1f)
			{
				_mat.SetFloat(_shader_keyword, _value_to_lerp_to);
				break;
			}
			
		}
	}

	private IEnumerator LerpShaderProperty(Color _value_to_lerp_to, float _time, string _shader_keyword, Material _mat)
	{
		Color initial_value = _mat.GetColor(_shader_keyword);
		Color current_value = initial_value;
		float time_passed = 0f;
		
		while (true)
		{
			time_passed += Time.deltaTime / _time;
			current_value = Color.Lerp(initial_value, _value_to_lerp_to, time_passed);
			
			_mat.SetColor(_shader_keyword, current_value);
			
			yield return null;
			
			if (time_passed >= 1f)
			{
				_mat.SetColor(_shader_keyword, _value_to_lerp_to);
				break;
			}
			
		}
	}

	/// <summary>
	/// Depth-first walk that checks this transform before its children, appending each matching
	/// material of every Renderer found.
	/// </summary>
	void FindRecursively (Transform _t)
	{
		Renderer mesh = _t.GetComponent<Renderer>();

		if (mesh != null)
		{
			for (int i = 0; i < mesh.materials.Length; i++)
			{
				foreach (Material frefMat in mat_to_affect) {
					
					if (mesh.materials [i].name.Contains (frefMat.name) && mesh.materials [i].HasProperty (property_name)) {
						material_list.Add (mesh.materials [i]);
					}
				}
			}
		}
		for (int i = 0; i < _t.childCount; i++)
		{
			FindRecursively(_t.GetChild(i));
		}
	}


}
