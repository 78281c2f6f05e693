/*
 * Base for usable tools with a cooldown after each use. Use disables further use, loads
 * ActualCooldown from TimeCooldown and starts a coroutine that subtracts the frame time each
 * frame. When the value reaches zero or below, OnFinishCooldown re-enables use, and CanUse reports
 * that flag. Equipping goes through the global character manager's equip manager rather than the
 * one passed in.
 */
using System.Collections;
using UnityEngine;

public class BasicEquippableObject : MonoBehaviour, IEquippable
{
	private IEnumerator cooldown_rutine = null;

	[SerializeField]
	private float time_cooldown = 0.0f;
	public float TimeCooldown
	{
		get
		{
			return time_cooldown;
		}
		set
		{
			time_cooldown = value;
		}
	}

	private float actual_cooldown = 0.0f;
	public float ActualCooldown
	{
		get
		{
			return actual_cooldown;
		}
		set
		{
			actual_cooldown = value;
		}
	}

	public bool can_use = true;

	[SerializeField]
	private TYPE_BONE_OBJECT type_bone_object = TYPE_BONE_OBJECT.RIGHT_HAND;

	public TYPE_BONE_OBJECT TypeBoneObject
	{
		get { return type_bone_object; }
	}

	public bool CanBeRotated
	{
		get
		{
			return false;
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public virtual void OnEquipp(SEquipObjectManager _equip_from)
	{
		Singleton.Instance.CharacterManager.EquipManager.SetAnimatorEquipObject();
		Singleton.Instance.CharacterManager.EquipManager.ChangeToState(SCharacterEquipState.TYPE_EQUIPPED.BASIC_OBJECT);
	}

	public virtual void OnUnEquipp(SEquipObjectManager _equip_from)
	{

	}

	/// <summary>
	/// Called when using the object with the joypad. Must call CoolDownRutine.
	/// </summary>
	public virtual void Use()
	{
		// An active countdown is stopped before a new one starts, so only one coroutine ever
		// counts down.
		if (cooldown_rutine != null) { StopCoroutine(cooldown_rutine); }
		can_use = false;
		actual_cooldown = TimeCooldown;
		cooldown_rutine = CoolDownRutine();
		StartCoroutine(cooldown_rutine);
	}

	public bool CanUse()
	{
		return can_use;
	}

	/// <summary>
	/// Overrides must set can_use or call this base, or the object stays unusable after its first
	/// cooldown.
	/// </summary>
	public virtual void OnFinishCooldown()
	{
		can_use = true;
	}

	/// <summary>
	/// Rutine to refresh the objects cooldown
	/// </summary>
	private IEnumerator CoolDownRutine()
	{
		while (true)
		{
			ActualCooldown -= Time.deltaTime;
			if (ActualCooldown <= 0.0f) { OnFinishCooldown(); break; }
			yield return null;
		}
	}

	public virtual void CustomPlacement(GameObject _obj)
	{
		Debug.Log("Basic equipable Custom Placement refresh path");
		Singleton.Instance.AstarPathManager.UpdateGraphAtPlayerPos();
	}
}
