/*
 * Runs the character while the pull mechanic is aimed. Entering starts the shared PullManager
 * logic, sets the walk speed and doubles the rotation speed; exiting stops that logic and undoes
 * those changes. Each frame it drives strafe movement and ledge scanning, and a LOW ledge found by
 * the level detector triggers a fast climb. Trigger, mouse and button A inputs go through
 * InputSelectionDown and InputSelectionUp, which use PullManager's ActualState to start aiming,
 * attract an object, push it to its ghost position, or drop out to NORMAL or FALL. Animator layer
 * weights and an InvokeCallBack scheduled on CharacterManager end the teleport animation.
 */
using System.Collections;
using Pathfinding;
using UnityEngine;

public class SCharacterStateAimPullObjects : SCharacterState
{
    SFastClimbAimPull fast_climb_aim_pull;
    SStrafeController strafe_controller;
    IEnumerator actual_countdown;
    SLevelDetector level_detector;
    /// <summary>
    /// Looks up sibling components once and subscribes to detector and controller events. These
    /// listeners stay attached for the object's whole life, so each handler checks the current
    /// state before it acts. The fast-climb component comes from the singleton's character
    /// controller, not from the controller passed in.
    /// </summary>
    public SCharacterStateAimPullObjects(SCharacterManager _character_manager_child, SCharacterController _character_controller,
        SAnimatorManager _animator_manager, SCameraController _camera_controller) :
        base(_character_manager_child, _character_controller, _animator_manager, _camera_controller)
    {
        SLevelDetector l = CharacterController.GetComponent<SLevelDetector>();
        if (l != null) level_detector = l;

        SStrafeController s = CharacterController.GetComponent<SStrafeController>();
        if (s != null) strafe_controller = s;

        level_detector.OnLevelDetected.AddListener(AutomaticClimb);
        CharacterController.OnFalling.AddListener(ChangeToFall);
        CharacterController.OnFallWater.AddListener(ChangeToWater);

        fast_climb_aim_pull = Singleton.Instance.CharacterController.GetComponentInChildren<SFastClimbAimPull>();
    }

    public override SCharacterBaseState.CHARACTER_STATE MyState => SCharacterBaseState.CHARACTER_STATE.PULL_OBJECTS;

    public override void OnEnterState()
    {
        base.OnEnterState();
        // While aiming, climb scanning is limited to LOW ledges; OnExitState sets it back to ALL.
        CharacterController.LevelDetector.ModifyLevelscanClimb(SLevelDetector.LevelDetectedType.LOW);
        CameraController.AcceptCamLookDirOffset = false;
        CharacterController.ActivateStaff();
        CharacterManager.SetCharacterColliders(true);
        CharacterController.UseGravity(true);

        strafe_controller.SetStrafeLayer(true);
        // The starting speed depends on whether sprint is already held, using the same values as
        // Dosprint and ReleaseSprint, so entering mid-sprint keeps the fast pace.
        if (!CharacterManager.RightTriggerPressed)
        {
            CharacterController.Speed = 1.65f;
            CharacterController.SpeedAnimationMultiplier = 1f;
        }
        else
        {
            CharacterController.Speed = 3f;
            CharacterController.SpeedAnimationMultiplier = 1.1f;
        }

        CharacterController.LevelDetector.HighHeight = 1.25f;
        CharacterController.ResetCurrent();

        Singleton.Instance.CameraController.Aiming = false;

        Singleton.Instance.CameraController.HasToReturnToPreciseAim = true;
        Singleton.Instance.CameraController.LerpDifReached = false;

        Singleton.Instance.PullManager.StartLogic();

        // OnExitState halves this value, so entry and exit must stay paired; each unpaired call
        // leaves the rotation speed off by a factor of two.
        CharacterController.RotationSpeed *= 2;
    }
    /// <summary>
    /// Runs in a fixed order each frame: forward vector, fall ray, ledge positions and detection,
    /// then strafing and its fixed rotation. The physical move happens in StateFixedUpdate.
    /// </summary>
    public override void StateUpdate()
    {
        CharacterController.UpdateForwardVector();
        CharacterController.AimPullObjectStateFallRay();
        level_detector.UpdateClimbPositions();
        level_detector.StateUpdate();
        strafe_controller.StrafeUpdate();
        CharacterController.StrafeFixedRotation();
    }

    public override void StateFixedUpdate()
    {
        CharacterController.MovePosition();
    }

    public override void OnExitState()
    {
        // Stops the pull logic first, then undoes each change made on entry. The idle pull layer
        // is zeroed with no blend.
        base.OnExitState();
        Singleton.Instance.PullManager.StopLogic();
        strafe_controller.SetStrafeLayer(false);
        CharacterController.SpeedController.ResetSpeed();
        CharacterController.RotationSpeed /= 2;
        CameraController.AcceptCamLookDirOffset = true;
        CharacterController.LevelDetector.ModifyLevelscanClimb(SLevelDetector.LevelDetectedType.ALL);

        DeactivateAnimLayerIdle();
    }

