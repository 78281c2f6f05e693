/*
 * Base for the equipped-item states: it adds the TYPE_EQUIPPED kinds and a MyState reporting one
 * of them, while input hooks come unchanged from the character base state.
 */
using UnityEngine;

public class SCharacterEquipState : SCharacterBaseState
{
    public enum TYPE_EQUIPPED
    {
        NONE,
        WAVE,
        THROW,
        CARRY,
        BOW,
        PLACEABLE,
        BASIC_OBJECT,
        HOSE_PLANT,
        SPECIAL
    }

    /// <summary>
    /// Zero maps to NONE, so a plain instance reports NONE.
    /// </summary>
    private TYPE_EQUIPPED my_state = 0;

    #region Constructor

    public SCharacterEquipState(SCharacterManager _character_manager, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager, _character_controller, _animator_manager, _camera_controller)
    { }

    #endregion



    #region Properties

    /// <summary>
    /// Declares a new MyState that hides the CHARACTER_STATE one, so references typed as
    /// SCharacterBaseState still read the inherited value.
    /// </summary>
    public virtual TYPE_EQUIPPED MyState
    {
        get
        {
            return my_state;
        }
    }
    #endregion
    #region MonoBehaviour
    private void Start()
    {

    }

    private void Update()
    { }

    #endregion
}
