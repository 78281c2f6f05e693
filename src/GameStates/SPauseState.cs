/*
 * Game state for the pause menu: entering it clears character input, freezes scaled time and opens
 * the pause menu; leaving restores time to normal speed and closes the menu.
 */
using UnityEngine;

namespace GameStates
{
    public class SPauseState : BasicState
    {
        public override GAME_STATE MyState => GAME_STATE.PAUSE;
        public override void OnEnterState()
        {
            Singleton.Instance.CharacterManager.ResetInput();
            // A time scale of 0 stops Time.deltaTime-driven movement and scaled timers while
            // paused.
            Time.timeScale = 0;
            Singleton.Instance.PauseMenuManager.EntersPauseMenu();

            base.OnEnterState();
        }

        public override void OnExitState()
        {
            base.OnExitState();
            // Always sets 1 rather than a saved value, so any other time scale in use before
            // pausing is not restored.
            Time.timeScale = 1;
            Singleton.Instance.PauseMenuManager.ExitsPauseMenu();
        }
    }
}