    /// <summary>
    /// The level detector can fire while other states are active, so this climbs only when this
    /// state is current and the detected level is LOW.
    /// </summary>
    public void AutomaticClimb()
    {
        if (CharacterManager.ActualState.MyState == SCharacterBaseState.CHARACTER_STATE.PULL_OBJECTS &&
            CharacterController.ReturnLevelDetected() == SLevelDetector.LevelDetectedType.LOW)
        {
            fast_climb_aim_pull.DoFastClimb();
        }
    }

    /// <summary>
    /// Cancels the pull logic before the base handler runs.
    /// </summary>
    public override void ButtonB()
    {
        DoCancel();
        base.ButtonB();
    }

    public override void KeyboardCancel()
    {
        DoCancel();
        base.KeyboardCancel();
    }

    /// <summary>
    /// Stops the pull logic only when pushing with the logic running. In every other case it only
    /// resets the camera's lerp flag and the state stays the same.
    /// </summary>
    void DoCancel()
    {
        Singleton.Instance.CameraController.LerpDifReached = false;
        if (Singleton.Instance.PullManager.ActualState == SPullManager.PULL_STATE.AIM_TO_PUSH)
        {
            if(Singleton.Instance.PullManager.IsLogicActive) Singleton.Instance.PullManager.StopLogic();
        }
    }

    /// <summary>
    /// Exiting while pushing takes two calls. If the logic is active, the first call only stops it.
    /// A call with the logic already stopped hides the staff, drops the object, switches to NORMAL
    /// and clears the animator layers at once. Outside AIM_TO_PUSH it only resets the camera flag.
    /// </summary>
    public void ExitPullState()
    {
        Singleton.Instance.CameraController.LerpDifReached = false;
        if (Singleton.Instance.PullManager.ActualState == SPullManager.PULL_STATE.AIM_TO_PUSH)
        {
            if (Singleton.Instance.PullManager.IsLogicActive) Singleton.Instance.PullManager.StopLogic();
            else
            {
                CharacterController.staff.SetActive(false);
                Singleton.Instance.PullManager.LeaveObject();
                CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
                InstantDeactivateAnimations();
            }
        }
    }

    /// <summary>
    /// Waits waitTime seconds on the caller's coroutine runner, then clears the teleport bool.
    /// </summary>
    IEnumerator WaitToExecute(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        TurnOffAnimatorParameters();
    }


