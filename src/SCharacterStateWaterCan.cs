/*
 * Character state for walking with the watering can. Entering equips the can as a SPECIAL object,
 * raises the WaterCan animator layer and pauses world interaction. Left trigger or secondary click
 * starts watering, which slows movement, plays particles and sound, and switches to strafing with
 * fixed facing; the right trigger or sprint key speeds up. Events from the level detector and
 * controller, registered once in the constructor, send the character into fast climb, fall or
 * swim. Exiting stops any watering and restores the camera offset and world interaction.
 */
using UnityEngine;
using System.Collections;

public class SCharacterStateWaterCan : SCharacterState
{
    SFastClimbAimPull fast_climb_aim_pull;
    SStrafeController strafe_controller;
    IEnumerator actual_countdown;
    SLevelDetector level_detector;
    SWateringCanManager watering_can_manager;

    public SCharacterStateWaterCan(SCharacterManager _character_manager_child, SCharacterController _character_controller, SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
        {
            // The level detector and strafe controller come from the controller's own GameObject.
            // Both are required, because the listener below and the watering code dereference
            // them.
            SLevelDetector level_detector_reference = CharacterController.GetComponent<SLevelDetector>();
            if (level_detector_reference != null)
            {
                level_detector = level_detector_reference;
            }
        }
        {
            SStrafeController strafe_controller_reference = CharacterController.GetComponent<SStrafeController>();
            if (strafe_controller_reference != null)
            {
                strafe_controller = strafe_controller_reference;
            }
        }
        watering_can_manager = Singleton.Instance.WateringCanManager;
        // Listeners are added once per instance and never removed, so each handler checks that
        // this is the current state before acting.
        level_detector.OnLevelDetected.AddListener(AutomaticClimb);
        CharacterController.OnFalling.AddListener(ChangeToFall);
        CharacterController.OnFallWater.AddListener(ChangeToWater);

        fast_climb_aim_pull = CharacterController.GetComponentInChildren<SFastClimbAimPull>();
	}

    #region Properties
    public override CHARACTER_STATE MyState
    {
        get
        {
            return CHARACTER_STATE.WATER_CAN;
        }
    }
    #endregion

    #region MonoBehaviour

