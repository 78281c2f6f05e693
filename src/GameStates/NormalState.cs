/*
 * Game state for normal play: entering it switches the player state machine to walking mode and
 * shows the equipment quick UI, and leaving it hides that UI.
 */
using UnityEngine;

namespace GameStates
{
    public class NormalState : BasicState
    {
        public override GAME_STATE MyState => GAME_STATE.NORMAL;

        public override void OnEnterState()
        {
            Singleton.Instance.PlayerStateMachine.ChangeState(SPlayerStateMachine.PLAYERSTATE.NORMAL);
            // Shown here and hidden in OnExitState, so the quick UI is visible only while this
            // state is current.
            Singleton.Instance.InventoryManager.Inventory_Equipment.ShowQuickUI(true);

            base.OnEnterState();
        }

        public override void OnExitState()
        {
            Singleton.Instance.InventoryManager.Inventory_Equipment.ShowQuickUI(false);
            base.OnExitState();
        }
    }
}
