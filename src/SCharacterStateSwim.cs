/*
 * Swim state for the character. Entering switches to water movement (mass 1, swim speed, a third
 * of the rotation speed, gravity on, a wider wall collider), drops equipped objects that cannot go
 * in water and ends any pull. It also starts the swim animation and ladder checks, and may show
 * the tutorial. Each physics step then moves and steers the character, A or click interacts, and X
 * or Space boosts. Exiting reverses these changes, so each entry must be followed by exactly one
 * exit.
 */
using UnityEngine;


/// <summary>
/// Class that represents the character state when swimming
/// </summary>
public class SCharacterStateSwim : SCharacterState
{
    #region Public Attributes

    /// <summary>
    /// Bool that indicates if the character is next to a ladder
    /// </summary>
    bool near_ladder = false;
    bool swim_move_once = false;
    #endregion

    /// <summary>
    /// Holds the rigidbody mass from before swimming: OnEnterState saves it and OnExitState puts it
    /// back, so it only means something between those two calls.
    /// </summary>
    float orig_mass = 1;
    #region Constructor

    /// <summary>
    /// Constructor with parameters
    /// </summary>
    /// <param name="_character_manager_child">SCharacterManager reference</param>
    /// <param name="_character_controller">SCharacterController reference</param>
    /// <param name="_animator_manager">SAnimatorManager reference</param>
    /// <param name="_camera_controller">SCameraController reference</param>
    public SCharacterStateSwim(SCharacterManager _character_manager_child, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
        // Swimming needs an SLevelDetector on the controller; if none is found, level_detector
        // stays null and the enter and exit methods cannot adjust its ranges.
        SLevelDetector level_detector_reference = CharacterController.GetComponent<SLevelDetector>();
        if (level_detector_reference != null)
        {
            level_detector = level_detector_reference;
        }
    }
    #endregion

    #region Properties

    /// <summary>
    /// Propertie to get the state number of the character state for the inputs
    /// </summary>
    public override CHARACTER_STATE MyState
    {
        get
        {
            return CHARACTER_STATE.SWIM;
        }
    }

    SLevelDetector level_detector;
    

