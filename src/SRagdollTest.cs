/*
 * Switches a character between animation and ragdoll physics. Parts add their colliders in Awake,
 * and Start applies the initial state. SetRagdoll(true) disables the Animator and makes the
 * colliders physical; false reverses this.
 */
using System.Collections.Generic;
using UnityEngine;

public class SRagdollTest : MonoBehaviour {

	List<Collider> collider_list = new List<Collider>();
	Animator player_animator;

	bool col_state;

	SCameraTarget ragdoll_target;

	public List<Collider> ColliderList {
		get {
			return collider_list;
		}
	}

	void Start () 
	{
		player_animator = GetComponent<Animator>();
		for (int i = 0; i < collider_list.Count; i++)
		{
			if(collider_list[i].GetComponent<SCameraTarget>() != null)
			{
				// If several colliders carry an SCameraTarget, the last one in the list is kept.
				ragdoll_target = collider_list[i].GetComponent<SCameraTarget>();
			}
		}

		SetRagdoll(col_state);
	}
	
	void Update () 
	{
		
	}

	public void SetRagdoll( bool _b )
	{
		player_animator.enabled = !_b;
		SetColliders(_b);
		col_state = !col_state;
	}

	public void SetColliders( bool _b )
	{
		for (int i = 0; i < collider_list.Count; i++)
		{
			collider_list[i].enabled = _b;
			// Every registered collider must have a Rigidbody, or this line throws.
			collider_list[i].GetComponent<Rigidbody>().isKinematic = !_b;
		}
	}
}
