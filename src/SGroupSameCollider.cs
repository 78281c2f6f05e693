/*
 * Groups transforms under a layer mask. AddTransform always stores the transform but stores its
 * collider only when it has one, so the two lists can differ in length and their indexes need not
 * match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

[SerializeField]
public class SGroupSameCollider
{
    public LayerMask layer_group;
    public List<Collider> list_colliders = new List<Collider>();
    public List<Transform> list_transforms = new List<Transform>();

    public void AddTransform(Transform _transform)
    {
        list_transforms.Add(_transform);
        if (_transform.GetComponent<Collider>())
        {
            list_colliders.Add(_transform.GetComponent<Collider>());
        }
            
    }

}
