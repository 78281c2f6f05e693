/*
 * Interactable that responds only through the mirror, never while carrying, and shows the pick
 * prompt; interacting asks the mirror manager to play a touch animation for the character.
 */
using UnityEngine;

public class SIOMirrorInteractionAnimation : IOBasicObject
{
    protected override bool CanInteractWithCarry
    {
        get
        {
            return false;
        }
    }

    protected override bool CanInteractWithMirror
    {
        get
        {
            return true;
        }
    }

    public override TYPE_UI_INTERACT TypeInteractUI
    {
        get
        {
            return TYPE_UI_INTERACT.PICK;
        }
    }

    public override void Start()
    {
        base.Start();
    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        // A character in any other state gets no animation and no other effect.
        if (_character.CharacterStateEnum == SCharacterBaseState.CHARACTER_STATE.NORMAL) {
            Singleton.Instance.MirrorManager.DoTouchAnimation(_character);
        }

    }

}
