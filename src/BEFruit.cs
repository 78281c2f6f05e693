using UnityEngine;

public class BEFruit : BasicPlaceableObject
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public override void OnEquipp(SEquipObjectManager _equip_from)
	{
		// Fruit is held in the placeable state but uses the basic equip animator instead of the
		// base class's waterjet setup.
		Singleton.Instance.CharacterManager.EquipManager.ChangeToState(SCharacterEquipState.TYPE_EQUIPPED.PLACEABLE);
		Singleton.Instance.CharacterManager.EquipManager.SetAnimatorEquipObject();
	}

	public override void OnUnEquipp(SEquipObjectManager _equip_from)
	{
		base.OnUnEquipp(_equip_from);
	}
}
