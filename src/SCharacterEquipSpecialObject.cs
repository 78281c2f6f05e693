/*
 * Equip state that reports SPECIAL through MyState, which the watering can state uses when it
 * hands the can to the equip manager; it adds no behaviour of its own.
 */
using UnityEngine;

public class SCharacterEquipSpecialObject : SCharacterEquipState
{
    public SCharacterEquipSpecialObject(SCharacterManager _character_manager, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller) : 
        base(_character_manager,_character_controller,_animator_manager,_camera_controller)
    { }

    #region Properties
    public override TYPE_EQUIPPED MyState
    {
        get
        {
            return TYPE_EQUIPPED.SPECIAL;
        }
    }

    #endregion
}
