/*
 * At Start, gives every collider in the hierarchy that lacks a Rigidbody a kinematic Rigidbody
 * with gravity off. DeactivateColliders later sets the enabled flag of each of those colliders.
 */
using UnityEngine;

public class SDeactivateColliders : MonoBehaviour
{
    void Start()
    {
        CreateRigibody(transform);
    }

    void Update()
    {
        
    }
    /// <summary>
    /// Passing true enables the colliders and false disables them.
    /// </summary>
    public void DeactivateColliders(bool _value)
    {
        DeactivateRecursive(transform,_value);
    }

    void DeactivateRecursive(Transform _trans,bool _value)
    {
        // Only the first Collider on each transform is touched.
        if (_trans.GetComponent<Collider>())
            _trans.GetComponent<Collider>().enabled = _value;

        for (int i = 0; i < _trans.childCount; i++)
        {
            DeactivateRecursive(_trans.GetChild(i),_value);
        }
    }

    void CreateRigibody(Transform _trans)
    {
        if(_trans.GetComponent<Collider>() && !_trans.GetComponent<Rigidbody>())
        {
            Rigidbody _rigi = _trans.gameObject.AddComponent<Rigidbody>();
            _rigi.isKinematic = true;
            _rigi.useGravity = false;
        }

        for (int i = 0; i < _trans.childCount; i++)
        {
            CreateRigibody(_trans.GetChild(i));
        }
    }
}
