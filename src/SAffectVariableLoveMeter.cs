/*
 * Sets public fields or properties of other components from the love meter by reflection. Each
 * event stops the coroutines left in routine_list, maps the meter to target_value, and DoChanges
 * pairs Comoponent_list[i] with Property_name[i]. A bool member is set at once from bool_threshold
 * and bool_condition, and any other member is lerped as a float toward target_value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class SAffectVariableLoveMeter : MonoBehaviour {
	
	[Tooltip("Only affects floats.")]
	public float CONFUSED_value;
	
	[Tooltip("Only affects floats.")]
	public float GUILTY_value;
	
	[Tooltip("Only affects floats.")]
	public float DECIDED_value;
	
	[Tooltip("Only affects floats.")]
	public float lerp_time = 2f;

	private float target_value;

	/// <summary>
	/// Read by ChangeBool; StartCoroutine runs the routine up to its first yield immediately, so it
	/// sees the value from the current event.
	/// </summary>
	private float current_love_value;

	private Vector3 target_vector_value;


	public enum BOOLCONDITION
	{
		GREATER_IS_TRUE,	// 0
		SMALLER_IS_TRUE,	// 1
	};
	
	public BOOLCONDITION bool_condition;
	
	public float bool_threshold = 33f;



	 


	/// <summary>
	/// Paired by index with Property_name, so it needs at least as many entries; extra components
	/// are never touched.
	/// </summary>
	public List<Component> Comoponent_list = new List<Component>();

	public List<string> Property_name = new List<string>();

	private List<IEnumerator> routine_list = new List<IEnumerator>();

	void Start () {
		// Needs Singleton.Instance.DecisionManager, which the manager sets in its Awake, to exist
		// when this Start runs.
		Singleton.Instance.DecisionManager.OnLoveMeterChange.AddListener(ManageEvent);
	}

	void ManageEvent (float _percentage)
	{
		current_love_value = _percentage;

		foreach (IEnumerator routine in routine_list)
		{
			StopCoroutine(routine);
		}
		
		routine_list.Clear();
		
		// Positive values interpolate between GUILTY_value at 0 and DECIDED_value at 100; zero and
		// below between CONFUSED_value at -100 and GUILTY_value at 0.
		if (_percentage > 0)
		{
			target_value = TGScriptUtils.LinearFormula(new Vector2(0f, GUILTY_value), new Vector2( 100, DECIDED_value), _percentage);
		}
		if (_percentage <= 0)
		{
			target_value = TGScriptUtils.LinearFormula(new Vector2(-100f, CONFUSED_value), new Vector2( 0, GUILTY_value), _percentage);
		}
		DoChanges();
	}

	void DoChanges ()
	{
		for (int i = 0; i < Property_name.Count; i++)
		{
			IEnumerator routine = null;

			// The name-only overloads search public members only, which is why a member with no
			// match is reported as private.
			System.Reflection.FieldInfo myFieldInfo = Comoponent_list[i].GetType().GetField(Property_name[i]);
			System.Reflection.PropertyInfo myPropertyInfo = Comoponent_list[i].GetType().GetProperty(Property_name[i]);

			if (myFieldInfo == null && myPropertyInfo == null)
			{
				Debug.LogError(Property_name[i] + " variable in " + Comoponent_list[i] + " is private. Can't access. PLEAS I BEG YOU MAKE IT PUBLIC");
				continue;
			}

			if (myFieldInfo != null)
			{
				if (myFieldInfo.FieldType == typeof(bool))
				{
					routine = ChangeBool(myFieldInfo, Comoponent_list[i]);
				}
				else
				{
					// A member that is not bool is unboxed as float when the coroutine starts, so
					// an int or other type throws InvalidCastException there.
					routine = LerpMonobehaviourProperty(target_value, lerp_time, myFieldInfo, Comoponent_list[i]);
				}
			}
			
			if (myPropertyInfo != null)
			{
				if (myPropertyInfo.PropertyType == typeof(bool))
				{
					routine = ChangeBool(myPropertyInfo, Comoponent_list[i]);
				}
				else
				{
					routine = LerpMonobehaviourProperty(target_value, lerp_time, myPropertyInfo, Comoponent_list[i]);
				}
			}

			if (routine != null)
			{
				routine_list.Add(routine);
				StartCoroutine(routine);
			}
		}
	}



	/// <summary>
	/// The whole body runs in one step and then yields once; the value read is overwritten, so only
	/// the comparison decides. With threshold 33 and GREATER_IS_TRUE, a meter of 40 sets true, 10
	/// sets false, and exactly 33 leaves the member unchanged.
	/// </summary>
	private IEnumerator ChangeBool(FieldInfo _myfieldinfo, Component _mono)
	{
		switch (bool_condition)
		{
			case BOOLCONDITION.GREATER_IS_TRUE:
			{
				if (bool_threshold < current_love_value)
				{
					bool current_value = (bool)_myfieldinfo.GetValue(_mono);
					current_value = true;
					_myfieldinfo.SetValue(_mono, current_value);
				}
				else if (bool_threshold > current_love_value)
				{
					bool current_value = (bool)_myfieldinfo.GetValue(_mono);
					current_value = false;
					_myfieldinfo.SetValue(_mono, current_value);
				}
				break;
			}
			
			case BOOLCONDITION.SMALLER_IS_TRUE:
			{
				if (bool_threshold < current_love_value)
				{
					bool current_value = (bool)_myfieldinfo.GetValue(_mono);
					current_value = false;
					_myfieldinfo.SetValue(_mono, current_value);
				}
				else if (bool_threshold > current_love_value)
				{
					bool current_value = (bool)_myfieldinfo.GetValue(_mono);
					current_value = true;
					_myfieldinfo.SetValue(_mono, current_value);
				}
				break;
			}
		}
		yield return null;
	}

	/// <summary>
	/// Same rule through the property accessors; the null argument is the index list of a
	/// non-indexed property.
	/// </summary>
	private IEnumerator ChangeBool(PropertyInfo _myfieldinfo, Component _mono)
	{
		switch (bool_condition)
		{
			case BOOLCONDITION.GREATER_IS_TRUE:
			{
				if (bool_threshold < current_love_value)
				{
					bool current_value = (bool)_myfieldinfo.GetValue(_mono, null);
					current_value = true;
					_myfieldinfo.SetValue(_mono, current_value, null);
				}
				else if (bool_threshold > current_love_value)
				{
					bool current_value = (bool)_myfieldinfo.GetValue(_mono, null);
					current_value = false;
					_myfieldinfo.SetValue(_mono, current_value, null);
				}
				break;
			}
			
			case BOOLCONDITION.SMALLER_IS_TRUE:
			{
				if (bool_threshold < current_love_value)
				{
					bool current_value = (bool)_myfieldinfo.GetValue(_mono, null);
					current_value = false;
					_myfieldinfo.SetValue(_mono, current_value, null);
				}
				else if (bool_threshold > current_love_value)
				{
					bool current_value = (bool)_myfieldinfo.GetValue(_mono, null);
					current_value = true;
					_myfieldinfo.SetValue(_mono, current_value, null);
				}
				break;
			}
		}
		yield return null;
	}

	/// <summary>
	/// Starts from the member's current value, so an interrupted lerp resumes there; time_passed
	/// grows by deltaTime / _time per frame, so _time 2 takes about two seconds, and the last write
	/// sets the exact target.
	/// </summary>
	private IEnumerator LerpMonobehaviourProperty(float _love_meter_value, float _time, FieldInfo _myfieldinfo, Component _mono)
	{
		float initial_value = (float)_myfieldinfo.GetValue(_mono);
		float current_value = initial_value;
		float time_passed = 0f;

		while (true)
		{
			time_passed += Time.deltaTime / _time;
			current_value = Mathf.Lerp(initial_value, _love_meter_value, time_passed);

			_myfieldinfo.SetValue(_mono, current_value);

			yield return null;

			if (time_passed >= 1f)
			{
				_myfieldinfo.SetValue(_mono, _love_meter_value);
				break;
			}

		}

	}

	private IEnumerator LerpMonobehaviourProperty(float _love_meter_value, float _time, PropertyInfo _myfieldinfo, Component _mono)
	{
		float initial_value = (float)_myfieldinfo.GetValue(_mono, null);
		float current_value = initial_value;
		float time_passed = 0f;
		
		while (true)
		{
			time_passed += Time.deltaTime / _time;
			current_value = Mathf.Lerp(initial_value, _love_meter_value, time_passed);
			
			_myfieldinfo.SetValue(_mono, current_value, null);
			
			yield return null;
			
			if (time_passed >= 1f)
			{
				_myfieldinfo.SetValue(_mono, _love_meter_value, null);
				break;
			}
			
		}
		
	}

}
