/*
 * Base for placeable objects: there is no cooldown, it can always be used, and it is held by
 * default at the HEAVY_FRONT_BOTH bone. Equipping sets the passed equip manager to the PLACEABLE
 * state with the water-jet animator setup and shows the object as the placement ghost.
 * CustomPlacement and ReceiveInfoPlacement do nothing here.
 */
using UnityEngine;

public class BasicPlaceableObject : MonoBehaviour, IEquippable
{
	public GameObject prefab_to_place;

	[SerializeField]
	bool can_be_rotated = true;

	public bool CanBeRotated
	{
		get { return can_be_rotated; }
	}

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

	[SerializeField]
	protected TYPE_BONE_OBJECT type_bone_object = TYPE_BONE_OBJECT.HEAVY_FRONT_BOTH;

	public TYPE_BONE_OBJECT TypeBoneObject
	{
		get { return type_bone_object; }
	}

	public void ReceiveInfoPlacement(SObjectPlacement.CorrectPlace _placement)
	{

	}

	public bool CanUse()
	{
		return true;
	}

	/// <summary>
	/// BEFruit overrides this to use the global equip manager and the equip-object animator call
	/// instead of the water-jet one.
	/// </summary>
	public virtual void OnEquipp(SEquipObjectManager _equip_from)
	{
		_equip_from.ChangeToState(SCharacterEquipState.TYPE_EQUIPPED.PLACEABLE);
		_equip_from.SetAnimatorWaterjetEquip();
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
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public virtual void CustomPlacement(GameObject _obj) { }
}
