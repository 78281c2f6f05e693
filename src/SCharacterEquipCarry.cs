/*
 * Equip state for carrying an object. Entering limits climb detection to low levels and starts a
 * CARRY ghost placement preview, and exiting undoes both, so every entry must be paired with an
 * exit for full climbing to return.
 */
using UnityEngine;

public class SCharacterEquipCarry : SCharacterEquipState
{
    public SCharacterEquipCarry(SCharacterManager _character_manager, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller) : 
        base(_character_manager,_character_controller,_animator_manager,_camera_controller)
    { }

    #region Properties
    public override TYPE_EQUIPPED MyState
    {
        get
        {
            return TYPE_EQUIPPED.CARRY;
        }
    }

    #endregion

    public override void OnEnterState()
    {
        CharacterController.LevelDetector.ModifyLevelscanClimb(SLevelDetector.LevelDetectedType.LOW);
        CharacterController.ObjectPlacement.GhostPlacement.StartPlacing(SGhostObjectPlacement.TYPE_GHOST.CARRY);
        base.OnEnterState();
    }

    public override void OnExitState() 
    {
        // Restores ALL levels so that climbing works again once nothing is carried.
        CharacterController.LevelDetector.ModifyLevelscanClimb(SLevelDetector.LevelDetectedType.ALL);
        CharacterController.ObjectPlacement.GhostPlacement.StopPlacing(true);
        base.OnExitState();
    }

    #region MonoBehaviour
    private void Start()
    {

    }

    private void Update()
    {}

    #endregion
}
