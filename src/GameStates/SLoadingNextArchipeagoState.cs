/*
 * Game state used while the next archipelago loads: it routes input to the character controller's
 * object for as long as it is current.
 */
using UnityEngine;

namespace GameStates
{
    public class SLoadingNextArchipeagoState : BasicState
    {
        public override GAME_STATE MyState { get { return GAME_STATE.LOADING_NEXT_ARCHIPELAGO; } }
        public override void OnEnterState()
        {

            base.OnEnterState();

            // Each enqueue here is matched by the DequeReceiver in OnExitState, keeping the input
            // manager's receiver queue balanced across enter and exit.
            Singleton.Instance.InputManager.EnqueReceiver(Singleton.Instance.CharacterController.gameObject);
        }

        public override void OnExitState()
        {

            Singleton.Instance.InputManager.DequeReceiver();

            base.OnExitState();
        }

        
    }
}
