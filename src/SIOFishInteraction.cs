/*
 * Interactable that SFishEvent adds to its spawned fish; it starts disabled and is enabled or
 * blocked by that event's player detection. Interacting plays the touch animation on the FishTouch
 * layer and blocks the character. Half a second later it forces the parent fish down, and after
 * 3.5 more seconds it returns the character to NORMAL.
 */
using UnityEngine;
using System.Collections;

public class SIOFishInteraction : IOBasicObject
{
    /// <summary>
    /// Kept so a new interaction stops any pending touch routine before starting another.
    /// </summary>
    IEnumerator touch_fish_routine;

    public override TYPE_UI_INTERACT TypeInteractUI
    {
        // especial_ui is copied in by SFishEvent from its interact_ui.
        get { return especial_ui; }
    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        base.InteractWithPlayer(_character);

        _character.CharacterController.AnimatorManager.GetComponent<Animator>().SetTrigger(_character.CharacterController.AnimatorManager.AnimatorHashId.touch_fish);
        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["FishTouch"], 1);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.BLOCKED);

        if (touch_fish_routine != null)
            StopCoroutine(touch_fish_routine);

        touch_fish_routine = TryToTouchFish();
        StartCoroutine(touch_fish_routine);
    }

    protected override bool IsHeightDependant
    {
        get { return false; }
    }

    private void Awake()
    {
        CanInteract = false;
    }

    /// <summary>
    /// Does not call base.Start, and keeps interaction off until SFishEvent enables it.
    /// </summary>
    override public void Start()
    {
        CanInteract = false;
    }

    private IEnumerator TryToTouchFish()
    {
        //Wait 0.5 to avoid to destroy the fish object too soon
        yield return new WaitForSeconds(0.5f);
        // The fish is a child of the SFishEvent object, so the parent search finds the event that
        // spawned it.
        GetComponentInParent<SFishEvent>().ForceDownFish();
        yield return new WaitForSeconds(3.5f);

        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
    }
}
