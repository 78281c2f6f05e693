/*
 * Spyglass tool: using it switches the character into the SPYGLASS state and starts the base
 * cooldown, while equipping and unequipping simply defer to the base equippable.
 */
using UnityEngine;

public class BESpyglass : BasicEquippableObject
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public override void Use()
	{
		// Using it while already in the spyglass state does nothing, so the cooldown is not
		// restarted.
		if (Singleton.Instance.CharacterManager.CharacterStateEnum != SCharacterBaseState.CHARACTER_STATE.SPYGLASS)
		{
			Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.SPYGLASS);
			base.Use();
		}
	}

	public override void OnEquipp(SEquipObjectManager _equip_from)
	{
		base.OnEquipp(_equip_from);
	}

	public override void OnUnEquipp(SEquipObjectManager _equip_from)
	{
		base.OnUnEquipp(_equip_from);
	}
}