    #endregion
    public override void OnEnterState()
    {
        base.OnEnterState();
        CharacterController.FirstSwimming = true;
        // Mass is saved before being forced to 1 so that exit can restore it; entering twice
        // without an exit would overwrite the saved value with 1.
        orig_mass = CharacterController.MyRigibody.mass;
        CharacterController.MyRigibody.mass = 1;
        CharacterController.Speed = Singleton.Instance.SwimBoost.SwimSpeed;
        Singleton.Instance.SwimBoost.swim_boost_button.ActiveButton = true;
        // Rotation speed is cut to a third here and tripled on exit, so 9 becomes 3 and then 9
        // again; the two lines must stay matched.
        CharacterController.RotationSpeed = CharacterController.RotationSpeed / 3;
        // An equipped object that cannot go in water is dropped at the relocate manager's last
        // saved position. This covers a carried object without BasicCarriableObject, one whose
        // CanCarryInWater is false, and a special object when no regular one is held.
        if(CharacterManager.EquipManager.HasObjectEquipped == true)
        {
            if(CharacterManager.EquipManager.EquippedGo != null)
            {
                if(CharacterManager.EquipManager.EquippedGo.GetComponent<BasicCarriableObject>() != null)
                {
                    if(CharacterManager.EquipManager.EquippedGo.GetComponent<BasicCarriableObject>().CanCarryInWater == false)
                    {
                        Singleton.Instance.CharacterManager.EquipManager.PlaceInScpecificPosAndUnequip(Singleton.Instance.RelocateBoxManager.GetLastPositionSaved(), Quaternion.identity);
                    }
                }
                else
                {
                    Singleton.Instance.CharacterManager.EquipManager.PlaceInScpecificPosAndUnequip(Singleton.Instance.RelocateBoxManager.GetLastPositionSaved(), Quaternion.identity);
                }
            }
            else if(CharacterManager.EquipManager.EquippedSpecialGo != null)
            {
                Singleton.Instance.CharacterManager.EquipManager.PlaceInScpecificPosAndUnequip(Singleton.Instance.RelocateBoxManager.GetLastPositionSaved(), Quaternion.identity);
            }
           
        }
        // Any pull state other than NONE is ended through FreeBoxEnterSwim before swimming begins.
        if (Singleton.Instance.PullManager.ActualState != SPullManager.PULL_STATE.NONE)
        {
            Singleton.Instance.PullManager.FreeBoxEnterSwim();
        }

        CharacterController.GetComponent<SFloatingObject>().IsInWater(true);
        CharacterController.UseGravity(true);
        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.swim_bool, true);
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["FallAndSwim"], 1.0f, 0.2f);
        // Climb detection reaches 1 unit higher and the low ray is 1 unit longer while swimming.
        // Exit subtracts the same amounts, so the pairs must stay equal or the values drift with
        // every swim.
        level_detector.HighHeight += 1f;
        level_detector.LowRayLength += 1f;
        
        
        Singleton.Instance.ParticleSpawner.SpawnParticle(SParticlesSpawner.PARTICLE_TYPE.WATER_DIVE, CharacterController.transform.position);
        // The tutorial is shown only while once_tutorial is false and nothing nearby offers an
        // interaction.
        if (Singleton.Instance.SwimTutorial.once_tutorial == false && !Singleton.Instance.WorldInteraction.HasSomethingToInteract())
        {
            Singleton.Instance.SwimTutorial.ShowTutorial();
        }
        // The wall collider widens to 0.6 while swimming; on exit it is set to 0.265, not to a
        // saved value.
        CharacterManager.CharColliderWalls.radius = 0.6f;
        Singleton.Instance.WaterLadderManager.StartCheckingNearestLadder();
    }

    public override void StateUpdate()
    {
    }
    public override void StateFixedUpdate()
    {
        CharacterController.SwimMovePosition();
        CharacterController.SteeringRotation();
    }


    public override void OnExitState()
    {
        base.OnExitState();
        CharacterController.MyRigibody.mass = orig_mass;
        CharacterController.RotationSpeed = CharacterController.RotationSpeed * 3;
        level_detector.HighHeight -= 1f;
        level_detector.LowRayLength -= 1f;
        CharacterController.GetComponent<SFloatingObject>().IsInWater(false);
        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.swim_bool, false);
        // The swim layer fades out using the water ladder manager's lerp time, not the 0.2 used
        // when entering.
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["FallAndSwim"], 0.0f, Singleton.Instance.WaterLadderManager.lerp_time);
        Singleton.Instance.SwimBoost.swim_boost_button.ActiveButton = false;
        CharacterManager.CharColliderWalls.radius = 0.265f;
        Singleton.Instance.WaterLadderManager.StopCheckingNearestLadder();
		Singleton.Instance.SwimTutorial.HideTutorialWithoutFade ();
    }
  
    void FallWater()
    {
        CharacterManager.ChangeToState(CHARACTER_STATE.SWIM);
    }

    public override void ButtonA()
    {
        DoInteract();
    }

    public override void ButtonX()
    {
        Singleton.Instance.SwimBoost.PressButtonBoost();
    }

  
    #region Keyboard Button Down

    public override void KeyboardSwim()
    {
        Singleton.Instance.SwimBoost.PressButtonBoost();
        base.KeyboardSwim();
    }

    #endregion

    #region Keyboard Button Click

    public override void KeyboardClick()
    {
        DoInteract();
    }
    #endregion
    #region Private Methods

    /// <summary>
    /// Method that interacts with the world if there is something to interact with
    /// </summary>
    private void DoInteract()
    {
        // Interact is called only when world interaction reports a target, so a press with nothing
        // nearby does nothing.
        if (CharacterManager.WorldInteraction.HasSomethingToInteract())
        {
            CharacterManager.WorldInteraction.Interact();
        }
    }

    #endregion



}
