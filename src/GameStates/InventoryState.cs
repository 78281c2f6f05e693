/*
 * Game state for the inventory screen: entering it puts the character into its inventory state and
 * opens the menu, and leaving closes the menu.
 */
using UnityEngine;

namespace GameStates
{
    public class InventoryState : BasicState
    {
        public override GAME_STATE MyState => GAME_STATE.INVENTORY;

        public override void OnEnterState()
        {
            Singleton.Instance.CharacterManager.ChangeToState(SCharacterBaseState.CHARACTER_STATE.INVENTORY);
            Singleton.Instance.InventoryMenu.OpenMenu();

            base.OnEnterState();
        }

        public override void OnExitState()
        {
            // Only the menu is closed here; the character state is left for whichever state is
            // entered next.
            Singleton.Instance.InventoryMenu.CloseMenu();
            base.OnExitState();
        }
    }
}
