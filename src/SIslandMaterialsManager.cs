/*
 * Gives one island its own tinted copies of the materials that expose _R or _G colour properties.
 * It caches one clone per original material and can blend every cached clone toward new colours
 * over about one second. That blend runs as a coroutine on the linked MonoBehaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Rendering;

/// <summary>
/// Script that manage the materials of an object and their color
/// </summary>
public class SIslandMaterialsManager
{
	private ColorComplementary island_color;
	/// <summary>
	/// Maps each original shared material to its tinted clone. Initialize clears the map, and only
	/// clones in the map are affected by colour lerps.
	/// </summary>
	private Dictionary<Material,Material> dic_materials_used = new Dictionary<Material,Material>();
	/// <summary>
	/// Needed to start and stop coroutines. Initialize defaults it to null, so
	/// LerpMaterialsToNewColor requires a non-null value to have been passed.
	/// </summary>
	private MonoBehaviour island_linked;

	public SIslandMaterialsManager ()
	{
        RefreshDefaultMaterials();
	}

	private void RefreshDefaultMaterials()
	{
	}
	public int ReturnCountMaterials()
	{
		return dic_materials_used.Count;
	}

	public void Initialize(ref ColorComplementary _island_color, MonoBehaviour _island_linked = null)
	{
        
        island_linked = _island_linked;
		dic_materials_used.Clear();
		island_color = _island_color;
	}

	public void SetObjMaterials(GameObject _obj)
	{
		Renderer _obj_renderer = _obj.GetComponent<Renderer>();
		if(_obj_renderer != null)
		{
			Material[] _materials = _obj_renderer.sharedMaterials;
			Material[] _new_materials = new Material[_materials.Length];
			for(int i = 0; i < _materials.Length; i++)
			{
				if(_materials[i] != null)
				{
					_new_materials [i] = GetIslandMaterial(_materials[i]);
				}
			}
			// Writes back a new array. Null slots stay null, and materials without _R or _G are
			// kept as the same shared instances.
			_obj_renderer.sharedMaterials = _new_materials;
		}
	}

	/// <summary>
	/// Clones each qualifying material only once per Initialize and tints the clone with
	/// complementary colours 0 and 1. Later calls return the cached clone, while other materials
	/// are returned as they are.
	/// </summary>
	public Material GetIslandMaterial(Material _mat)
	{
		if(_mat.HasProperty("_R") || _mat.HasProperty("_G"))
		{
			if(dic_materials_used.ContainsKey(_mat))
			{}
			else
			{
				Material _new_mat = new Material (_mat);
				_new_mat.SetColor ("_R", island_color.GetComplementary (0));
				_new_mat.SetColor ("_G", island_color.GetComplementary (1));
				dic_materials_used.Add(_mat, _new_mat);
			}
			return dic_materials_used[_mat];
		}
		return _mat;
	}


    public void SetAsDefault(GameObject _obj)
    {
    }

    /// <summary>
    /// Holds the running blend, so a new request stops the previous one before starting its own.
    /// </summary>
    IEnumerator actual_rutine;
	public void LerpMaterialsToNewColor(Color _new_color_r, Color _new_color_g, UnityAction _callback = null)
	{
		if(actual_rutine != null)
		{
			island_linked.StopCoroutine (actual_rutine);
		}
		// The start colours come from island_color as set by Initialize. This method does not
		// change island_color.
		ColorComplementary _previous = island_color;
		actual_rutine = LerpToNewColor (_new_color_r, _new_color_g, _previous, _callback);
		island_linked.StartCoroutine (actual_rutine);
	}
	
	/// <summary>
	/// Time advances by Time.deltaTime each frame until it reaches 1, so the blend lasts about one
	/// second. At 60 fps that is roughly 60 steps of 0.0167. The callback runs only if the
	/// coroutine is not stopped first.
	/// </summary>
	IEnumerator LerpToNewColor(Color _new_r, Color _new_g, ColorComplementary _previous, UnityAction _callback = null)
	{
		float _actual_time = 0f;
		Color _color_prev_r = _previous.GetComplementary (0);
		Color _color_prev_g = _previous.GetComplementary (1);
		while(_actual_time < 1f)
		{
			foreach (KeyValuePair<Material,Material> kv in dic_materials_used)
			{
				kv.Value.SetColor ("_R", Color.Lerp(_color_prev_r, _new_r, _actual_time));
				kv.Value.SetColor ("_G", Color.Lerp(_color_prev_g, _new_g, _actual_time));
			}
			_actual_time += Time.deltaTime;
			yield return null;
		}
		if(_callback != null)
		{
			_callback ();
		}
	}
}
