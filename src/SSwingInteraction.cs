/*
 * Lets the character sit on a swing, ride it and get off, and keeps a ghost seated on the same
 * swing. Start finds the seat, ghost spot, swing and its controller among the parent's children
 * and subscribes to island events. InteractWithPlayer walks the character to the seat, and
 * CharacterSitDown attaches it and hands input to the swing. Any listed button calls CancelSwing,
 * which waits until the swing is idle before LeaveTheSwing and BackToNormal restore the character.
 */
using UnityEngine;
using System.Collections;

/** @brief Logic for the spot interaction with SwingController*/
public class SSwingInteraction : IOBasicObject
{

    Transform sit;
    Transform ghost_sit;

    Transform swing;

    SSwingController swing_controller;

    BoxCollider swing_collider;

    SGhostCharacter ghost;

    /// <summary>
    /// Stays false from InteractWithPlayer until CharacterSitDown finishes, so CancelSwing does
    /// nothing during the walk to the seat.
    /// </summary>
    bool can_leave_swing;

    public override void Start()
    {
        base.Start ();

        // All lookups search the parent's children by name, so the seat, the ghost spot and the
        // swing must be siblings or descendants under the same parent.
        sit = TGScriptUtils.GetFirstTransformInChildsByName(transform.parent, "AnimInitTrans"); 
		ghost_sit = TGScriptUtils.GetFirstTransformInChildsByName(transform.parent, "GhostTrans");

        swing = TGScriptUtils.GetFirstTransformInChildsByName(transform.parent, "spot_swing_chair_01");

		swing_controller = TGScriptUtils.GetFirstTransformInChildsByName(transform.parent, "spot_swing_chair_01").GetComponent<SSwingController>();

        swing_collider = swing.GetComponent<BoxCollider>();

        if (swing_collider == null)
            Debug.LogError("BoxCollider not found in " + swing.gameObject.name);

        // CreateGhost removes itself after its first call, so it spawns only one ghost.
        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(CreateGhost, 12);
        Singleton.Instance.CharacterManager.OnCurrentIslandChange.AddListener(OnIslandChange);
	}

