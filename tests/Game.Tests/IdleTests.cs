// The idle screen in the game scene, through the start's scene 1 and typed commands: idle shows
// it, the pad's B hides it, idle longer resets the demo to the main menu (scene 0).
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class IdleTests
    {
        [Fact]
        public void IdleShowsTheScreenBHidesItAndIdleLongerResetsToTheMenu()
        {
            using (GameRun run = InGame())
            {
                run.Type("pad Controller (Xbox 360 For Windows)", "wait 0.1", "tap Joystick1Button0", "wait 0.2");
                run.Type("wait 31");
                Assert.Contains("text AFKText: Are you still there?", run.Screen());
                run.Type("tap Joystick1Button1", "wait 1.5");
                Assert.DoesNotContain("AFKText", run.Screen());
                run.Type("wait 61");
                Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
                Assert.Empty(Host.Exceptions);
            }
        }

        static GameRun InGame()
        {
            GameRun run = new GameRun();
            Singleton.Instance.IsInMainMenu = false;
            SceneManager.LoadScene(1);
            run.Type("wait 3", "tap Return", "wait 7");
            Assert.Equal(GAME_STATE.NORMAL, Singleton.Instance.StateMachine.actual_state);
            return run;
        }
    }
}
