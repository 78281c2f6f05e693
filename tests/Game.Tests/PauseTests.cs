// The pause menu in the game scene, through the start's scene 1 and typed commands: Escape stops
// time and shows the menu; resume, save, options, load (with its confirmation), exit to menu and quit;
// the control layout.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class PauseTests
    {
        // Into the game (as New game ends) and past the loading screen and the intro: GAME_STATE NORMAL.
        internal static GameRun InGame()
        {
            GameRun run = new GameRun();
            Singleton.Instance.IsInMainMenu = false;
            SceneManager.LoadScene(1);
            run.Type("wait 3", "tap Return", "wait 7");
            Assert.Equal(GAME_STATE.NORMAL, Singleton.Instance.StateMachine.actual_state);
            return run;
        }

        [Fact]
        public void PauseStopsTimeAndItsEntriesResumeSaveOpenOptionsLoadAndExitToMenu()
        {
            using (GameRun run = InGame())
            {
                // Escape: the menu is up and time stands still.
                run.Type("tap Escape", "wait 0.5");
                float time = Time.time;
                run.Type("wait 1");
                Assert.Equal(time, Time.time);
                string menu = run.Screen();
                Assert.Contains("text Title: Pause", menu);
                Assert.Contains("button ExitToMenu", menu);
                Assert.DoesNotContain("[UIManager]", menu);

                // Save writes the save files; Options opens the options, Escape comes back; Resume runs time again.
                string general = Path.Combine(Application.persistentDataPath, "SaveData", "GeneralData.savegame");
                File.Delete(general);
                run.Type("click Save", "wait 0.5");
                Assert.True(File.Exists(general));
                run.Type("click Options", "wait 0.5");
                Assert.Contains("button Sound", run.Screen());
                run.Type("tap Escape", "wait 0.5");
                Assert.Contains("text Title: Pause", run.Screen());
                run.Type("click Resume", "wait 0.5");
                Assert.Equal(1f, Time.timeScale);
                Assert.DoesNotContain("text Title: Pause", run.Screen());

                // Load asks first; yes reloads the game scene from the save, which waits for a button.
                run.Type("tap Escape", "wait 0.5", "click Load", "wait 0.5");
                Assert.Contains("text Question: Load the saved game?", run.Screen());
                run.Type("tap Return", "wait 4");
                Assert.Contains("text TextPressButton: Press any button", run.Screen());
                run.Type("tap Return", "wait 2");
                Assert.Equal(GAME_STATE.NORMAL, Singleton.Instance.StateMachine.actual_state);

                // Exit to menu asks, then fades to the main menu (scene 0).
                run.Type("tap Escape", "wait 0.5", "click ExitToMenu", "wait 0.5");
                Assert.Contains("text Question: Exit to the main menu?", run.Screen());
                run.Type("tap Return", "wait 2");
                Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The control-layout button shows the controls in place of the menu; Escape closes them.
        [Fact]
        public void ControlLayoutShowsFromThePauseMenu()
        {
            using (GameRun run = InGame())
            {
                run.Type("tap Escape", "wait 0.5", "click ControlLayout", "wait 0.5");
                Assert.Contains("[ControllerLayoutCanvas]", run.Screen());
                Assert.DoesNotContain("text Title: Pause", run.Screen());
                Assert.True(Singleton.Instance.CharacterManager.IsInputBlocked);
                run.Type("tap Escape", "wait 0.5");
                Assert.DoesNotContain("[ControllerLayoutCanvas]", run.Screen());
                Assert.Contains("text Title: Pause", run.Screen());
                Assert.Empty(Host.Exceptions);
            }
        }

        // Quit asks first: no keeps the game paused, yes ends the program.
        [Fact]
        public void QuitAsksThenEndsTheProgram()
        {
            using (GameRun run = InGame())
            {
                run.Type("tap Escape", "wait 0.5", "click Quit", "wait 0.5");
                Assert.Contains("text Question: Exit the game?", run.Screen());
                run.Type("click No", "wait 0.5");
                Assert.False(Application.HasQuit);
                Assert.Contains("text Title: Pause", run.Screen());
                run.Type("click Quit", "wait 0.5", "click Yes");
                Assert.True(Application.HasQuit);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
