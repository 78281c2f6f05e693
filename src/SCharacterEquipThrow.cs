/*
 * Equip state for a throwable item that only reports THROW through MyState; its inputs and update
 * hooks are the inherited ones, such as ButtonB unequipping the held object.
 */
using UnityEngine;

public class SCharacterEquipThrow : SCharacterEquipState
{
    public SCharacterEquipThrow(SCharacterManager _character_manager, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller) : 
        base(_character_manager,_character_controller,_animator_manager,_camera_controller)
    { }

    #region Properties
    public override TYPE_EQUIPPED MyState
    {
        get
        {
            return TYPE_EQUIPPED.THROW;
        }
    }

    #endregion

    #region MonoBehaviour
    private void Start()
    {
    }

    private void Update()
    {        
    }

    #endregion
}
