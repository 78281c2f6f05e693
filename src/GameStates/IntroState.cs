/*
 * Game state for the intro: entering it starts the intro sequence through the intro manager, and
 * leaving it does nothing extra.
 */
using UnityEngine;

namespace GameStates
{
    public class IntroState : BasicState
    {
        public override GAME_STATE MyState => GAME_STATE.INTRO;

        public override void OnEnterState()
        {
            Singleton.Instance.IntroManager.StartIntro();

            base.OnEnterState();
        }

        public override void OnExitState()
        {
            base.OnExitState();
        }
    }
}