    void CreateGhost()
    {
        // MALE and FEMALE map directly, and every other selection produces a NONBINARY ghost.
        if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.MALE)
            ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.MALE, ghost_sit.position);
        else if (Singleton.Instance.CharacterSelection.LoverGender == SCharacterSelection.GENDER.FEMALE)
            ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.FEMALE, ghost_sit.position);
        else
            ghost = Singleton.Instance.GhostGenerator.GenerateGhost(SGhostCharacter.GENDER.NONBINARY, ghost_sit.position);
        
        if (ghost_sit != null)
        {
            ghost.transform.rotation = ghost_sit.rotation;
            ghost.transform.position = ghost_sit.position;
        }
        // The ghost is parented to the moving swing object so it rides along with it.
        ghost.transform.parent = swing_controller.transform;
        ghost.GhostAnimator.SetBool("SpotSwing", true);

        Singleton.Instance.IslandsManager.OnAllIslandsLoaded.RemoveListener(CreateGhost);
    }

    void OnIslandChange()
    {
        if(ghost == null)
        {
            return;
        }

        // The ghost is shown only while the character's current island is the island this swing
        // belongs to, and hidden otherwise.
        if(Singleton.Instance.CharacterManager.CurrentIsland == GetComponentInParent<IslandGenerator>().transform)
        {
            ghost.Show();
            ghost.GhostAnimator.SetBool("SpotSwing", true);
        }
        else
        {
            ghost.Hide();
        }
    }

    public override void InteractWithPlayer(SCharacterManager _character)
	{
        base.InteractWithPlayer(_character);

        Singleton.Instance.WorldInteraction.StopWorldInteraction();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);

        // While the character rides, interaction and the swing collider are off; BackToNormal
        // turns them back on.
        CanInteract = false;

        HideUI();

        can_leave_swing = false;

        swing_collider.enabled = false;
        // MoveTo and LookAt are queued and only run when StartExecutions is called, with
        // CharacterSitDown as the completion callback.
        Singleton.Instance.CharacterInstructionSystem.MoveTo(sit.position, 2f);
        Singleton.Instance.CharacterInstructionSystem.LookAt(sit.position + sit.forward, 0.45f);
		Singleton.Instance.CharacterInstructionSystem.StartExecutions(CharacterSitDown);

        Singleton.Instance.CameraController.BackSeekingEnabled = false;
    }

    void CharacterSitDown()
    {
        // The completion flag and the achievement call happen only on the first sit-down.
        if(!object_data.is_completed_data)
        {
            object_data.is_completed_data.is_completed = true;
            SAchievementsManager.Instance.InteractWithGhost();
        }

        // CancelSwing removes this receiver again with DequeReceiver.
        Singleton.Instance.InputManager.EnqueReceiver(gameObject);

        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        Singleton.Instance.CharacterManager.SetCharacterColliders(false);
        Singleton.Instance.CharacterController.UseGravity(false);

        // Parenting the character to the swing, with gravity and colliders off, makes it follow
        // the swing's motion.
        Singleton.Instance.CharacterController.transform.parent = swing;

        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Swing"], 1f, 0.5f);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_bool, true);

        // The swing controller starts reading stick input from this point.
        swing_controller.CharOnSwing = true;

        if(!Singleton.Instance.SwingTutorial.once_tutorial)
        {
            Singleton.Instance.SwingTutorial.ShowTutorial();
        }

        // This is set last, so cancelling only becomes possible after every step above has run.
        can_leave_swing = true;
    }

    #region Cancel

    /// <summary>
    /// Every one of these button handlers leads to the same CancelSwing.
    /// </summary>
    void OnInputButtonBDown()
    {
        CancelSwing();
    }

    void OnInputButtonADown()
    {
        CancelSwing();
    }

    void OnInputButtonXDown()
    {
        CancelSwing();
    }

    void OnInputButtonYDown()
    {
        CancelSwing();
    }

    void OnInputCancelKeyboardDown()
    {
        CancelSwing();
    }

    void OnInputUseDown()
    {
        CancelSwing();
    }

    void OnInputClickDown()
    {
        CancelSwing();
    }

    void OnInputSecondaryClickDown()
    {
        CancelSwing();
    }

    void OnInputParachuteDown()
    {
        CancelSwing();
    }

    void CancelSwing()
    {
        // Ignores cancel presses until sitting down has finished.
        if (!can_leave_swing)
            return;

        swing_controller.CharOnSwing = false;
        Singleton.Instance.InputManager.DequeReceiver();
        // A coroutine runs up to its first yield inside StartCoroutine. If SwingIdle is already
        // true from the last Update, LeaveTheSwing runs at once, before StopSwingAnimation.
        StartCoroutine(WaitSwingStops());
        swing_controller.StopSwingAnimation();
    }

    void LeaveTheSwing()
    {
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Swing"], 0f, 0.5f);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_bool, false);
        Singleton.Instance.CharacterManager.SetCharacterColliders(true);
        Singleton.Instance.CharacterController.UseGravity(true);
        // The character goes back under the CharacterManager transform before walking 0.5 units
        // out in front of the seat.
        Singleton.Instance.CharacterController.transform.parent = Singleton.Instance.CharacterManager.transform;

        Singleton.Instance.CharacterInstructionSystem.MoveTo(sit.position + sit.forward * 0.5f, 1f);
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(BackToNormal);

        // This covers a player who gets off without ever pushing hard enough for the controller to
        // hide the tutorial.
        if (!Singleton.Instance.SwingTutorial.once_tutorial)
        {
            Singleton.Instance.SwingTutorial.HideTutorial();
        }
    }

    void BackToNormal()
    {
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);

        CanInteract = true;
        swing_collider.enabled = true;

        Singleton.Instance.WorldInteraction.StartWorldInteraction();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);

        Singleton.Instance.CameraController.BackSeekingEnabled = true;
    }

    IEnumerator WaitSwingStops()
    {
        // Polls once per frame with no timeout until the swing controller reports the idle state.
        while (true)
        {
            if (swing_controller.SwingIdle)
            {
                LeaveTheSwing();
                break;
            }
            yield return null;
        }
    }

    #endregion

}
