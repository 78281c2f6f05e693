/*
 * Base for carried objects: there is no cooldown, it can always be used, and it defaults to the
 * right-hand bone. Equipping sets the passed equip manager to the CARRY state, updates its
 * animator and makes the held object the placement ghost. Placing it refreshes the pathfinding
 * graph at the player's position.
 */
using UnityEngine;

public class BasicCarriableObject : MonoBehaviour, IEquippable
{
	[SerializeField]
	bool can_be_rotated = true;
	public bool CanBeRotated
	{
		get { return can_be_rotated; }
	}
	/// <summary>
	/// Cooldown values are fixed at zero, and the setters discard whatever is assigned.
	/// </summary>
	public float ActualCooldown
	{
		get
		{
			return 0.0f;
		}
		set
		{
		}
	}

	public float TimeCooldown
	{
		get
		{
			return 0.0f;
		}
		set
		{

		}
	}

	/// <summary>
	/// Virtual, so subclasses can allow carrying in water; here it is false and assignments are
	/// ignored.
	/// </summary>
	public virtual bool CanCarryInWater
	{
		get
		{
			return false;
		}
		set
		{

		}
	}

	[SerializeField]
	TYPE_BONE_OBJECT type_bone_object = TYPE_BONE_OBJECT.RIGHT_HAND;

	public TYPE_BONE_OBJECT TypeBoneObject
	{
		get { return type_bone_object; }
	}

	public bool CanUse()
	{
		return true;
	}

	public virtual void OnEquipp(SEquipObjectManager _equip_from)
	{
		_equip_from.ChangeToState(SCharacterEquipState.TYPE_EQUIPPED.CARRY);
		_equip_from.SetAnimatorEquipObject();
		_equip_from.SetGhostAsObject();
	}

	public void OnFinishCooldown()
	{
	}

	public virtual void OnUnEquipp(SEquipObjectManager _equip_from)
	{
	}

	public virtual void Use()
	{
	}

	public virtual void CustomPlacement(GameObject _obj)
	{
		Singleton.Instance.AstarPathManager.UpdateGraphAtPlayerPos();
	}
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
