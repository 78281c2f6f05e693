/*
 * Interactable checkpoint: interacting clears the swim animation, moves the player to move_to_pos
 * (or to the parent's position when none is set) and returns the character to the NORMAL state.
 */
using UnityEngine;

public class SIOCheckPoint : IOBasicObject
{
    [SerializeField]
    Transform move_to_pos;

    bool checkpoint_active = false;

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        base.InteractWithPlayer(_character);
        MovePlayerLogic();
    }

    public void ActivateCheckPoint()
    {
        // Runs only once; it also tints move_to_pos green when it has a renderer.
        if (checkpoint_active) return;

        checkpoint_active = true;
        CanInteract = true;
        if (move_to_pos != null && move_to_pos.GetComponent<Renderer>() != null)
        {
            move_to_pos.GetComponent<Renderer>().material.color = Color.green;
        }
    }

    void MovePlayerLogic()
    {
        Singleton.Instance.AnimatorManager.SetBool(Singleton.Instance.AnimatorManager.AnimatorHashId.swim_bool, false);
        if (move_to_pos == null) Singleton.Instance.CharacterController.SetPosition(transform.parent.position);
        else Singleton.Instance.CharacterController.SetPosition(move_to_pos.position);
        Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.NORMAL);
    }
}
