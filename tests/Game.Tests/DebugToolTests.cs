// The debug views in the game scene. God mode is never turned on by the code (SGodModeManager's
// is_in_god_mode starts false and nothing sets it), so its keys do nothing; the FPS text is still
// refreshed every frame on its hidden panel. The character debugger's canvas is disabled in its Start
// and Alt+C shows it; its state texts fill on each state change. The shore and steps detectors, with debug on, log to the debug graphs that the renderers read.
using System.IO;
using System.Linq;
using Mystery.Graphing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class DebugToolTests
    {
        [Fact]
        public void DebugViewsFillFpsDebuggerTextsAndGraphs()
        {
            using (GameRun run = PlayerTests.EnterGame(new GameRun()))
            {
                // A walk, so the steps detector logs the feet.
                run.Type("axis KeyboardVerticalMove 1", "wait 1", "axis KeyboardVerticalMove 0", "wait 0.2");

                // The FPS counter is refreshed every frame on god mode's panel, which nothing shows.
                Text fps = Singleton.Instance.GodModeUI.GetComponentsInChildren<Text>(true).Single(t => t.name == "TextFPS");
                Assert.Matches(@"^FPS = \d+", fps.text);
                Assert.DoesNotContain("[GodModeCanvas]", run.Screen());

                // The debugger: canvas off until Alt+C, states and history filled.
                Canvas debugger = Singleton.Instance.CharDebuggerUIManager.CharDebuggerCanvas;
                Assert.False(debugger.enabled);
                Text[] texts = debugger.GetComponentsInChildren<Text>();
                Assert.Contains("<color=#ff0000>NORMAL</color>", texts.Single(t => t.name == "States").text);
                Assert.Matches(@"<color=#ff0000>\d+ NORMAL</color>$", texts.Single(t => t.name == "StateQueue").text);
                // Alt+C shows it, filling the body's flags each frame; Alt+C again hides it.
                run.Type("press LeftAlt", "tap C", "release LeftAlt", "wait 0.1");
                Assert.True(debugger.enabled);
                Assert.Equal("Gravity: true", texts.Single(t => t.name == "Gravity").text);
                run.Type("press LeftAlt", "tap C", "release LeftAlt", "wait 0.1");
                Assert.False(debugger.enabled);

                // The graphs: the renderers hold the detectors' graphs, with values logged.
                DebugGraphRenderer[] renderers = Object.FindObjectsOfType<DebugGraphRenderer>();
                IGraphConsole shore = renderers.Single(r => r.GraphName == "Distance").Graph;
                Assert.NotEmpty(shore.GetValues(Color.white));
                IGraphConsole steps = renderers.Single(r => r.GraphName == "Right").Graph;
                Assert.NotEmpty(steps.GetValues(Color.red));
                Assert.NotEmpty(steps.GetValues(Color.blue));
                Assert.Empty(Host.Exceptions);
            }
        }

        // In the development scene (GAME_DEVELOPMENT=1) god mode's panel is shown, so its buttons
        // carry their commands (the keys stay off): "Create Object" lists the tools' assets and places
        // the chosen one's prefab in front of the player on the island, "Delete all save data" empties
        // the save folder, "Go To Boat" puts the player on the boat and "Toggle UI" hides the scene's
        // other canvases and shows them again (SDisableCanvasHack).
        [Fact]
        public void TheDevelopmentScenesGodModePanelRunsItsCommands()
        {
            System.Environment.SetEnvironmentVariable("GAME_DEVELOPMENT", "1");
            try
            {
                using (GameRun run = InteractionTests.EnterGame())
                {
                    run.Type("click Create Object - F7");
                    Assert.Contains("text Text: Guitar", run.Screen());
                    run.Type("click Guitar");
                    Transform placed = Singleton.Instance.CharacterManager.CurrentIsland.GetComponent<IslandGenerator>().parent_custom_objects.transform;
                    Assert.NotNull(placed.Find("guitar(Clone)"));

                    string saves = Path.Combine(Application.persistentDataPath, "SaveData");
                    Assert.NotEmpty(Directory.GetFiles(saves));
                    run.Type("click Delete all save data - K");
                    Assert.Empty(Directory.GetFiles(saves));

                    run.Type("click Go To Boat - F11", "wait 1");
                    Assert.Equal(SPlayerStateMachine.PLAYERSTATE.ONBOAT, Singleton.Instance.PlayerStateMachine.PlayerState);

                    run.Type("click Toggle UI - Alpha0");
                    Assert.DoesNotContain("[PauseCanvas]", run.Screen());
                    Assert.Contains("[GodModeCanvas]", run.Screen());
                    run.Type("click Toggle UI - Alpha0");
                    Assert.Contains("[PauseCanvas]", run.Screen());
                    Assert.Empty(Host.Exceptions);
                }
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("GAME_DEVELOPMENT", null);
            }
        }
    }
}
