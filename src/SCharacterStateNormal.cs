/*
 * Default on-foot state from which most other character states are entered. Each frame it updates
 * facing, checks for falls and scans for ledges, and each fixed step it moves and steers. Button
 * and keyboard handlers share private helpers that check inventory, the equipped object and
 * grounding before changing state. Ledge and fall events are subscribed once in the constructor
 * and guard on the current state, while the sprint-release listener is added on entry and removed
 * on exit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// Normal State.
/// </summary>
public class SCharacterStateNormal : SCharacterState
{
    IEnumerator actual_countdown;
    SLevelDetector level_detector;


    public SCharacterStateNormal(
        SCharacterManager _character_manager_child,
        SCharacterController _character_controller,
        SAnimatorManager _animator_manager,
        SCameraController _camera_controller) : base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
        SLevelDetector  level_detector = CharacterController.GetComponent<SLevelDetector>();
        if( level_detector != null )
            this.level_detector = level_detector;

        // These listeners stay registered for the object's lifetime, across all states.
        level_detector.OnLevelDetected.AddListener( AutomaticClimb );
        CharacterController.OnFalling.AddListener( ChangeToFall );
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState
    {
        get
        {
            return SCharacterBaseState.CHARACTER_STATE.NORMAL;
        }
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        CharacterManager.SetCharacterColliders( true );
        CharacterController.UseGravity( true );
        // The high-ledge threshold is set back to 1.25 each time NORMAL is entered.
        CharacterController.LevelDetector.HighHeight = 1.25f;
        CharacterController.ResetCurrent();
        CharacterController.SpeedAnimationMultiplier = 1.0f;
        // The speed depends on the buttons already held on entry: trigger up gives 4.0/1.0,
        // trigger held gives sprint 6.0/1.15, and trigger plus Ctrl gives 1.5/1.0.
        if (CharacterManager.RightTriggerPressed == false)
        {
            CharacterController.Speed = 4.0f;
            CharacterController.SpeedAnimationMultiplier = 1.0f;
        }
        else
        {
            CharacterController.Speed = 6.0f;
            CharacterController.SpeedAnimationMultiplier = 1.15f;

            //For slow walk for debugging, use with CTRL
            if (CharacterManager.CtrlPressed)
            {
                CharacterController.Speed = 1.5f;
                CharacterController.SpeedAnimationMultiplier = 1.0f;
            }
        }

        CharacterController.AccelerationActivated = true;
        // The listener is added on every entry and removed in OnExitState; without the removal,
        // repeated entries would stack duplicate listeners.
        Singleton.Instance.InputManager.OnSendInput.AddListener(KeepListeningRightTrigger);
    }

    public override void StateUpdate()
    {
        CharacterController.UpdateForwardVector();
        CharacterController.FallingRaycast( false );
        level_detector.UpdateClimbPositions();
		level_detector.StateUpdate();
    }

    public override void StateFixedUpdate()
    {
        CharacterController.MovePosition();
        CharacterController.SteeringRotation();
    }

    public override void OnExitState()
    {
        base.OnExitState();
        CharacterController.AccelerationActivated = false;
        Singleton.Instance.InputManager.OnSendInput.RemoveListener(KeepListeningRightTrigger);
    }
    public override void ButtonA()
    {
        DoInteraction();
    }
    public override void KeyboardClick()
    {
        DoInteraction();
    }

    /// <summary>
    /// Only the main character interacts. An interactable target takes priority, and otherwise an
    /// equipped object other than the bow is put down. With nothing to interact with and nothing
    /// equipped, or with the bow equipped, the press does nothing.
    /// </summary>
    void DoInteraction()
    {
        if (CharacterManager.IsMainCharacter == true)
        {
            if (CharacterManager.WorldInteraction.HasSomethingToInteract())
            {
                CharacterManager.WorldInteraction.Interact();
            }
            else
            {
                if (CharacterManager.EquipManager.HasObjectEquipped && CharacterManager.EquipManager.CharacterStateEnum != SCharacterEquipState.TYPE_EQUIPPED.BOW)
                {
                    CharacterManager.EquipManager.PlaceAndUnequipObject();
                }
            }
        }
    }

    /// <summary>
    /// With free hands, X opens the parachute if it is owned, and otherwise waves when mirror mode
    /// is on. With an object held, X rotates that object horizontally instead.
    /// </summary>
    public override void ButtonX()
    {
        if (CharacterManager.IsMainCharacter == true)
        {
            if (CharacterManager.EquipManager.HasObjectEquipped == false)
            {
                if (Singleton.Instance.InventoryManager.HasParachuteInInventory)
                {
                    CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.PARACHUTE);
                }
                else if ( Singleton.Instance.MirrorManager.IsInMirrorMode )
                {
                    Singleton.Instance.MirrorManager.DoWaveAnimation();
                }
            }
            else
            {
                CharacterManager.EquipManager.RotateObjectHorizontal();
            }
        }
    }
    public override void KeyboardWaveMirror()
    {
        base.KeyboardWaveMirror();
        if (CharacterManager.IsMainCharacter == true)
        {
            if (CharacterManager.EquipManager.HasObjectEquipped == false && Singleton.Instance.MirrorManager.IsInMirrorMode)
            {
                Singleton.Instance.MirrorManager.DoWaveAnimation();
            }
        }
    }

    /// <summary>
    /// Unlike ButtonX, this key path has no main-character check and never waves.
    /// </summary>
    public override void KeyboardParachute()
    {
        if (CharacterManager.EquipManager.HasObjectEquipped == false)
        {
            if (Singleton.Instance.InventoryManager.HasParachuteInInventory)
            {
                CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.PARACHUTE);
            }
        }
    }

    public override void KeyboardRotateAsButtonX()
    {
        if (CharacterManager.EquipManager.HasObjectEquipped)
        {
            CharacterManager.EquipManager.RotateObjectHorizontal();
        }
    }

    public override void KeyboardRotateAsButtonY()
    {
        if (CharacterManager.EquipManager.HasObjectEquipped)
        {
            CharacterManager.EquipManager.RotateObjectVertical();
        }
    }

    public override void ButtonY()
    {
        if ( CharacterManager.IsMainCharacter == true)
        {
            if (CharacterManager.EquipManager.HasObjectEquipped == false)
            {
                // The inventory opens only on the ground; KeyboardInventory below does not check
                // grounding.
                if (CharacterController.IsOnGround())
                {
                    // This is a game-level change made through the global state machine, not a
                    // character state change.
                    Singleton.Instance.StateMachine.ChangeState(GAME_STATE.INVENTORY);
                }
            }
            else
            {
                CharacterManager.EquipManager.RotateObjectVertical();
            }
        }
    }
    public override void KeyboardInventory()
    {
        if (CharacterManager.EquipManager.HasObjectEquipped == false)
        {
            Singleton.Instance.StateMachine.ChangeState(GAME_STATE.INVENTORY);
        }
    }

    public override void LeftTriggerDown()
    {
        EnterPullState();
    }

    public override void KeyboardSecondaryClickDown()
    {
        EnterPullState();
    }

    /// <summary>
    /// Pulling needs the stick in inventory, free hands and ground contact; if any check fails, the
    /// input is ignored.
    /// </summary>
    void EnterPullState()
    {
        if (Singleton.Instance.InventoryManager.HasStickInInventory)
        {
            if (CharacterManager.EquipManager.HasObjectEquipped == false)
            {
                if (CharacterController.IsOnGround())
                {
                    CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.PULL_OBJECTS);
                }
            }
        }
    }

    public override void RightTriggerDown()
    {
        DoSprint();
    }

    public override void KeyboardSprintDown()
    {
        DoSprint();
    }

    /// <summary>
    /// Sprint and release only set the speed pair; they do not check grounding or equipment.
    /// </summary>
    void DoSprint()
    {
        CharacterController.Speed = 6.0f;
        CharacterController.SpeedAnimationMultiplier = 1.15f;
    }

    void DoSlowWalk()
    {
        CharacterController.Speed = 1.5f;
        CharacterController.SpeedAnimationMultiplier = 1.0f;
    }

    public override void RightTriggerUp()
    {
        ReleaseSprint();
    }

    public override void KeyboardSprintUp()
    {
        ReleaseSprint();
    }

    void ReleaseSprint()
    {
        CharacterController.Speed = 4.0f;
        CharacterController.SpeedAnimationMultiplier = 1.0f;
    }

    /// <summary>
    /// Receives every input name that the input manager broadcasts and releases sprint on either
    /// release name. This gives a second route to ReleaseSprint alongside RightTriggerUp and
    /// KeyboardSprintUp, and the match is by exact string.
    /// </summary>
    void KeepListeningRightTrigger( string _input )
    {
        if(_input == "OnInputTriggerRightUp" || _input == "OnInputKeyboardSprintUp")
        {
            ReleaseSprint();
        }
    }

    /// <summary>
    /// Non-main characters never climb automatically. In NORMAL, a LOW ledge starts FASTCLIMB and a
    /// HIGH ledge starts CLIMB; any other result, or any other current state, leaves the state
    /// unchanged.
    /// </summary>
    public void AutomaticClimb()
    {
        if (CharacterManager.IsMainCharacter == false)
        {
            return;
        }

        if ( CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.NORMAL )
        {
            if ( CharacterController.ReturnLevelDetected() == SLevelDetector.LevelDetectedType.LOW )
            {
                CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.FASTCLIMB);
            }
            else if ( CharacterController.ReturnLevelDetected() == SLevelDetector.LevelDetectedType.HIGH )
            {
                CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.CLIMB);
            }
        }
    }

    void ChangeToFall()
    {
        // Other states also listen to OnFalling, so only the active state switches to FALL.
        if ( CharacterManager.ActualState.MyState == MyState)
        {
            CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.FALL);
        }
    }

    public override void LeftButton()
    {
        OpenPolaroid();
    }

    public override void KeyboardPolaroid()
    {
        OpenPolaroid();
        //The base method stops the state, that is needed when opening it from the button interface
        base.KeyboardPolaroid();
    }

    /// <summary>
    /// Needs free hands and the polaroid camera asset in inventory; the character and the camera
    /// then switch to their POLAROID states together.
    /// </summary>
    private void OpenPolaroid()
    {
        if (CharacterManager.EquipManager.HasObjectEquipped == false)
        {
            if (Singleton.Instance.InventoryManager.HasEspecificObject(Singleton.Instance.UIPolaroidManager.CameraAsset))
            {
                CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.POLAROID);
                CameraController.ChangeState(CAMERA_STATE.POLAROID);
            }
        }
    }

    public override void RightButton()
    {
        base.RightButton();
    }

    /// <summary>
    /// Enters GUITAR with free hands and a guitar in inventory; the guitar state's same inputs
    /// return here, so the button toggles.
    /// </summary>
    public override void LeftPadDown()
    {
        if (CharacterManager.EquipManager.HasObjectEquipped == false)
        {
            if (Singleton.Instance.InventoryManager.HasGuitarInInventory)
            {
                CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.GUITAR);
            }
        }
    }

    public override void KeyboardGuitar()
    {
        if (CharacterManager.EquipManager.HasObjectEquipped == false)
        {
            if (Singleton.Instance.InventoryManager.HasGuitarInInventory)
            {
                CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.GUITAR);
            }
        }
    }
}
