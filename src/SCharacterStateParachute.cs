/*
 * Parachute state with two sub-states: GROUND, walking with the parachute out, and FLYING, gliding
 * with gravity off. ChangeParachuteState switches between them, setting animation layers,
 * rigidbody gravity, the planning flag and the parachute UI, and records the sub-state last.
 * Controller events drive the transitions: OnFalling moves to FLYING, landing on ground or water
 * leaves for NORMAL or SWIM, and a finished fast climb returns to GROUND. The parachute, B and
 * cancel inputs all close it, going to NORMAL on the ground or FALL in the air.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Parachute state.
/// </summary>
public class SCharacterStateParachute : SCharacterState
{
    public enum PARACHUTESTATE
    {
        GROUND,
        FLYING,
    }

    /// <summary>
    /// Invoked at the end of OnEnterState, after the sub-state and speed are set.
    /// </summary>
    public UnityEvent OnParachuteStateEnter = new UnityEvent();

    /// <summary>
    /// The rotation speed is captured at construction. Gliding swaps in glide_rotate_speed, and
    /// this value is put back while hovering and on exit.
    /// </summary>
    float orig_rotate_speed;

    PARACHUTESTATE current_parachute_state;

    SLevelDetector level_detector;

    //Parachute aerial movement
    Vector3 move_pos;

    public SCharacterStateParachute(
        SCharacterManager _character_manager_child,
        SCharacterController _character_controller,
        SAnimatorManager _animator_manager,
        SCameraController _camera_controller) : base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
        CharacterController.OnFallGround.AddListener(FallGround);
        CharacterController.OnFallWater.AddListener(FallWater);
        CharacterController.OnFalling.AddListener(OnFall);
        orig_rotate_speed = CharacterController.RotationSpeed;

        SLevelDetector level_detector = CharacterController.GetComponent<SLevelDetector>();
        if (level_detector != null)
            this.level_detector = level_detector;

        this.level_detector.OnLevelDetected.AddListener(AutomaticClimb);
        CharacterController.GetComponentInChildren<SFastClimbAimPull>().OnFastClimbEnded.AddListener(LevelClimbed);
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState
    {
        get
        {
            return SCharacterBaseState.CHARACTER_STATE.PARACHUTE;
        }
    }

    public override void OnEnterState()
    {
        base.OnEnterState();
        Singleton.Instance.WorldInteraction.StopWorldInteraction();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);

        CharacterController.ActivateParachute(true);

        //We stop the input route so it resets the preivous input state
        if (CharacterController.actual_routine != null)
        {
            CharacterController.StopCoroutine(CharacterController.actual_routine);
        }

        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.parachute_bool, true);

        // Entering while already hovering starts in FLYING; otherwise the character walks with the
        // parachute.
        if (CharacterController.isHovering == true)
        {
            ChangeParachuteState(PARACHUTESTATE.FLYING);
        }
        else
        {
            ChangeParachuteState(PARACHUTESTATE.GROUND);
        }

        CharacterController.Speed = 4.0f;
        CharacterController.SpeedAnimationMultiplier = 1.0f;
        CharacterController.AccelerationActivated = true;
        
        OnParachuteStateEnter.Invoke();
    }

    public override void StateUpdate()
    {
        // Climb positions are refreshed only in GROUND, so ledge data is kept current only while
        // walking.
        if (current_parachute_state == PARACHUTESTATE.GROUND)
        {
            level_detector.UpdateClimbPositions();
            level_detector.StateUpdate();
        }

        // While gliding but not hovering, the falling raycast runs with true, where other states
        // pass false.
        if( CharacterController.CanGlide && !CharacterController.isHovering)
        {
            CharacterController.FallingRaycast( true );
        }
    }

    public override void StateFixedUpdate()
    {
        // We are forbidden to do Climb States with the main character while flying, so there is no need to check anything of it in here
        if (current_parachute_state == PARACHUTESTATE.FLYING)
        {
            //we check if we are in the air, if we arent we dont glide
            if (CharacterController.isHovering == true && CharacterController.CanGlide == true)
            {
                move_pos = Vector3.zero;
                CharacterController.RotationSpeed = orig_rotate_speed;
                // Hovering replaces velocity with half glide_speed along the camera-relative
                // direction and zero vertical speed; for example, glide_speed 8 with direction
                // (1,0,0) gives (4,0,0).
                CharacterController.MyRigibody.velocity = new Vector3(CameraController.GetCameraRelativeDirection(CharacterManager).x * CharacterController.glide_speed / 2, 0.0f, CameraController.GetCameraRelativeDirection(CharacterManager).z * CharacterController.glide_speed / 2);
            }
            else if (CharacterController.CanGlide == true)
            {
                // Gliding without hovering uses the glide rotation speed and leaves movement to
                // MovePositionGliding.
                CharacterController.RotationSpeed = CharacterController.glide_rotate_speed;
                CharacterController.MovePositionGliding();
            }
            else if (CharacterController.PushedSideWaysWind == true)
            {
                // The wind push adds this vector each fixed step rather than setting it, so
                // velocity builds up while the push lasts.
                CharacterController.MyRigibody.velocity += new Vector3(CameraController.GetCameraRelativeDirection(CharacterManager).x * CharacterController.glide_speed / 2, 0.0f, CameraController.GetCameraRelativeDirection(CharacterManager).z * CharacterController.glide_speed / 2);
            }
        }
        else
        {
            CharacterController.MovePosition();
        }
        // Steering runs in both sub-states.
        CharacterController.SteeringRotation();
    }

    public override void CallBack()
    {
        base.CallBack();
    }

    public override void OnExitState()
    {
        base.OnExitState();
        // Exit clears gliding and restores rotation, animation layers and world interaction
        // whichever sub-state was active, so leaving from FLYING or GROUND ends the same way.
        CharacterController.CanGlide = false;
        CharacterController.RotationSpeed = orig_rotate_speed;
        CharacterController.ActivateParachute(false);
        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.parachute_bool, false);
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Parachute"], 0.0f, 0.25f);
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["ParachuteWalking"], 0.0f, 0.25f);
        if (CharacterController.actual_routine != null)
        {
            CharacterController.StopCoroutine(CharacterController.actual_routine);
        }

        CharacterManager.WorldInteraction.StartWorldInteraction();
        CharacterManager.WorldInteraction.ForceRefresh(true);

        Singleton.Instance.StepDetector.OnPlanning = false;
        CharacterController.GetComponent<SShowUIParachute>().StopLogicShow();

        AkSoundEngine.PostEvent("EParachuteStopFlying", CharacterController.gameObject);
        CharacterController.AccelerationActivated = false;
    }

    public void ChangeParachuteState(PARACHUTESTATE _state)
    {
        switch (_state)
        {
            case PARACHUTESTATE.GROUND:
                CharacterController.WalkingParachuteFallRay();
                // The Parachute layer is cut to 0 at once, with no blend time given, while the
                // walking layer blends in over 0.25.
                AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Parachute"], 0.0f);
                AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["ParachuteWalking"], 1.0f, 0.25f);
                Singleton.Instance.StepDetector.OnPlanning = false;
                CharacterController.GetComponent<SShowUIParachute>().StopLogicShow();
                break;
            case PARACHUTESTATE.FLYING:
                AkSoundEngine.PostEvent("EParachuteStartFlying", CharacterController.gameObject);
                if (CharacterController.actual_routine != null)
                {
                    CharacterController.StopCoroutine(CharacterController.actual_routine);
                }
                // Gravity is turned off on the rigidbody directly; InputParachute turns it back on
                // through UseGravity(true).
                CharacterController.MyRigibody.useGravity = false;
                CharacterController.CanGlide = true;

                AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["ParachuteWalking"], 0.0f, 0.25f);
                AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Parachute"], 1.0f, 0.25f);

                CharacterController.ShowShadowParachute(false);
                Singleton.Instance.StepDetector.OnPlanning = true;
                CharacterController.GetComponent<SShowUIParachute>().StartLogicShow();
                break;
            default:
                break;
        }
        // The sub-state is stored after the switch, so inside the switch current_parachute_state
        // still holds the previous sub-state. An unlisted value is still stored even though
        // nothing else changes.
        current_parachute_state = _state;
    }

    /// <summary>
    /// These event handlers stay subscribed in every state and act only while PARACHUTE is current.
    /// </summary>
    void OnFall()
    {
        if ( CharacterManager.ActualState.MyState == MyState)
        {
            ChangeParachuteState(PARACHUTESTATE.FLYING);
        }
    }

    void FallGround()
    {
        if ( CharacterManager.ActualState.MyState == MyState)
        {
            // Clears the parachute flag and fades the flying layer before leaving, and OnExitState
            // then repeats these resets.
            AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.parachute_bool, false);
            AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Parachute"], 0.0f, 0.25f);
            CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        }
    }

    void FallWater()
    {
        if ( CharacterManager.ActualState.MyState == MyState)
        {
            AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.parachute_bool, false);
            AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Parachute"], 0.0f, 0.25f);
            CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.SWIM);
        }
    }

    /// <summary>
    /// Only LOW ledges trigger a fast climb from the parachute; HIGH ledges are ignored.
    /// </summary>
    void AutomaticClimb()
    {
        if( CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.PARACHUTE )
        {
            if ( CharacterController.ReturnLevelDetected() == SLevelDetector.LevelDetectedType.LOW )
            {
                CharacterController.GetComponentInChildren<SFastClimbAimPull>().DoFastClimb();
            }
        }
    }

    void LevelClimbed()
    {
        if ( CharacterManager.ActualState.MyState == MyState)
        {
            ChangeParachuteState(PARACHUTESTATE.GROUND);
        }
    }

    public override void ButtonX()
    {
        InputParachute();
    }

    public override void KeyboardParachute()
    {
        InputParachute();
    }

    /// <summary>
    /// Ignored entirely while the character is in a wind box. Otherwise gliding stops and gravity
    /// returns before leaving: GROUND goes to NORMAL and FLYING goes to FALL.
    /// </summary>
    void InputParachute()
    {
        if (CharacterController.AffectedByWindBox == false)
        {
            CharacterController.VelOnce2 = false;
            CharacterController.CanGlide = false;
            CharacterController.UseGravity(true);
            if (current_parachute_state == PARACHUTESTATE.GROUND)
            {
                CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
            }
            else
            {
                CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.FALL);
            }
        }
    }

    public override void ButtonB()
    {
        InputParachute();
    }

    public override void KeyboardCancel()
    {
        InputParachute();
    }

    /// <summary>
    /// The empty body means A has no effect while the parachute is out.
    /// </summary>
    public override void ButtonA()
    {
    }
}
