/*
 * Seats the player on a beach bench and lets any handled input stand them up again. Interacting
 * shows a fill button. On completion the character walks to the "AnimInitTrans" anchor, takes the
 * "BeachBench" layer pose, and this object becomes the input receiver. There are no bench states:
 * a stick push or button calls WalkOut, which walks the character out and hands control back in
 * FinishReset.
 */
using UnityEngine;
public class SBeachBench : IOBasicObject
{
    private Transform init_anim_position;
    private IslandGenerator island_parent;
    /// <summary>
    /// Cleared at each sit-down and set by WalkOut, so a held stick or repeated buttons start the
    /// exit only once until the next sit.
    /// </summary>
    private bool walkout_once;
    public override void Start()
    {
        base.Start();
        island_parent = TGScriptUtils.GetParentIsland(transform);
        init_anim_position = TGScriptUtils.GetFirstTransformInChildsByName(transform.parent, "AnimInitTrans");
    }
    /// <summary>
    /// While this bench is focused, left-stick axes of (0, 0.6) stand the player up. Axes of (0.3,
    /// 0.3), about 0.42, do not.
    /// </summary>
    public override void Update()
    {
        if (Singleton.Instance.InputManager.GetGOFocused() == gameObject)
        {
            Vector3 direction_move = new Vector3(Singleton.Instance.InputManager.GetAxisValue("HorizontalLeft"), 0f, Singleton.Instance.InputManager.GetAxisValue("VerticalLeft"));
            if (direction_move.magnitude > 0.5f)
            {
                WalkOut();
            }
        }
    }
    public override void InteractWithPlayer(SCharacterManager _character)
    {
        BlockPlayerInFilledButton();
        Singleton.Instance.UI_Manager.ShowFilledButton(SequenceInstructionsSitPlayer, FillCanceled);
        Singleton.Instance.WorldInteraction.StopWorldInteraction();
    }
    private void FillCanceled()
    {
        ReleasePlayerInFilledButton();
        Singleton.Instance.WorldInteraction.StartWorldInteraction();
    }

    protected virtual void SequenceInstructionsSitPlayer()
    {
        ReleasePlayerInFilledButton();
        SetPlayerToSit(Singleton.Instance.CharacterManager);
    }
    /// <summary>
    /// The collider disabled here is the parent's own BoxCollider, which FinishReset enables again.
    /// Then it queues the 2-second move and 0.5-second turn toward the anchor, with NormalSitDown
    /// run on completion.
    /// </summary>
    private void SetPlayerToSit(SCharacterManager _character)
    {
        CanInteract = false;
        ((Collider)transform.parent.GetComponent<BoxCollider>()).enabled = false;
        Singleton.Instance.CharacterInstructionSystem.MoveTo(init_anim_position.position, 2f);
        Singleton.Instance.CharacterInstructionSystem.LookAt(init_anim_position.position + init_anim_position.forward, 0.5f);
        Singleton.Instance.CharacterInstructionSystem.StartExecutions(NormalSitDown);
        HideUI();
    }

    private void NormalSitDown()
    {
        CharacterSitDown();
    }
    /// <summary>
    /// Blocks movement, turns off gravity and colliders, and snaps the character onto the anchor.
    /// It raises the "BeachBench" layer, enqueues this object for input and unlocks the achievement
    /// on every sit. Clearing walkout_once here re-arms WalkOut.
    /// </summary>
    protected virtual void CharacterSitDown(bool _from_force = false)
    {
        Singleton.Instance.AnimatorManager.SetSpeedInput(0.01f);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);
        Singleton.Instance.CharacterManager.SetCharacterColliders(false);
        Singleton.Instance.CharacterController.UseGravity(false);
        Singleton.Instance.CharacterController.SetPosition(init_anim_position.position);
        Singleton.Instance.CharacterController.SetRotation(init_anim_position.rotation);
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["BeachBench"], 1f, 1f);
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_bool, true);
        Singleton.Instance.InputManager.EnqueReceiver(gameObject);
        SAchievementsManager.Instance.UnlockCanItWaitAchievement();
        walkout_once = false;
    }

    /// <summary>
    /// Every button handler calls WalkOut directly, and the walkout_once guard ignores extra
    /// presses.
    /// </summary>
    public void OnInputButtonADown()
    {
        WalkOut(); 
    }
    private void OnInputClickDown()
    {
        WalkOut();
    }
    private void OnInputUseDown()
    {
        WalkOut();

    }
    public virtual void OnInputButtonYDown()
    {
        WalkOut();
    }
    public void OnInputNum1Down()
    {
        WalkOut();
    }
    public void OnInputButtonBDown()
    {
        WalkOut();
    }
    public void OnInputCancelKeyboardDown()
    {
        WalkOut();
    }

    /// <summary>
    /// Fades the layer out over 0.5 and walks the character half a unit past the anchor with
    /// FinishReset queued. It re-enables interaction at once rather than after the move.
    /// </summary>
    protected void WalkOut()
    {
        
        if (!walkout_once)
        {
            Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["BeachBench"], 0f, 0.5f);
            Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.sit_down_bool, false);
            Singleton.Instance.CharacterController.ResetCurrent();
            Singleton.Instance.CharacterInstructionSystem.MoveTo(init_anim_position.position + (init_anim_position.forward / 2f), 2f);
            Singleton.Instance.CharacterInstructionSystem.StartExecutions(FinishReset);
            Singleton.Instance.WorldInteraction.StartWorldInteraction();
            Singleton.Instance.WorldInteraction.ForceRefresh(true);

            Singleton.Instance.CharacterManager.CanResetPlayer = true;
            CanInteract = true;
            walkout_once = true;


        }
    }

    /// <summary>
    /// Restores the collider, camera, character state, colliders and gravity, and gives up input
    /// focus. walkout_once stays set until the next sit.
    /// </summary>
    protected virtual void FinishReset()
    {
        ((Collider)transform.parent.GetComponent<BoxCollider>()).enabled = true;
        Singleton.Instance.CameraController.ChangeState(CAMERA_STATE.NORMAL);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        Singleton.Instance.CharacterManager.SetCharacterColliders(true);
        Singleton.Instance.CharacterController.UseGravity(true);
        Singleton.Instance.InputManager.DequeReceiver();
        
    }
}
