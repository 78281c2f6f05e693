/*
 * Pickup that gives the player a watering can: after the base interaction, a player with nothing
 * equipped is switched to the watering-can state and this object is destroyed.
 */
using UnityEngine;

public class SIOWaterCan : IOBasicObject {

	[SerializeField]
	public GameObject water_can_prefab;

	public override void Start()
	{
		base.Start();
	}

	public override void InteractWithPlayer(SCharacterManager _character)
	{
		base.InteractWithPlayer(_character);

		// A player who already has something equipped gets only the base interaction, and the
		// object stays.
		if(!Singleton.Instance.CharacterManager.EquipManager.HasObjectEquipped)
		{
			GetWaterCan();
		}
	}

	private void GetWaterCan()
	{
		Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.WATER_CAN);

		DestroyObject();
	}
}
