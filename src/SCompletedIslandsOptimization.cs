/*
 * Gathers finished islands and prepares them for static batching. It first swaps each renderer's
 * materials for one shared instance per material name, then combines every active object under all
 * registered islands beneath this object. Objects carrying SIgnoreStaticBatch and inactive ones
 * are skipped along with their whole subtrees. Both the island list and the material registry
 * persist until ResetOptimization clears them.
 */
using UnityEngine;
using System.Collections.Generic;

public class SCompletedIslandsOptimization : MonoBehaviour {

    private List<Material> list_completed_islands_materials = new List<Material>();
    private List<GameObject> list_all_gameobjects = new List<GameObject>();
    private List<SIslandLogic> list_islands_completed = new List<SIslandLogic>();
    private void Awake()
    {
        // Registers this component in Singleton on Awake, so other code reaches it through
        // Singleton.Instance once the object has woken.
        Singleton.Instance.CompletedIslandsOptimization = this;
    }

    public void ResetOptimization()
    {
        list_completed_islands_materials.Clear();
        list_all_gameobjects.Clear();
        list_islands_completed.Clear();
    }
    /// <summary>
    /// An island is added only once. Materials are swapped before batching so that renderers share
    /// the same instances when they are combined.
    /// </summary>
    public void AddIslandAsCompleted(Transform _trans_island)
    {
        Debug.Log("Island completed and ready to be added to optimize " + _trans_island.name);
        if(!list_islands_completed.Contains(_trans_island.GetComponent<SIslandLogic>()))
        {
            list_islands_completed.Add(_trans_island.GetComponent<SIslandLogic>());
        }
        SetRenderer(_trans_island);
        SetCompletedIslandsAsStatic();
    }

    /// <summary>
    /// Rebuilds the object list from every completed island on each call, so earlier islands are
    /// combined again along with the new one. The list is cleared afterwards.
    /// </summary>
    private void SetCompletedIslandsAsStatic()
    {
        list_all_gameobjects.Clear();
        for(int i=0; i<list_islands_completed.Count; i++)
        {
            RecursiveAddObjectToStatic(list_islands_completed[i].transform, ref list_all_gameobjects);
        }
        StaticBatchingUtility.Combine(list_all_gameobjects.ToArray(), this.gameObject);

        list_all_gameobjects.Clear();
    }

    /// <summary>
    /// Stops at inactive or SIgnoreStaticBatch objects without visiting their children. It adds to
    /// the field list, which is the same list passed in by the only caller.
    /// </summary>
    private void RecursiveAddObjectToStatic(Transform _trans, ref List<GameObject> _list_gameobjects)
    {
        if (!_trans.gameObject.activeInHierarchy)
        {
            return;
        }

        if(_trans.GetComponent<SIgnoreStaticBatch>() != null)
        {
            return;
        }
        list_all_gameobjects.Add(_trans.gameObject);
        for (int i = 0; i < _trans.childCount; i++)
        {
            RecursiveAddObjectToStatic(_trans.GetChild(i), ref _list_gameobjects);
        }
    }
    /// <summary>
    /// Uses the same pruning rules as RecursiveAddObjectToStatic, so only renderers that will be
    /// batched get their materials swapped.
    /// </summary>
    private void SetRenderer(Transform _transform)
    {
        if(!_transform.gameObject.activeInHierarchy)
        {
            return;
        }

        if (_transform.GetComponent<SIgnoreStaticBatch>() != null)
        {
            return;
        }
		Renderer _rend = _transform.GetComponent<Renderer> ();
		if(_rend != null)
        {
			SetMaterialAsCompletedIslands(_rend);
        }

        for(int i=0; i<_transform.childCount; i++)
        {
            SetRenderer(_transform.GetChild(i));
        }
    }
	/// <summary>
	/// The replacement array keeps the original length, and null slots stay null.
	/// </summary>
	public void SetMaterialAsCompletedIslands(Renderer _obj_renderer)
	{
		if(_obj_renderer != null)
		{
			if (!list_all_gameobjects.Contains (_obj_renderer.gameObject))
           {
                list_all_gameobjects.Add (_obj_renderer.gameObject);
           }
			Material[] _materials = _obj_renderer.sharedMaterials;
			Material[] _new_materials = new Material[_materials.Length];
			for(int i = 0; i < _materials.Length; i++)
			{
				if(_materials[i] != null)
				{
					_new_materials [i] = GetIslandMaterial(_materials[i]);
				}
			}
			_obj_renderer.sharedMaterials = _new_materials;
		}
	}
	/// <summary>
	/// Matches by name with a linear search. The first material seen with a name becomes the shared
	/// one. For example, if two islands each bring their own material named "Ground", the second
	/// island receives the first island's instance. An unseen name is registered and returned
	/// unchanged.
	/// </summary>
	public Material GetIslandMaterial(Material _mat)
	{
		for (int i = 0; i < list_completed_islands_materials.Count; i++) 
		{
			if(list_completed_islands_materials[i].name == _mat.name)
			{
				return list_completed_islands_materials[i];
			}
		}
		list_completed_islands_materials.Add (_mat);
		return _mat;
	}
}