    void TurnOffAnimatorParameters()
    {
        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.pull_teleport_bool, false);
    }

    public override void LeftTriggerUp()
    {
        InputSelectionUp();
    }

    public override void KeyboardSecondaryClickUp()
    {
        InputSelectionUp();
    }

    /// <summary>
    /// Handles release of the selection input (left trigger, secondary click or button A) based on
    /// PullManager.ActualState.
    /// </summary>
    void InputSelectionUp()
    {
        if (Singleton.Instance.PullManager.ActualState == SPullManager.PULL_STATE.AIM_TO_ATTRACT)
        {
            // With a target in reach, attracts it and plays the teleport animation. The idle layer
            // blends in over 0.25 s, and the teleport layer is set to turn off when the
            // STeleportBox clip ends.
            if (Singleton.Instance.PullManager.ObjectCloseToSelect != null)
            {
                Singleton.Instance.PullManager.AttractToPlayer();

                AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["PullMechIdle"], 1f, .25f);
                AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.pull_teleport_bool, true);
                AnimatorManager.SetLayerWeightAndTurnOffWhenAnimationFinish("PullMechTeleport",
                        AnimatorManager.GetClipLength("STeleportBox"), .1f);

                // Cancelling first leaves only one pending InvokeCallBack, timed to the end of the
                // same clip, even when the input is released again and again.
                CharacterManager.CancelInvoke("InvokeCallBack");
                CharacterManager.Invoke("InvokeCallBack", AnimatorManager.GetClipLength("STeleportBox") );
            }
            else
            {
                // With no target, drops the pull and leaves the state: FALL if the character is in
                // the air, NORMAL if it is on the ground.
                CharacterController.staff.SetActive(false);
                Singleton.Instance.PullManager.LeaveObject();

                if (CharacterController.IsOnGround())
                    CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
                else
                    CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.FALL);
            }
        }
        else if (Singleton.Instance.PullManager.ActualState == SPullManager.PULL_STATE.AIM_TO_PUSH)
        {
            // Pushing acts only while the logic is active. With a body to move and a free ghost
            // position, it pushes and clears the animations at once; otherwise it stops the logic
            // and stays in this state.
            if (Singleton.Instance.PullManager.IsLogicActive)
            {
                if (Singleton.Instance.PullManager.RigidbodyToAttract != null && 
                    Singleton.Instance.PullManager.CanPlaceBoxAtGhostPosition())
                {
                    Singleton.Instance.PullManager.PushObject();
                    InstantDeactivateAnimations();
                }
                else
                {
                    Singleton.Instance.CameraController.LerpDifReached = false;
                    Singleton.Instance.PullManager.StopLogic();
                }
            }
        }
        else
        {
            // In any other pull state, only stops the logic.
            Singleton.Instance.PullManager.StopLogic();
        }
    }

    public override void LeftTriggerDown()
    {
        InputSelectionDown();
    }

    public override void KeyboardSecondaryClickDown()
    {
        InputSelectionDown();
    }

    /// <summary>
    /// A press starts the pull logic only when PullManager already has a rigidbody to attract;
    /// otherwise it is ignored.
    /// </summary>
    void InputSelectionDown()
    {
        if (Singleton.Instance.PullManager.RigidbodyToAttract != null)
        {
            Singleton.Instance.PullManager.StartLogic();
        }
    }

    public override void RightTriggerDown()
    {
        base.RightTriggerDown();
        Dosprint();
    }

    public override void KeyboardSprintDown()
    {
        base.KeyboardSprintDown();
        Dosprint();
    }

    /// <summary>
    /// These values must match OnEnterState: speed 3 with animation multiplier 1.1 while sprint is
    /// held, and 1.65 with 1 after release.
    /// </summary>
    void Dosprint()
    {
        CharacterController.Speed = 3f;
        CharacterController.SpeedAnimationMultiplier = 1.1f;
    }

    public override void RightTriggerUp()
    {
        base.RightTriggerUp();
        ReleaseSprint();
    }

    public override void KeyboardSprintUp()
    {
        base.KeyboardSprintUp();
        ReleaseSprint();
    }

    void ReleaseSprint()
    {
        CharacterController.Speed = 1.65f;
        CharacterController.SpeedAnimationMultiplier = 1f;
    }

    /// <summary>
    /// Event listeners added in the constructor. The state check keeps them from changing state
    /// when another state is current.
    /// </summary>
    void ChangeToFall()
    {
        if (CharacterManager.ActualState.MyState == MyState)
        {
            CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.FALL);
        }
    }

    void ChangeToWater()
    {
        if (CharacterManager.ActualState.MyState == MyState)
        {
            // Runs CallBack first, so the teleport and climb layers are cleared (if the left
            // trigger isn't held) before the staff is hidden and SWIM takes over.
            CallBack();
            CharacterController.DeactivateStaff();
            CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.SWIM);
        }
    }

    public override void ButtonA()
    {
        base.ButtonA();
        // Button A acts the same as releasing the selection input.
        InputSelectionUp();
    }

    public override void R3Button()
    {
        base.R3Button();
        Singleton.Instance.PullManager.ChangeZoom();
    }

    public override void ButtonX()
    {
        base.ButtonX();
        Singleton.Instance.PullManager.RotateButtonX();
    }

    public override void KeyboardRotateAsButtonX()
    {
        base.KeyboardRotateAsButtonX();
        Singleton.Instance.PullManager.RotateButtonX();
    }

    public override void ButtonY()
    {
        base.ButtonY();
        Singleton.Instance.PullManager.RotateButtonY();
    }

    public override void KeyboardRotateAsButtonY()
    {
        base.KeyboardRotateAsButtonY();
        Singleton.Instance.PullManager.RotateButtonY();
    }

    /// <summary>
    /// Clears the teleport animation state unless the left trigger is still held. The climb layer
    /// drops at once; the teleport layer fades over 0.5 s.
    /// </summary>
    public override void CallBack()
    {
        base.CallBack();
        if (!CharacterManager.LeftTriggerPressed)
        {
            AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.pull_teleport_bool, false);
            AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Climb"], 0f);
            AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["PullMechTeleport"], 0f, .5f);
        }
    }

    /// <summary>
    /// Delayed counterpart of InstantDeactivateAnimations. The idle layer blends out and the
    /// teleport animation plays; InvokeCallBack, staff deactivation and the teleport bool reset are
    /// all timed to the STeleportBox clip length.
    /// </summary>
    void DeactivateAnimations()
    {
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["PullMechIdle"], 0f, .25f);

        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.pull_teleport_bool, true);
        AnimatorManager.SetLayerWeightAndTurnOffWhenAnimationFinish("PullMechTeleport",
                        AnimatorManager.GetClipLength("STeleportBox"), .25f);

        CharacterManager.CancelInvoke("InvokeCallBack");
        CharacterManager.Invoke("InvokeCallBack", AnimatorManager.GetClipLength("STeleportBox"));
        CharacterController.Invoke("DeactivateStaff", AnimatorManager.GetClipLength("STeleportBox"));
        Singleton.Instance.CoroutineLauncher.StartCoroutine(WaitToExecute(AnimatorManager.GetClipLength("STeleportBox")));
    }

    /// <summary>
    /// Zeroes the idle, climb and teleport layers with no blend and hides the staff, all in the
    /// same frame.
    /// </summary>
    void InstantDeactivateAnimations()
    {
        DeactivateAnimLayerIdle();
        AnimatorManager.SetBool(AnimatorManager.AnimatorHashId.pull_teleport_bool, false);
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["Climb"], 0f);
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["PullMechTeleport"], 0f);
        CharacterController.DeactivateStaff();
    }

    void DeactivateAnimLayerIdle()
    {
        AnimatorManager.SetLayerWeight(AnimatorManager.AnimatorHashId.dic_animator_layers["PullMechIdle"], 0f);
    }
}
