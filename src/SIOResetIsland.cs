/*
 * Button object that resets its parent island. Interacting blocks the player and shows a
 * hold-to-fill button whose completion calls ResetIsland. With a fade manager the reset runs once
 * the screen has faded to black and is followed by a fade-in; without one the island resets at
 * once and the base interaction runs.
 */
using UnityEngine;
using UnityEngine.Events;

public class SIOResetIsland : IOBasicObject
{
    private IslandGenerator island_parent;
    public override TYPE_UI_INTERACT TypeInteractUI => TYPE_UI_INTERACT.RESET_ISLAND;
    protected override bool IsHeightDependant => false; // Buttons no need height dependant

    public override void Start()
    {
        island_parent = TGScriptUtils.GetParentIsland(transform);

        base.Start();
    }

    public override void InteractWithPlayer(SCharacterManager _character)
    {
        BlockPlayerInFilledButton();
        Singleton.Instance.UI_Manager.ShowFilledButton(ResetIsland, ReleasePlayerInFilledButton);
    }

    private void ResetIsland()
    {
        // The player is released before the fade starts; ReleasePlayerInFilledButton is also the
        // button's cancel callback.
        ReleasePlayerInFilledButton();

        if (Singleton.Instance.UIFadeManager != null)
        {
            Singleton.Instance.UIFadeManager.FadeOut(0f, 0.25f, ResetAfterFadeOut, BASIC_COLORS.BLACK);
        }
        else
        {
            island_parent.GetComponent<SResetIsland>().Reset();
            base.InteractWithPlayer(Singleton.Instance.CharacterManager);
        }
    }

    private void ResetAfterFadeOut()
    {
        island_parent.GetComponent<SResetIsland>().Reset();
        Singleton.Instance.UIFadeManager.FadeIn(0.25f, 0.25f, null, BASIC_COLORS.BLACK);
    }
}
