using UnityEngine;

namespace GameStates
{
    public class NormalState : BasicState
    {
        public override GAME_STATE MyState => GAME_STATE.NORMAL;

        public override void OnEnterState()
        {
            Singleton.Instance.PlayerStateMachine.ChangeState(SPlayerStateMachine.PLAYERSTATE.NORMAL);

            base.OnEnterState();
        }

        public override void OnExitState()
        {
            base.OnExitState();
        }
    }
}
