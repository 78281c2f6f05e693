/*
 * Registers this object's collider with the nearest SRagdollTest above it during Awake.
 */
using UnityEngine;

public class SRagdollComponent : MonoBehaviour {

	Collider my_collider;

	void Awake()
	{
		my_collider = GetComponent<Collider>();
		GetComponentInParent<SRagdollTest>().ColliderList.Add(my_collider);
	}
}
