/*
 * Default game state that reports NORMAL and does nothing on enter or exit; every concrete state
 * derives from it.
 */
using UnityEngine;

namespace GameStates
{
    public class BasicState : IGameState
    {
        public virtual GAME_STATE MyState { get { return GAME_STATE.NORMAL; } }

        public virtual void OnEnterState()
        { }

        public virtual void OnExitState()
        { }
    }
}
