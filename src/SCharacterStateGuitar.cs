/*
 * Guitar-playing mode in which the character can still walk at normal speed while guitar input is
 * forwarded to the guitar manager. Entry stops world interaction, equips the special slot, blends
 * in the Guitar layer and starts guitar mode, and exit undoes each of these and also clears both
 * movement blocks. The constructor subscribes to falling and ledge events for the object's whole
 * lifetime, so those handlers first check that GUITAR is the current state. The guitar, left pad,
 * B and cancel inputs return to NORMAL.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Guitar state.
/// </summary>
public class SCharacterStateGuitar : SCharacterState
{
    SFastClimbAimPull fast_climb_aim_pull;
    SLevelDetector level_detector;

    public SCharacterStateGuitar(
        SCharacterManager _character_manager_child,
        SCharacterController _character_controller,
        SAnimatorManager _animator_manager,
        SCameraController _camera_controller) : base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
        SLevelDetector level_detector = CharacterController.GetComponent<SLevelDetector>();
        if (level_detector != null)
            this.level_detector = level_detector;

        // The aim-pull component is looked up on the singleton's character controller, not on the
        // controller passed to this state.
        fast_climb_aim_pull = Singleton.Instance.CharacterController.GetComponentInChildren<SFastClimbAimPull>();
        CharacterController.OnFalling.AddListener(ChangeToFall);
        level_detector.OnLevelDetected.AddListener(AutomaticClimb);
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState
    {
        get
        {
            return SCharacterBaseState.CHARACTER_STATE.GUITAR;
        }
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        CameraController.AcceptCamLookDirOffset = false;
        Singleton.Instance.WorldInteraction.StopWorldInteraction();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
        CharacterController.ActivateGuitar( true );
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Guitar"], 1.0f, 0.2f);
        Singleton.Instance.CharacterManager.EquipManager.ChangeToState(SCharacterEquipState.TYPE_EQUIPPED.SPECIAL);
        Singleton.Instance.GuitarManager.EnterGuitarMode();

        // Speed 4.0 with multiplier 1.0 matches NORMAL's walking values, so movement feels the
        // same with the guitar out.
        CharacterController.AccelerationActivated = true;
        CharacterController.Speed = 4.0f;
        CharacterController.SpeedAnimationMultiplier = 1.0f;
    }

    public override void OnExitState()
    {
        base.OnExitState();
        CameraController.AcceptCamLookDirOffset = true;
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Guitar"], 0.0f, 0.2f);
        Singleton.Instance.CharacterManager.EquipManager.ChangeToState(SCharacterEquipState.TYPE_EQUIPPED.NONE);
        CharacterController.ActivateGuitar( false );
        Singleton.Instance.WorldInteraction.StartWorldInteraction();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
        // Exit clears both movement blocks even though entry does not set them.
        CharacterManager.IsMovementBlocked = false;
        CameraController.BlockCharMovement = false;
        Singleton.Instance.GuitarManager.ExitGuitarMode();
        CharacterController.AccelerationActivated = false;
    }

    public override void StateUpdate()
    {
        base.StateUpdate();
        // Fall and ledge detection keep running while walking, so OnFalling and OnLevelDetected
        // can still fire during this state.
        CharacterController.FallingRaycast(false);
        level_detector.UpdateClimbPositions();
    }

    public override void StateFixedUpdate()
    {
        CharacterController.MovePosition();
        CharacterController.SteeringRotation();
    }

    void ChangeToFall()
    {
        // This listener stays registered in every state, so it only acts while this is the active
        // state.
        if ( CharacterManager.ActualState.MyState == MyState)
        {
            CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.FALL);
        }
    }

    public override void LeftPadDown()
    {
        CharacterManager.ChangeToState( SCharacterBaseState.CHARACTER_STATE.NORMAL );
    }

    public override void KeyboardGuitar()
    {
        base.KeyboardGuitar();
        CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
    }

    public override void RightTriggerDown()
    {
        base.RightTriggerDown();
        Singleton.Instance.GuitarManager.OnInputTriggerRightDown();
    }

    public override void RightTriggerUp()
    {
        base.RightTriggerUp();
        Singleton.Instance.GuitarManager.OnInputTriggerRightUp();
    }

    /// <summary>
    /// The keyboard variants forward to the guitar manager without calling the base handlers.
    /// </summary>
    public override void KeyboardSecondaryClickDown()
    {
        Singleton.Instance.GuitarManager.OnInputTriggerRightDown();
    }

	public override void KeyboardSecondaryClickUp()
    {
        Singleton.Instance.GuitarManager.OnInputTriggerRightUp();
    }

    public override void ButtonB()
    {
        base.ButtonB();
        CharacterManager.ChangeToState( SCharacterBaseState.CHARACTER_STATE.NORMAL );
    }

    public override void KeyboardCancel()
    {
        base.KeyboardCancel();
        CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
    }

    public void AutomaticClimb()
    {
		// Only a LOW ledge triggers a fast climb here; HIGH is ignored, unlike NORMAL, which
		// climbs both.
		if( CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.GUITAR )
		{
            if ( CharacterController.ReturnLevelDetected() == SLevelDetector.LevelDetectedType.LOW )
            {
                fast_climb_aim_pull.DoFastClimb();
            }
		}
    }
}
