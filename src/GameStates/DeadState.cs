/*
 * Game state for a dead player: entering it asks the game manager to reset after death, and
 * leaving it does nothing extra.
 */
using UnityEngine;

namespace GameStates
{
    public class DeadState : BasicState
    {
        public override GAME_STATE MyState => GAME_STATE.DEAD_PLAYER;

        public override void OnEnterState()
        {
            Singleton.Instance.GameManager.ResetAfterDead();
            base.OnEnterState();
        }

        public override void OnExitState()
        {
            base.OnExitState();
        }
    }
}
