/*
 * Keeps a serialized list of MyVar entries, each naming a field, a property or a material index on
 * a component, and returns views of it as arrays. AddVariable appends the component and an entry;
 * GetVarList and GetPropertyList return the entries of one kind, while GetComponentList and
 * GetVars keep every entry in order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

[System.Serializable]
public class SPropertiesAffectedByLoveMeter : MonoBehaviour {

	[SerializeField]
	public List<Component> components_selected ;

	[SerializeField]
	public List<MyVar> var_list ;

	public bool test_bool;

	void Start () {

	}
	
	void Update () {
	
	}


	
	
	/// <summary>
	/// Stops when current_value reaches _max, not when the factor reaches 1, and then writes _max
	/// exactly.
	/// </summary>
	private IEnumerator LerpShaderValue(float _max, float _time, string _shader_keyword, Material _mat)
	{
		float initial_value = _mat.GetFloat(_shader_keyword);
		float current_value = initial_value;
		float time_passed = 0f;
		
		
		while (true)
		{
			time_passed += Time.deltaTime / _time;
			current_value = Mathf.Lerp(initial_value, _max, time_passed);
			
			_mat.SetFloat(_shader_keyword, current_value);
			
			yield return null;
			
			
			
			if (current_value >= _max)
			{
				_mat.SetFloat(_shader_keyword, _max);
				break;
			}
			
		}
	}

	public void AddVariable (Component _my_comp, FieldInfo _var = null, PropertyInfo _prop = null, int _mat_index = -1)
	{
		// A null or empty list is replaced, and a filled one is appended to.
		if (var_list == null || var_list.Count == 0)
		{
			var_list = new List<MyVar>();
		}
		if (components_selected == null || components_selected.Count == 0)
		{
			components_selected = new List<Component>();
		}

		// Added before the entry is built, so it grows even when the error branch returns without
		// an entry.
		components_selected.Add(_my_comp);

		MyVar new_var ;

		// A field wins over a property, which wins over a material index; the default of -1 means
		// no index.
		if (_var != null)
		{
			new_var = new MyVar(_var, _my_comp);
		}
		else if (_prop != null)
		{
			new_var = new MyVar(_prop, _my_comp);
		}
		else if (_mat_index >= 0)
		{
			new_var = new MyVar(_my_comp, _mat_index);
		}
		else
		{
			Debug.LogError("Error setting Variable on PropertiesAffectedByLoveMeter Script");
			return;
		}
		var_list.Add(new_var);
	}


	private void DoLerp()
	{
	}

	/// <summary>
	/// Two passes, counting and then filling, that return the names of field entries in list order.
	/// </summary>
	public string[] GetVarList()
	{
		int size = 0;
		
		for (int i = 0; i < var_list.Count; i++)
		{
			if (var_list[i].var != null)
			{
				size += 1;
			}
		}
		
		string[] string_list = new string[size];
		
		size = 0;
		for (int i = 0; i < var_list.Count; i++)
		{
			if (var_list[i].var != null)
			{
				string_list[size] = var_list[i].var;
				size += 1;
			}
		}
		
		return string_list;
	}



	public string[] GetPropertyList()
	{
		int size = 0;
		
		for (int i = 0; i < var_list.Count; i++)
		{
			if (var_list[i].prop != null)
			{
				size += 1;
			}
		}
		
		string[] string_list = new string[size];
		
		size = 0;
		for (int i = 0; i < var_list.Count; i++)
		{
			if (var_list[i].prop != null)
			{
				string_list[size] = var_list[i].prop;
				size += 1;
			}
		}
		
		return string_list;
	}

	/// <summary>
	/// One slot per entry of any kind, so indices match GetVars but not GetVarList or
	/// GetPropertyList.
	/// </summary>
	public Component[] GetComponentList()
	{
		Component[] list = new Component[var_list.Count];

		for (int i = 0; i < var_list.Count; i++)
		{
			list[i] = var_list[i].my_component;
		}
		return list;
	}

	
	public MyVar[] GetVars(){
		return var_list.ToArray();
	}

	
}

[System.Serializable]
public class MyVar{
	
	[SerializeField]
	public string var;
	
	[SerializeField]
	public string prop;
	
	[SerializeField]
	public Component my_component;
	
	[SerializeField]
	public int index_mat;
	
	[SerializeField]
	public string shader_keyword;

	
	
	public MyVar (FieldInfo _myvar, Component _comp)
	{
		var = string.Empty;
		var = _myvar.Name;
		
		my_component = _comp;

		// -1 marks an entry that does not refer to a material.
		index_mat = -1;
	}

	public MyVar (PropertyInfo _mprop, Component _comp)
	{
		prop= _mprop.Name;
		
		my_component = _comp;
		
		index_mat = -1;
	}

	public MyVar (Component _comp, int _mat_index)
	{
		my_component = _comp;
		index_mat = _mat_index;
	}
	
}
