/*
 * Keeps a list of pooled components and hands out free ones. Add and AddRange register items as
 * free, InstantiateObject and InstantiateObjectByGameobject restart the first free match in list
 * order and return it, and FreeAll returns every item to the free state. The retrieval methods
 * create and destroy nothing, and ClearAll only drops the references.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager<T> where T : MonoBehaviour, IPooleableObject
{
    private List<T> list_pooleable_objects = new List<T>();

    public void Add(T _item)
    {
        // Stripping "(Clone)" lets copies match the prefab name that InstantiateObjectByGameobject
        // compares against.
        _item.name = _item.name.Replace("(Clone)", string.Empty);
        // For BasicPooleableObject items, marking them free also deactivates them, so registered
        // items start hidden.
        _item.IsFree = true;
        list_pooleable_objects.Add(_item);
    }

    public void AddRange(T _item, int _size, Transform _parent = null)
    {
        for (int i = 0; i < _size; i++)
        {
            // Each entry is a new copy of _item under _parent, registered as free.
            Add(Object.Instantiate(_item, _parent));
        }
    }

    public int Count
    {
        get 
        {
            return list_pooleable_objects.Count;
        }
    }

    public T GetItem(int _index)
    {
        if (_index >= 0 && _index < list_pooleable_objects.Count)
        {
            return list_pooleable_objects[_index];
        }
        // An out-of-range index gives default(T), which is null for these component types.
        return default(T);
    }

    public void ClearAll()
    {
        list_pooleable_objects.Clear();
    }

    public void FreeAll()
    {
        for (int i = 0; i < list_pooleable_objects.Count; i++)
        {
            if (list_pooleable_objects[i].IsFree == false)
            {
                list_pooleable_objects[i].IsFree = true;
            }
        }
    }

    public bool IsFreeAtIndex(int _index)
    {
        if (_index >= 0 && _index < list_pooleable_objects.Count)
        {
            return list_pooleable_objects[_index].IsFree;
        }

        return false;
    }

    public T InstantiateObject()
    {
        return InstantiateObject(Vector3.zero, Quaternion.identity);
    }

    public T InstantiateObject(Vector3 _pos, Quaternion _rot)
    {
        for (int i = 0; i < list_pooleable_objects.Count; i++)
        {
            if (list_pooleable_objects[i].IsFree == true)
            {
                // The item keeps its current local scale; only position and rotation come from the
                // caller.
                list_pooleable_objects[i].Restart(_pos, _rot, list_pooleable_objects[i].transform.localScale);
                return list_pooleable_objects[i];
            }
        }

        // When every item is busy, the first item is restarted and returned even though it is in
        // use, so its earlier placement is lost.
        list_pooleable_objects[0].Restart(_pos, _rot, list_pooleable_objects[0].transform.localScale);
        return list_pooleable_objects[0];
    }

    public T InstantiateObjectByGameobject(Vector3 _pos, Quaternion _rot, GameObject _go = null)
    {
        if (_go != null)
        {
            for (int i = 0; i < list_pooleable_objects.Count; i++)
            {
                if (_go != null)
                {
                    if (list_pooleable_objects[i].name == _go.name)
                    {
                        if (list_pooleable_objects[i].IsFree == true)
                        {
                            list_pooleable_objects[i].Restart(_pos, _rot, list_pooleable_objects[i].transform.localScale);

                            return list_pooleable_objects[i];
                        }
                    }
                }
            }
        }
        else
        {
            return InstantiateObject(_pos, _rot);
        }
        // With no free match, an item is restarted as InstantiateObject gives one.
        return InstantiateObject(_pos, _rot);
    }

}
