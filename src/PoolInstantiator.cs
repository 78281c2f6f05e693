/*
 * Registers itself with Singleton on Awake and clones prefabs for pools, optionally reparenting
 * the copy.
 */
using UnityEngine;

public class PoolInstantiator : MonoBehaviour
{
    private void Awake()
    {
        Singleton.Instance.PoolInstantiator = this;
    }

    public GameObject InstantiatePoolObject(GameObject _obj)
    {
        return Instantiate(_obj);
    }

    public GameObject InstantiatePoolObject(GameObject _obj, Transform _parent)
    {
        GameObject instantiated_object = Instantiate(_obj);

        // Setting parent keeps the clone's world position; a null parent leaves it at the scene
        // root.
        if (_parent != null)
        {
            instantiated_object.transform.parent = _parent;
        }

        return instantiated_object;
    }
}