    public override void OnEnterState()
    {
        base.OnEnterState();

        CharacterController.AccelerationActivated = true;
        CameraController.AcceptCamLookDirOffset = false;
        // World interaction is stopped and refreshed on entry, then restarted and refreshed on
        // exit, so it stays paused for the whole state.
        CharacterManager.WorldInteraction.StopWorldInteraction();
        CharacterManager.WorldInteraction.ForceRefresh(true);
        CharacterController.ActivateWaterCan(true);

        // Any coroutine the controller tracks in actual_routine is stopped on both entry and exit.
        if (CharacterController.actual_routine != null)
        {
            CharacterController.StopCoroutine(CharacterController.actual_routine);
        }

        // Entry speed follows the same table as the sprint handlers: 4.0 at multiplier 1.0 when
        // not watering, or 6.0 at 1.15 if the right trigger is already held.
        if (!CharacterManager.RightTriggerPressed)
        {
            CharacterController.Speed = 4.0f;
            CharacterController.SpeedAnimationMultiplier = 1.0f;
        }
        else
        {
            CharacterController.Speed = 6.0f;
            CharacterController.SpeedAnimationMultiplier = 1.15f;
        }

		AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["WaterCan"], 1.0f, 0.2f);
        // The can prefab is stored as the special object before the equip state changes, so
        // SPECIAL is entered with the can already recorded.
        CharacterManager.EquipManager.EquippedSpecialGo = Singleton.Instance.WateringCanManager.WaterCanPrefab;
        CharacterManager.EquipManager.ChangeToState(SCharacterEquipState.TYPE_EQUIPPED.SPECIAL);
    }

    public override void OnExitState()
    {
        base.OnExitState();

        CameraController.AcceptCamLookDirOffset = true;
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["WaterCan"], 0.0f, 0.2f);

        // Watering is ended through the same path as releasing the trigger, so particles, sound,
        // the strafe layer and the flag are all reset before the can is deactivated.
        if(watering_can_manager.PlayerIsUsingWaterCan)
        {
            LeftTriggerUp();
        }
        
        CharacterController.ActivateWaterCan(false);

        if (CharacterController.actual_routine != null)
        {
            CharacterController.StopCoroutine(CharacterController.actual_routine);
        }

        CharacterManager.WorldInteraction.StartWorldInteraction();
        CharacterManager.WorldInteraction.ForceRefresh(true);
    }

    #endregion

    #region Performed Inputs
    /// <summary>
    /// Behaviour when this state is updated (each frame) while being in this state, get the inputs
    /// and move the character
    /// </summary>
    public override void StateUpdate()
    {
        CharacterController.UpdateForwardVector();
        CharacterController.AimPullObjectStateFallRay();
        level_detector.UpdateClimbPositions();
        level_detector.StateUpdate();
                // While watering, the strafe controller drives movement and rotation stays fixed;
                // StateFixedUpdate skips steering in that case, so only one rotation method runs.
                if (watering_can_manager.PlayerIsUsingWaterCan)
                {
									strafe_controller.StrafeUpdate();
									CharacterController.StrafeFixedRotation ();
        }
    }

    public override void StateFixedUpdate()
    {
        CharacterController.MovePosition();
        if (!watering_can_manager.PlayerIsUsingWaterCan)
        {
            CharacterController.SteeringRotation();

        }
    }

    #region A Button

    /// <summary>
    /// Interaction comes first. Only when there is nothing to interact with does A put the can
    /// down, after stopping any watering, and return both state machines to NORMAL and NONE.
    /// </summary>
    public override void ButtonA()
    {
        if (CharacterManager.WorldInteraction.HasSomethingToInteract())
        {
            CharacterManager.WorldInteraction.Interact();
        }
        else if (CharacterManager.EquipManager.HasObjectEquipped)
        {
            if (watering_can_manager.PlayerIsUsingWaterCan)
            {
                LeftTriggerUp();
            }

            CharacterManager.EquipManager.PlaceAndUnequipSpecialObject();
            CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
            CharacterManager.EquipManager.ChangeToState(SCharacterEquipState.TYPE_EQUIPPED.NONE);
        }
    }
    #endregion
    #region RightTrigger Button

    public override void RightTriggerDown()
    {
        base.RightTriggerDown();
        DoSprint();
    }

    public override void KeyboardSprintDown()
    {
        DoSprint();
    }

    /// <summary>
    /// The speed table is kept the same in every handler here: watering gives 1.65 walking or 3.0
    /// sprinting, and not watering gives 4.0 or 6.0. The multipliers are 1.0, 1.1, 1.0 and 1.15 in
    /// that order.
    /// </summary>
    private void DoSprint()
    {
        if (watering_can_manager.PlayerIsUsingWaterCan)
        {
            CharacterController.Speed = 3.0f;
            CharacterController.SpeedAnimationMultiplier = 1.1f;
        }
        else
        {
            CharacterController.Speed = 6.0f;
            CharacterController.SpeedAnimationMultiplier = 1.15f;
        }
    }

    public override void RightTriggerUp()
    {
        base.RightTriggerUp();
        ReleaseSprint();
    }

    #region Keyboard Button Up

    public override void KeyboardSprintUp()
    {
        base.KeyboardSprintUp();
        ReleaseSprint();
    }
    #endregion

    /// <summary>
    /// Releasing sprint drops to the walking speed of the current mode, for example from 3.0 back
    /// to 1.65 while watering.
    /// </summary>
    void ReleaseSprint()
    {
        if (watering_can_manager.PlayerIsUsingWaterCan)
        {
            CharacterController.Speed = 1.65f;
            CharacterController.SpeedAnimationMultiplier = 1.0f;
        }
        else
        {
            CharacterController.Speed = 4.0f;
            CharacterController.SpeedAnimationMultiplier = 1.0f;
        }
    }

    #endregion
    #region LeftTrigger Button

    public override void LeftTriggerDown()
    {
        StartUseWaterCan();
    }

    #region Keyboard Button Down

    public override void KeyboardSecondaryClickDown()
    {
        StartUseWaterCan();
    }
    #endregion

    /// <summary>
    /// Watering speed depends on whether the right trigger is already held, so starting to water in
    /// the middle of a sprint gives 3.0 instead of 1.65.
    /// </summary>
    void StartUseWaterCan()
    {
        watering_can_manager.PlayerIsUsingWaterCan = true;
        if (watering_can_manager.PlayerIsUsingWaterCan)
        {
            strafe_controller.SetStrafeLayerOnly(true);
        }

        // The particle group is optional; if the can has none, watering goes ahead with sound
        // only.
        GameObject can = CharacterController.water_can;
        SObjectParticleGroup can_group = can.GetComponent<SObjectParticleGroup>();
        if (can_group != null)
        {
            can_group.GetParticleAndPlay("water_plant", false);
        }
        if (!CharacterManager.RightTriggerPressed)
        {
            CharacterController.Speed = 1.65f;
            CharacterController.SpeedAnimationMultiplier = 1.0f;
        }
        else
        {
            CharacterController.Speed = 3.0f;
            CharacterController.SpeedAnimationMultiplier = 1.1f;
        }

        AkSoundEngine.PostEvent("EWatering", CharacterController.gameObject);
    }

    public override void LeftTriggerUp()
    {
        StopUseWaterCan();
    }

    #region Keyboard Button Up

    public override void KeyboardSecondaryClickUp()
    {
        StopUseWaterCan();
    }
    #endregion

    void StopUseWaterCan()
    {
        watering_can_manager.PlayerIsUsingWaterCan = false;
        strafe_controller.SetStrafeLayerOnly(false);

        GameObject can = CharacterController.water_can;
        SObjectParticleGroup can_group = can.GetComponent<SObjectParticleGroup>();
        if (can_group != null)
        {
            can_group.GetParticleAndStop("water_plant");
        }
		// After watering, speed returns to the normal walk or sprint values, depending on the
		// right trigger.
		if (!CharacterManager.RightTriggerPressed)
		{
			CharacterController.Speed = 4.0f;
			CharacterController.SpeedAnimationMultiplier = 1.0f;
		}
		else
		{
			CharacterController.Speed = 6.0f;
			CharacterController.SpeedAnimationMultiplier = 1.15f;
		}

        // Stops EWatering on the character with a 1000 ms exponential fade instead of cutting it
        // off.
        AkSoundEngine.ExecuteActionOnEvent("EWatering", AkActionOnEventType.AkActionOnEventType_Stop, CharacterController.gameObject, 1000, AkCurveInterpolation.AkCurveInterpolation_Exp3);
    }

    #endregion

    #region Events

    private void ChangeToWater()
    {
        if (CharacterManager.ActualState.MyState == MyState)
        {
            CallBack();
            CharacterController.ActivateWaterCan(false);
            CharacterManager.ChangeToState(CHARACTER_STATE.SWIM);
        }
    }

    public void AutomaticClimb() // per a Climb automàtic.
    {
            // Fast climb triggers only when this is the current state and the detected level is
            // LOW; other heights are ignored.
            if (CharacterManager.ActualState.MyState == CHARACTER_STATE.WATER_CAN && CharacterController.ReturnLevelDetected() == SLevelDetector.LevelDetectedType.LOW)
            {
                fast_climb_aim_pull.DoFastClimb();
            }
    }

    private void ChangeToFall()
    {
        // Leaving the ground while in this state switches to FALL; in any other state the event is
        // ignored here.
        if (CharacterManager.ActualState.MyState == MyState)
        {
            CharacterManager.ChangeToState(CHARACTER_STATE.FALL);
        }
    }

    #endregion
    #endregion
}
