/*
 * Lets the player hand one specific carried asset to the wife ghost. OnTriggerEnter only passes to
 * the base class while the equipped asset matches event_asset_needed. DoEventLogic, when that
 * asset is held as a placeable, queues a look at the ghost and a walk to a point beside it, with
 * StartGiveFruit as the callback. StartGiveFruit completes the event, hides the ghost, blocks
 * movement and plays the give animation. Two coroutines then drop a physics copy of the fruit from
 * the right hand and restore movement and the animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SIWifeEventTreeFruit : SWifeEventInteractable
{
    [SerializeField]
    ObjectAsset event_asset_needed;

    bool asset_given;

    /// <summary>
    /// The getter always returns true, allowing interaction while carrying; the setter still
    /// forwards to the base.
    /// </summary>
    protected override bool CanInteractWithCarry
    {
        get
        {
            return true;
        }
        set
        {
            base.CanInteractWithCarry = value;
        }
    }

    protected override void DoEventLogic()
    {
        base.DoEventLogic();
        if (player_manager.EquipManager.ActualState.MyState == SCharacterEquipState.TYPE_EQUIPPED.PLACEABLE && player_manager.EquipManager.AssetEquipped != null && player_manager.EquipManager.AssetEquipped == event_asset_needed)
        {
            Singleton.Instance.CharacterInstructionSystem.LookAt(wife_ghost.transform.position, 0.3f);
            // The target is 0.75 units from the ghost toward the player. Example: ghost at the
            // origin and player at (3,0,4) give direction (0.6,0,0.8) and target (0.45,0,0.6).
            Vector3 final_position = wife_ghost.transform.position + Vector3.Normalize(Singleton.Instance.CharacterController.transform.position - wife_ghost.transform.position) * 0.75f;
            Singleton.Instance.CharacterInstructionSystem.MoveTo(final_position, 1.75f);
			Singleton.Instance.CharacterInstructionSystem.StartExecutions(StartGiveFruit);
        }
    }

    void StartGiveFruit()
    {
		// The achievement call happens only the first time this data is marked completed.
		if (!(bool) object_data.is_completed_data) {
			object_data.is_completed_data.is_completed = true;
			SAchievementsManager.Instance.InteractWithGhost ();
		}
		Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
        event_done = true;

        asset_given = true;
        wife_ghost.Hide();
        CanInteract = false;
        // Movement stays blocked until ResetBool has waited the clip length.
        player_manager.IsMovementBlocked = true;
        StartCoroutine(DropApple());
        Singleton.Instance.WorldInteraction.ForceRefresh(true);

        //Animacion de lanzar la fruta
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.give_fruit_bool, true); 
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["GiveFruitGhost"], 1f, 0.2f); 
        // ResetBool waits the length of the SGiveFruitGhost clip, then clears the bool, fades the
        // layer weight to 0 over 0.2, and unblocks movement.
        StartCoroutine(ResetBool(Singleton.Instance.AnimatorManager.GetClipLength("SGiveFruitGhost")));
    }

    public override void OnTriggerEnter(Collider _object)
    {
        if (player_manager.EquipManager.AssetEquipped == event_asset_needed)
        {
            base.OnTriggerEnter(_object);
        }
    }

    IEnumerator ResetBool(float _duration)
    {
        yield return new WaitForSeconds(_duration);
        player_manager.IsMovementBlocked = false;
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.give_fruit_bool, false);
        Singleton.Instance.AnimatorManager.SetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["GiveFruitGhost"], 0f, 0.2f);
    }

    IEnumerator DropApple()
    {
        // After 2.15 seconds the held fruit is unequipped and a copy appears at the right hand
        // bone.
        yield return new WaitForSeconds(2.15f);
        player_manager.UnequipObject();
        GameObject new_fruit = Instantiate(event_asset_needed.obj.linked_obj);
        new_fruit.transform.position = player_manager.EquipManager.HandBoneRight.transform.position;
        // Removing IOCarriableObject, adding a Rigidbody and making the collider solid turns the
        // copy into a loose physics object rather than a carriable one.
        Destroy(new_fruit.GetComponent<IOCarriableObject>());
        new_fruit.AddComponent<Rigidbody>();
        new_fruit.GetComponent<Rigidbody>().angularDrag = 10;
        new_fruit.GetComponent<Collider>().isTrigger = false;
        // The parent's camera offset module, if any, has its offset removed.
        if (transform.parent.GetComponentInChildren<SCameraOffsetModule>() != null)
        {
            transform.parent.GetComponentInChildren<SCameraOffsetModule>().ForceRemoveOffset(true);
        }
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
    }
}
