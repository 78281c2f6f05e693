/*
 * Equip state for a basic held object; it keeps the inherited behaviour and only reports
 * BASIC_OBJECT through its MyState override, so equip code can tell which kind of item is held.
 */
using UnityEngine;

public class SCharacterEquipBasicObject : SCharacterEquipState
{
    public SCharacterEquipBasicObject(SCharacterManager _character_manager, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller) : 
        base(_character_manager,_character_controller,_animator_manager,_camera_controller)
    { }

    #region Properties
    public override TYPE_EQUIPPED MyState
    {
        get
        {
            return TYPE_EQUIPPED.BASIC_OBJECT;
        }
    }

    #endregion

    #region MonoBehaviour
    private void Start()
    {

    }

    private void Update()
    {}

    #endregion
}
