/*
 * Equip state for a placeable object. On entry it limits climb detection to low levels, switches
 * the object placement component on and starts a PLACEABLE ghost preview. On exit it reverses the
 * same three settings, and StateUpdate only defers to the base.
 */
using UnityEngine;

public class SCharacterEquipElevatorPlace : SCharacterEquipState
{
	private SGhostObjectPlacement ghost_placement;

	public SCharacterEquipElevatorPlace(SCharacterManager _character_manager, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller) : 
	base(_character_manager,_character_controller,_animator_manager,_camera_controller)
	{ }

    #region Properties
    public override TYPE_EQUIPPED MyState
    {
        get
        {
            return TYPE_EQUIPPED.PLACEABLE;
        }
    }

    #endregion

    public override void OnEnterState()
    {
        CharacterController.LevelDetector.ModifyLevelscanClimb(SLevelDetector.LevelDetectedType.LOW);
        CharacterController.ObjectPlacement.Active = true;
        CharacterController.ObjectPlacement.GhostPlacement.StartPlacing(SGhostObjectPlacement.TYPE_GHOST.PLACEABLE);
        base.OnEnterState();
    }

	public override void OnExitState() 
	{
        // Exit reverses entry in the same order: it restores ALL climb levels and turns placement
        // off before the ghost preview is stopped, so the two methods should be changed together.
        CharacterController.LevelDetector.ModifyLevelscanClimb(SLevelDetector.LevelDetectedType.ALL);
        CharacterController.ObjectPlacement.Active = false;
        CharacterController.ObjectPlacement.GhostPlacement.StopPlacing(true);
		base.OnExitState();
	}

	public override void StateUpdate ()
	{
		base.StateUpdate ();
	}

    #region MonoBehaviour
    private void Start()
    {

    }

    private void Update()
    {}

    #endregion
}
